// Part of the NGUI stand-in: UIWidget, a rectangle of the UI with a colour, a size, a depth and a pivot. Nothing is drawn.
using UnityEngine;

/// <summary>
/// A widget keeps its values so that the screen can be read; its geometry (OnFill) is never built.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

	public OnPostFillCallback onPostFill;

	/// <summary>
	/// Set when a value that the geometry depends on changes.
	/// </summary>
	protected bool mChanged = true;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	[SerializeField] Color color_ = Color.white;
	[SerializeField] Pivot pivot_ = Pivot.Center;
	[SerializeField] int depth_;
	[SerializeField] bool auto_resize_box_collider_;

	public Color color
	{
		get
		{
			return color_;
		}
		set
		{
			color_ = value;
			mChanged = true;
		}
	}

	public override float alpha
	{
		get
		{
			return color_.a;
		}
		set
		{
			color_.a = value;
			mChanged = true;
		}
	}

	public int depth
	{
		get
		{
			return depth_;
		}
		set
		{
			depth_ = value;
		}
	}

	public Pivot pivot
	{
		get
		{
			return pivot_;
		}
		set
		{
			pivot_ = value;
			mChanged = true;
		}
	}

	/// <summary>
	/// The pivot, set without moving anything (nothing is drawn, so this is the same as pivot).
	/// </summary>
	public Pivot rawPivot
	{
		get
		{
			return pivot_;
		}
		set
		{
			pivot = value;
		}
	}

	/// <summary>
	/// Where the pivot stands in the rectangle: (0,0) bottom left to (1,1) top right.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot_;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public virtual int minWidth
	{
		get
		{
			return 2;
		}
	}

	public virtual int minHeight
	{
		get
		{
			return 2;
		}
	}

	public int width
	{
		get
		{
			return mWidth;
		}
		set
		{
			SetDimensions(value, mHeight);
		}
	}

	public int height
	{
		get
		{
			return mHeight;
		}
		set
		{
			SetDimensions(mWidth, value);
		}
	}

	public void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, minWidth);
		h = Mathf.Max(h, minHeight);
		if (w != mWidth || h != mHeight)
		{
			mWidth = w;
			mHeight = h;
			mChanged = true;
			if (auto_resize_box_collider_)
			{
				ResizeCollider();
			}
		}
	}

	public Vector2 localSize
	{
		get
		{
			return new Vector2(mWidth, mHeight);
		}
	}

	/// <summary>
	/// The centre of the rectangle in the widget's own space.
	/// </summary>
	public Vector3 localCenter
	{
		get
		{
			var offset = pivotOffset;
			return new Vector3((0.5f - offset.x) * mWidth, (0.5f - offset.y) * mHeight, 0f);
		}
	}

	/// <summary>
	/// The part of the rectangle that is filled: x0, y0, x1, y1 from 0 to 1.
	/// </summary>
	public Vector4 drawRegion
	{
		get
		{
			return mDrawRegion;
		}
		set
		{
			mDrawRegion = value;
			mChanged = true;
		}
	}

	public bool autoResizeBoxCollider
	{
		get
		{
			return auto_resize_box_collider_;
		}
		set
		{
			auto_resize_box_collider_ = value;
			if (value)
			{
				ResizeCollider();
			}
		}
	}

	/// <summary>
	/// Fits the BoxCollider of the widget, if it has one, to the rectangle.
	/// </summary>
	public void ResizeCollider()
	{
		var box = GetComponent<BoxCollider>();
		if (box != null)
		{
			box.center = localCenter;
			box.size = new Vector3(mWidth, mHeight, 0f);
		}
	}

	public virtual Material material
	{
		get
		{
			return null;
		}
		set
		{
			throw new System.NotImplementedException(GetType() + " has no material setter");
		}
	}

	public virtual Texture mainTexture
	{
		get
		{
			var mat = material;
			return mat != null ? mat.mainTexture : null;
		}
		set
		{
			throw new System.NotImplementedException(GetType() + " has no mainTexture setter");
		}
	}

	/// <summary>
	/// Sets the widget to the natural size of what it shows.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
	}

	/// <summary>
	/// Writes the widget's geometry; never called, since nothing is drawn.
	/// </summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}
}
