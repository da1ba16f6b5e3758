// Part of the stand-in for the Unity engine: the hierarchy and the placement of game objects (plain values, nothing drawn).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();
		Vector3 local_position_ = Vector3.zero;
		Quaternion local_rotation_ = Quaternion.identity;
		Vector3 local_scale_ = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return local_position_; }
			set { local_position_ = value; }
		}

		public Quaternion localRotation
		{
			get { return local_rotation_; }
			set { local_rotation_ = value; }
		}

		public Vector3 localScale
		{
			get { return local_scale_; }
			set { local_scale_ = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return local_rotation_.eulerAngles; }
			set { local_rotation_ = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parent_ == null ? local_position_ : parent_.TransformPoint(local_position_); }
			set { local_position_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? local_rotation_ : parent_.rotation * local_rotation_; }
			set { local_rotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parent_ == null ? local_scale_ : Vector3.Scale(parent_.lossyScale, local_scale_); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Transform parent
		{
			get { return parent_; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parent_ == null ? this : parent_.root; }
		}

		public int childCount
		{
			get { return children_.Count; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Moves this object under the parent (null: to the scene's root); worldPositionStays keeps where it is in the world.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent_ == parent)
			{
				return;
			}
			Vector3 world_position = position;
			Quaternion world_rotation = rotation;
			Vector3 world_scale = lossyScale;
			bool was_active = gameObject.activeInHierarchy;
			if (parent_ != null)
			{
				parent_.children_.Remove(this);
			}
			else
			{
				EngineHost.RemoveRoot(gameObject);
			}
			parent_ = parent;
			if (parent != null)
			{
				parent.children_.Add(this);
			}
			else if (!gameObject.asset_)
			{
				EngineHost.AddRoot(gameObject);
			}
			if (worldPositionStays)
			{
				position = world_position;
				rotation = world_rotation;
				Vector3 s = parent_ == null ? Vector3.one : parent_.lossyScale;
				local_scale_ = new Vector3(Div(world_scale.x, s.x), Div(world_scale.y, s.y), Div(world_scale.z, s.z));
			}
			if (was_active != gameObject.activeInHierarchy)
			{
				EngineHost.RefreshTree(this);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform GetChild(int index)
		{
			return children_[index];
		}

		public int GetSiblingIndex()
		{
			return parent_ == null ? 0 : parent_.children_.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parent_ != null)
			{
				parent_.children_.Remove(this);
				parent_.children_.Insert(Mathf.Clamp(index, 0, parent_.children_.Count), this);
			}
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parent_)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A child (active or not) by name or by path ("Child/GrandChild").</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children_)
				{
					if (child.name == part && !child.destroyed_)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children_.ToArray())
			{
				child.SetParent(null);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children_.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				local_rotation_ = local_rotation_ * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				local_rotation_ = local_rotation_ * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 forward = worldPosition - position;
			if (forward != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(forward, worldUp);
			}
		}
	}
}
