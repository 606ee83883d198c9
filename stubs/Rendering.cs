// Stand-in for Unity's rendering, camera, 2D physics and audio components: plain data holders
// (nothing is drawn or heard), with the camera's screen/world mapping and box-collider hits
// computed for real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Sprite : Object { }

	/// <summary>Colours and floats kept by property name; color is "_Color".</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { }
		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string property, Color value) => colors[property] = value;
		public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
		public void SetFloat(string property, float value) => floats[property] = value;
		public float GetFloat(string property) => floats.TryGetValue(property, out float f) ? f : 0f;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		public string sortingLayerName;
		public int sortingOrder;
		/// <summary>
		/// Unity computes these bounds from the rendered mesh or sprite; here they are just the
		/// object's position, with its world scale as the size.
		/// </summary>
		public Bounds bounds => new Bounds { center = transform.position, size = transform.lossyScale };

		internal override void OnCloned() => material = new Material(material);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[0];
		public float startWidth = 0.1f, endWidth = 0.1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int numPositions {
			get => positions.Length;
			set => System.Array.Resize(ref positions, value);
		}
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class TextMesh : Component {
		public string text = "";
		public int fontSize;
		public Color color = Color.white;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear() {
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void RecalculateBounds() {
			if (vertices.Length == 0) return;
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) {
				min = new Vector3(System.Math.Min(min.x, v.x), System.Math.Min(min.y, v.y), System.Math.Min(min.z, v.z));
				max = new Vector3(System.Math.Max(max.x, v.x), System.Math.Max(max.y, v.y), System.Math.Max(max.z, v.z));
			}
			bounds = new Bounds { center = (min + max) / 2f, size = max - min };
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh = new Mesh();
		/// <summary>
		/// A clone starts with an empty mesh here, whereas Unity's copy keeps the original's mesh.
		/// </summary>
		internal override void OnCloned() => mesh = new Mesh();
	}

	/// <summary>An orthographic camera looking along +z; the screen is Screen.width by Screen.height.</summary>
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 16f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Color backgroundColor = Color.black;

		/// <summary>
		/// Any active, enabled camera qualifies; Unity's Camera.main also requires the MainCamera
		/// tag.
		/// </summary>
		public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy);

		float aspect => Screen.width / (float)Screen.height;

		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);

		public Vector3 ViewportToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
	}

	public static class Screen {
		/// <summary>
		/// These are fixed portrait values, not read from a real display as in Unity.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public class Collider2D : Behaviour { }

	/// <summary>An axis-aligned box of size times the object's scale, centred on the object.</summary>
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		/// <summary>
		/// Rotation is ignored, whereas Unity's box collider turns with its object.
		/// </summary>
		internal bool Contains(Vector2 p) {
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position + Vector3.Scale(s, offset);
			return System.Math.Abs(p.x - c.x) <= System.Math.Abs(size.x * s.x) / 2f && System.Math.Abs(p.y - c.y) <= System.Math.Abs(size.y * s.y) / 2f;
		}
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public Transform transform => collider.transform;
	}

	public static class Physics2D {
		/// <summary>The ray's x,y against every active, enabled box collider.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
			Engine.components.OfType<BoxCollider2D>()
				.Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && b.Contains(origin))
				.Select(b => new RaycastHit2D { collider = b, point = origin, normal = Vector2.up })
				.ToArray();

		/// <summary>
		/// Both queries test only the origin point and ignore direction, distance and layerMask,
		/// and each hit gets an up normal; Unity casts along the ray.
		/// </summary>
		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance, int layerMask) => RaycastAll(ray.origin, ray.direction, distance, layerMask);
	}

	public class AudioClip : Object {
		public float length;
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Plays silently: isPlaying holds for the clip's length in simulated time.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public int timeSamples;
		double startedAt = -1;

		public bool isPlaying => startedAt >= 0 && (clip == null || Engine.time - startedAt < clip.length);
		public void Play() => startedAt = Engine.time;
		public void Stop() => startedAt = -1;
	}
}
