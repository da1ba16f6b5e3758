// Part of the NGUI stand-in: UIRect, the base of widgets and panels.
using UnityEngine;

/// <summary>
/// Something with an alpha that the UIRects above it multiply, anchors, and the OnInit / OnUpdate hooks of its subclasses.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One side's anchor: a point of the target (relative 0..1 along the side) plus a distance in pixels.
	/// </summary>
	[System.Serializable]
	public class AnchorPoint
	{
		[HideInInspector] public Transform target;
		public float relative;
		public int absolute;

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>
	/// The alpha times that of the UIRect above it.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			var parent = transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null;
			return parent != null ? alpha * parent.finalAlpha : alpha;
		}
	}

	public UIRoot root
	{
		get
		{
			return NGUITools.FindInParents<UIRoot>(gameObject);
		}
	}

	protected virtual void OnEnable()
	{
		OnInit();
	}

	protected virtual void Update()
	{
		OnUpdate();
	}

	protected virtual void OnInit()
	{
	}

	protected virtual void OnUpdate()
	{
	}
}
