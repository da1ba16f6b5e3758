// Part of the NGUI stand-in: NGUITools, helpers to build and search UI hierarchies.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A copy of prefab under parent, named like the prefab, at the parent's origin, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null)
		{
			return;
		}
		var t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>
	/// A new child object of go carrying a widget of type T at that depth.
	/// </summary>
	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		var child = new GameObject(typeof(T).Name);
		Attach(go, child);
		var widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	/// <summary>
	/// A new child sprite of go showing that sprite of the atlas, above the widgets already under go unless a depth is given.
	/// </summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth = int.MaxValue)
	{
		if (depth == int.MaxValue)
		{
			depth = -1;
			foreach (var w in go.GetComponentsInChildren<UIWidget>(true))
			{
				depth = Mathf.Max(depth, w.depth);
			}
			++depth;
		}
		var sprite = AddWidget<UISprite>(go, depth);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Destroys every child of t (taken out of t at once, destroyed at the end of the frame).
	/// </summary>
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount != 0)
		{
			var child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Puts every object below t on that layer.
	/// </summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			var child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>
	/// The T on go or on the nearest of its parents that has one.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (var t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			var component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// The colour premultiplied by its alpha.
	/// </summary>
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		return c;
	}
}
