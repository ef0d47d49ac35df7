// Stands in for Unity's cameras, physics, renderers, text, sound and animation; not the real engine. Nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Every camera projects orthographically: half height orthographicSize, half width by the screen's aspect
	public class Camera : Behaviour
	{
		public float orthographicSize = 5, depth, nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * HalfWidth, (v.y - 0.5f) * 2 * orthographicSize, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (2 * HalfWidth) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// A collider that is not a box gives an empty box at the object's position in this stub,
		/// unlike Unity, which gives its world-space bounding box.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	// An axis-aligned world box: centre TransformPoint(center), size scaled by lossyScale (rotation ignored)
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } }
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics
	{
		// Meets the nearest enabled BoxCollider of an active object on a layer in the mask; none that hold the ray's origin
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Host.s_objects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					BoxCollider box = c as BoxCollider;
					float d;
					if (box != null && box.enabled && !box.m_dead && box.bounds.IntersectRay(ray, out d) && d >= 0 && d <= distance && (!found || d < hit.distance))
					{
						found = true;
						hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = box };
					}
				}
			}
			return found;
		}
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			m_colors = new Dictionary<string, Color>(source.m_colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color c) { m_colors[propertyName] = c; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_materials = new Material[1];
		[NonSerialized] bool m_instanced;

		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = new[] { value }; m_instanced = false; } }
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } }
		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					m_materials = Array.ConvertAll(m_materials, m => m == null ? new Material() : new Material(m) { name = m.name + " (Instance)" });
					m_instanced = true;
				}
				return m_materials;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		internal byte[] m_png;
		/// <summary>
		/// Returns whatever bytes were stored, possibly null, where Unity encodes the texture's
		/// pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return m_png; }
	}

	public class Font : Object
	{
		public Material material;
	}

	public class TextAsset : Object
	{
		internal string m_text;
		public string text { get { return m_text; } }
	}

	public class TextMesh : Component
	{
		string m_text = "";
		public Font font;
		public Color color = Color.white;
		public float characterSize = 1;
		// Prints "text <object>: <text>" when the text of an active object changes
		public string text
		{
			get { return m_text; }
			set
			{
				if (value != m_text && Host.s_building == 0 && gameObject.activeInHierarchy) Host.Print("text " + name + ": " + value);
				m_text = value;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	// Playing prints "sound <clip>"; it plays for the clip's length, or until stopped when looping
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		[NonSerialized] float m_end = -1;
		public void Play()
		{
			if (clip == null) return;
			Host.Print("sound " + clip.name);
			// Pitch is ignored for the playing time here, while in Unity a higher pitch plays the
			// clip faster and so ends it sooner.
			m_end = Time.time + clip.length;
		}
		public void Stop() { m_end = -1; }
		public bool isPlaying { get { return m_end >= 0 && (loop || Time.time < m_end); } }
	}

	// Any clip plays for a fixed 0.5 s
	public class Animation : Behaviour
	{
		[NonSerialized] string m_clip;
		[NonSerialized] float m_end = -1;
		public bool Play(string animation)
		{
			m_clip = animation;
			m_end = Time.time + 0.5f;
			// Returns true for any name, where Unity returns false when the component has no clip
			// by that name.
			return true;
		}
		public bool IsPlaying(string name) { return name == m_clip && Time.time < m_end; }
	}
}
