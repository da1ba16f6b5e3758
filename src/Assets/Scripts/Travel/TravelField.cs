/*
 * Builds the travel map. The setField coroutine clears the old markers, hands the event and map
 * ids to the select sequence, loads the map texture and waits until it is ready. It then sizes the
 * camera from the texture, creates one marker per area plus one route per linked pair, and
 * activates the marker for the current area.
 */
using System.Collections.Generic;
using System.Collections;

namespace Travel
{
	public class TravelField : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField] TravelFieldMapImage	field_map_;
		[UnityEngine.SerializeField] TravelFieldCamera		field_camera_;
		[UnityEngine.SerializeField] TravelAreaPoint		area_base_object_;
		[UnityEngine.SerializeField] UnityEngine.Transform	background_transform_;
		[UnityEngine.SerializeField] UnityEngine.Transform	route_transform_;

		[UnityEngine.SerializeField] TravelQuestSelectSequence select_sequence_;

		public int event_id { private get; set; }


		List<TravelAreaPoint> area_point_list_ = new List<TravelAreaPoint>();
		List<TravelRoutePoint> route_list_ 	   = new List<TravelRoutePoint>();


		/// <summary>
		/// This must run as a coroutine. Markers are created only after the texture is ready,
		/// because the camera needs the field size first.
		/// </summary>
		public IEnumerator setField(WebClient.Struct.TravelData in_data,int in_event_id)
		{
			// Route objects are parented to markers, so destroying the markers also destroys their
			// routes.
			_clearField();
			select_sequence_.event_id = in_event_id;
			select_sequence_.map_id = in_data.id;
			field_map_.loadTexture(in_data.filePath);

			yield return new UnityEngine.WaitWhile(()=>{
				return !field_map_.isReady;
			});

			field_camera_.Initialize(field_map_.field_size);
			_setPoint(in_data.travelAreaData);
			// This returns null when the current area id matches no marker, and in that case
			// nothing is activated.
			TravelAreaPoint area_point=_getAreaPoint(in_data.currentAreaId);
			if(null!=area_point)area_point.Activation();
		}

		void _setPoint(WebClient.Struct.TravelAreaData[] in_area_list)
		{
			foreach(var area in in_area_list)
			{
				var loc= UnityEngine.Object.Instantiate(area_base_object_.transform) as UnityEngine.Transform;
				// Passing false for worldPositionStays lets setData's localPosition place the
				// marker in background coordinates.
				loc.SetParent(background_transform_,false);
				loc.name="area_point_"+area.id;
				var point=loc.GetComponent<TravelAreaPoint>();
				point.setData(area,select_sequence_);
				area_point_list_.Add(point);
			}
			foreach(var point_A in area_point_list_)
			{
				// Each area has up to three links, and an id of 0 means an empty slot.
				var linkIdList=new int[]{point_A.area_data.linkArea1,point_A.area_data.linkArea2,point_A.area_data.linkArea3};
				foreach(var id_B in linkIdList)
				{
					if(id_B==0)continue;
					var point_B=_getAreaPoint(id_B);
					// A route is skipped if one already joins the pair. If A links to B and B
					// links back to A, only one route is created.
					if(_checkRouteOverlap(point_A,point_B)==false)
					{
						var loc = UnityEngine.Object.Instantiate(route_transform_) as UnityEngine.Transform;
						// The route is attached to A's transform and then reset to A's origin with
						// unit scale.
						loc.transform.SetParent(point_A.transform);
						loc.transform.localPosition=UnityEngine.Vector3.zero;
						loc.transform.localScale=UnityEngine.Vector3.one;
						loc.name="route_"+point_A.area_data.id+"To"+id_B;
						var route = loc.GetComponent<TravelRoutePoint>();
						route.setRoute(point_A,point_B);
						route_list_.Add(route);
					}
				}
			}
		}
		void _clearField()
		{
			foreach(var point in area_point_list_)
			{
				UnityEngine.Object.Destroy(point.gameObject);
			}
			area_point_list_.Clear();
		}
		/// <summary>
		/// This is a linear search that returns the first marker with a matching id, or null.
		/// </summary>
		TravelAreaPoint _getAreaPoint(int in_area_id)
		{
			foreach(var area_point in area_point_list_)
			{
				if(area_point.area_data.id==in_area_id)return area_point;
			}
			return null;
		}


		bool _checkRouteOverlap(TravelAreaPoint in_pointA,TravelAreaPoint in_pointB)
		{
			foreach(var route in route_list_)
			{
				if(route.checkOverlap(in_pointA,in_pointB)) return true;
			}
			return false;
		}

	}
}
