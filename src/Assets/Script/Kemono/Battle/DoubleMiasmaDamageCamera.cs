/*
 * Gives each animation camera a child mask mesh, on its own layer, that covers one side of the
 * screen up to a diagonal crack. Camera 0 masks one side, and every other camera masks the
 * mirrored side. Initialize must run once. It builds each mesh and hooks a callback onto the
 * camera's on_update that rebuilds the mesh whenever the field of view changes. Vertices are
 * placed in viewport coordinates and then converted into the mask object's local space.
 */
using UnityEngine;

namespace Battle
{
	// 属性汚染ダメージ時に画面を真っ二つにするマスク用組み込みカメラ
	public class DoubleMiasmaDamageCamera : MonoBehaviour
	{
		/// <summary>
		/// Each camera in this array receives one mask, on layer mask_layer_ plus its index.
		/// </summary>
		[SerializeField]
		private AnimationCamera[] cameras_;
		[SerializeField]
		private Material mask_material_;
		[SerializeField]
		private int mask_layer_; // 左はレイヤー+0番、右はレイヤー+1番を使う
		[SerializeField]
		private float viewport_edge_offset_ = 1.0f / 64.0f; // スクリーン外周からこの距離だけ離れたところにマスクオブジェクトを置く
		[SerializeField]
		private float clack_viewport_width = 0.66f; // 亀裂下端のビューポート座標.x
		[SerializeField]
		private float mask_position_z_ = 1.0f; // マスク頂点のビューポートZ座標
		[SerializeField]
		private float crack_half_size_ = 1.0f / 16.0f; // 亀裂の半分サイズ
		[SerializeField]
		private float crack_bold_half_size_ = 1.0f / 64.0f; // 亀裂の太さの半分サイズ

		// アニメーションカメラの配列
		public AnimationCamera[] cameras
		{
			get{ return cameras_; }
		}

		// カメラを初期化する
		public void Initialize()
		{
			for (int i = 0; i < cameras_.Length; ++i)
			{
				AnimationCamera cam = cameras_[i];
				Camera camera = cam.target_camera;
				int mask_layer = mask_layer_ + i;
				// Only the low five bits of the layer pick the culling mask bit, which keeps the
				// shift within 32 bits.
				camera.cullingMask |= 1 << (mask_layer & 0x1f);
				GameObject mask_object = new GameObject("Mask");
				mask_object.layer = mask_layer;
				mask_object.transform.SetParent(camera.transform, false);
				// The mask sits 1 unit in front of the camera. Its vertices are expressed in its
				// own local space, so this distance does not change what it covers on screen.
				mask_object.transform.localPosition = new Vector3(0, 0, 1.0f);
				MeshRenderer mesh_renderer = mask_object.AddComponent<MeshRenderer>();
				mesh_renderer.material = mask_material_;
				MeshFilter mesh_filter = mask_object.AddComponent<MeshFilter>();
				Mesh mesh = new Mesh();
				mesh_filter.mesh = mesh;
				// Every camera except index 0 gets the mirrored side.
				System.Action update_vertices = GetUpdateMeshVerticesMethod(camera, mask_object.transform, mesh, i != 0);
				// A fan around vertex 0: (0,1,2), (0,3,4), (0,4,5) and (0,6,1).
				mesh.triangles = new int[]{0, 1, 2, 0, 3, 4, 0, 4, 5, 0, 6, 1};
				cam.on_update += update_vertices;
			}
		}

		// カメラのFOVが変更された時にメッシュを再計算する関数を返す
		private System.Action GetUpdateMeshVerticesMethod(Camera camera, Transform mask_trans, Mesh mesh, bool right)
		{
			// Builds the mesh now, then returns a closure that remembers the last field of view
			// and rebuilds only when it changes.
			float field_of_view = camera.fieldOfView;
			UpdateMeshVertices(camera, mask_trans, mesh, right);
			return () =>
			{
				if (field_of_view != camera.fieldOfView)
				{
					field_of_view = camera.fieldOfView;
					UpdateMeshVertices(camera, mask_trans, mesh, right);
				}
			};
		}

		// マスクオブジェクトのメッシュ情報を更新する
		private void UpdateMeshVertices(Camera camera, Transform mask_trans, Mesh mesh, bool right)
		{
			// With the defaults, the corner is at viewport (1.015625, 1.015625) and the crack
			// point at (0.66, -0.015625), both just outside the screen. Mirroring turns them into
			// (-0.015625, -0.015625) and (0.34, 1.015625).
			Vector3 point_upper_left = new Vector3(1.0f + viewport_edge_offset_, 1.0f + viewport_edge_offset_, mask_position_z_);
			Vector3 point_crack_center = new Vector3(clack_viewport_width, 0.0f - viewport_edge_offset_, mask_position_z_);
			if (right)
			{
				point_upper_left.x = 1.0f - point_upper_left.x;
				point_upper_left.y = 1.0f - point_upper_left.y;
				point_crack_center.x = 1.0f - point_crack_center.x;
				point_crack_center.y = 1.0f - point_crack_center.y;
			}
			// The third corner takes the corner's x and the crack point's y.
			Vector3 point_lewer_right = new Vector3(point_upper_left.x, point_crack_center.y, mask_position_z_);
			point_upper_left = camera.ViewportToWorldPoint(point_upper_left);
			point_upper_left = mask_trans.worldToLocalMatrix.MultiplyPoint(point_upper_left);
			point_crack_center = camera.ViewportToWorldPoint(point_crack_center);
			point_crack_center = mask_trans.worldToLocalMatrix.MultiplyPoint(point_crack_center);
			point_lewer_right = camera.ViewportToWorldPoint(point_lewer_right);
			point_lewer_right = mask_trans.worldToLocalMatrix.MultiplyPoint(point_lewer_right);
			
			// The offset is perpendicular to the crack line, in the local XY plane, with length
			// crack_half_size_. Vertices 0, 2 and 3 take one side and vertices 4 and 5 the other,
			// so the mask edge steps across the line at its midpoint.
			Vector3 delta = point_crack_center - point_upper_left;
			Vector3 axis_z = new Vector3(0.0f, 0.0f, 1.0f);
			Vector3 offset = Vector3.Cross(delta, axis_z);
			offset.Normalize();
			offset *= crack_half_size_;
			
			Vector3 middle = (point_upper_left + point_crack_center) * 0.5f;
			
			Vector3[] vertices = new Vector3[7];
			vertices[0] = point_upper_left - offset;
			vertices[1] = point_lewer_right;
			vertices[2] = point_crack_center - offset;
			vertices[3] = middle - offset;
			vertices[4] = middle + offset;
			vertices[5] = point_upper_left + offset;
			// Vertex 6 keeps vertex 0's position from before the thickness shift below.
			vertices[6] = vertices[0];

			// Each edge's normal has length crack_bold_half_size_ and points back into the mask.
			// Vertices 3 and 4 lie on two edges, so they take the sum of both normals times 1/√2,
			// which has the same length as one normal when the normals are perpendicular.
			Vector3 offset_45 = Vector3.Cross(vertices[3] - vertices[2], axis_z);
			offset_45.Normalize();
			offset_45 *= -crack_bold_half_size_;
			
			Vector3 offset_90 = Vector3.Cross(vertices[4] - vertices[3], axis_z);
			offset_90.Normalize();
			offset_90 *= -crack_bold_half_size_;
			
			Vector3 offset_135 = Vector3.Cross(vertices[5] - vertices[4], axis_z);
			offset_135.Normalize();
			offset_135 *= -crack_bold_half_size_;
			
			float inv_sqrt_2 = MathUtility.InvSqrt(2);
			vertices[0] += offset_45;
			vertices[2] += offset_45;
			vertices[3] += (offset_45 + offset_90) * inv_sqrt_2;
			vertices[4] += (offset_90 + offset_135) * inv_sqrt_2;
			vertices[5] += offset_135;
			
			mesh.vertices = vertices;
			// The bounds must be recomputed after the vertices change, or culling would use the
			// old extent.
			mesh.RecalculateBounds();
			mesh.Optimize();
		}
	} // class DoubleMiasmaDamageCamera
} // namespace Battle
