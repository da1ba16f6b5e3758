// Part of the stand-in for the Unity engine: cameras, renderers, assets, animation, particles and physics, as plain values (nothing is drawn or simulated).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum ColorSpace
	{
		Uninitialized = -1,
		Gamma = 0,
		Linear = 1,
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2,
	}

	public class Camera : Behaviour
	{
		/// <summary>The camera tagged MainCamera; the scenes of assets.txt carry no tags, so else the first active one.</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = FindObjectsOfType<Camera>();
				foreach (Camera c in all)
				{
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return all.Length > 0 ? all[0] : null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 1f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }

		public int pixelWidth
		{
			get { return (int)(Screen.width * rect.width); }
		}

		public int pixelHeight
		{
			get { return (int)(Screen.height * rect.height); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x + pixelWidth / 2f, d.y + pixelHeight / 2f, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(position), transform.forward);
		}
	}

	public class Renderer : Component
	{
		Material material_;

		public bool enabled { get; set; } = true;

		public bool isVisible
		{
			get { return false; }
		}

		public Material material
		{
			get { return material_ ?? (material_ = new Material()); }
			set { material_ = value; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		public Material[] materials
		{
			get { return new Material[] { material }; }
			set { material_ = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Material[] sharedMaterials
		{
			get { return materials; }
			set { materials = value; }
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		public void RecalculateNormals()
		{
		}

		public void Optimize()
		{
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			foreach (KeyValuePair<string, object> kv in source.values_)
			{
				values_[kv.Key] = kv.Value;
			}
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value) { values_[name] = value; }
		public void SetInt(string name, int value) { values_[name] = value; }
		public void SetColor(string name, Color value) { values_[name] = value; }
		public void SetTexture(string name, Texture value) { values_[name] = value; }
		public void SetVector(string name, Vector4 value) { values_[name] = value; }

		public float GetFloat(string name)
		{
			object v;
			return values_.TryGetValue(name, out v) && v is float ? (float)v : 0f;
		}

		public int GetInt(string name)
		{
			object v;
			return values_.TryGetValue(name, out v) && v is int ? (int)v : 0;
		}

		public bool HasProperty(string name)
		{
			return values_.ContainsKey(name);
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels_;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels_ = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels_ = new Color[width * height];
			return true;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				pixels_[y * width + x] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			return x >= 0 && y >= 0 && x < width && y < height ? pixels_[y * width + x] : Color.clear;
		}

		public void Apply()
		{
		}

		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 0;
		}
	}

	/// <summary>A text or binary file of Resources/ (or a blank one).</summary>
	public class TextAsset : Object
	{
		byte[] bytes_;

		public TextAsset() : this(new byte[0])
		{
		}

		internal TextAsset(byte[] bytes)
		{
			bytes_ = bytes;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes_);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public byte[] bytes
		{
			get { return bytes_; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips
		{
			get { return new AnimationClip[0]; }
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public bool legacy { get; set; }

		public void SampleAnimation(GameObject go, float time)
		{
		}
	}

	public struct AnimatorStateInfo
	{
		internal int hash_;

		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }

		public int fullPathHash
		{
			get { return hash_; }
		}

		public int shortNameHash
		{
			get { return hash_; }
		}

		public bool IsName(string name)
		{
			return hash_ != 0 && Animator.StringToHash(name) == hash_;
		}
	}

	public struct AnimatorTransitionInfo
	{
		public float normalizedTime { get; internal set; }
		public int nameHash { get; internal set; }
		public int fullPathHash { get; internal set; }
	}

	/// <summary>Keeps the state asked for; nothing is animated, so a state is at its end as soon as it is played.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, AnimatorStateInfo> states_ = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<string, bool> bools_ = new Dictionary<string, bool>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public float speed { get; set; } = 1f;

		/// <summary>A null name hashes as the empty one (the engine passes a null string on as empty).</summary>
		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name ?? "")
			{
				h = h * 31 + c;
			}
			return h;
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.hash_ = StringToHash(stateName);
			info.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 1f : Mathf.Max(normalizedTime, 1f);
			states_[layer < 0 ? 0 : layer] = info;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			Play(stateName);
		}

		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime = 0f)
		{
			Play(stateName, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			states_.TryGetValue(layerIndex, out info);
			return info;
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			return new AnimatorTransitionInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public bool HasState(int layerIndex, int stateID)
		{
			return runtimeAnimatorController != null;
		}

		public void SetBool(string name, bool value)
		{
			bools_[name] = value;
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools_.TryGetValue(name, out v) && v;
		}

		public void SetTrigger(string name)
		{
		}

		public void Update(float deltaTime)
		{
		}

		public void Rebind()
		{
			states_.Clear();
		}
	}

	/// <summary>Plays nothing: a particle system that is played has no particles and has ended at once.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped
		{
			get { return !isPlaying; }
		}
		public float time { get; set; }
		public float duration { get; set; }
		public bool loop { get; set; }
		public float playbackSpeed { get; set; } = 1f;

		public int particleCount
		{
			get { return 0; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			isPlaying = loop;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Clear()
		{
		}

		public void Simulate(float t)
		{
			Simulate(t, true, true);
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
			time = restart ? t : time + t;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }

		public virtual bool OverlapPoint(Vector2 point)
		{
			return false;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 p = transform.position + (Vector3)offset;
			return System.Math.Abs(point.x - p.x) <= size.x / 2f && System.Math.Abs(point.y - p.y) <= size.y / 2f;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	/// <summary>No physics world: a ray hits nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, -1);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return new RaycastHit[0];
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			return RaycastAll(ray, maxDistance, -1);
		}
	}

	public static class QualitySettings
	{
		public static ColorSpace activeColorSpace
		{
			get { return ColorSpace.Gamma; }
		}
	}
}
