// Stand-in for the Unity engine (UnityEngine): the built-in components. Nothing is drawn and no
// sound plays: renderers, text, audio and particles only hold their values. Colliders are boxes
// with axis-aligned world bounds; the camera is orthographic.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Texture mainTexture;

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		internal Material(string name) { this.name = name; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName)
		{
			Color value;
			return colors.TryGetValue(propertyName, out value) ? value : Color.white;
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 value;
			return offsets.TryGetValue(propertyName, out value) ? value : new Vector2(0f, 0f);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		internal Material shared = new Material("Default-Material");
		internal bool ownsMaterial;

		public Material sharedMaterial { get { return shared; } set { shared = value; ownsMaterial = false; } }

		/// <summary>The first read gives this renderer its own copy, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (!ownsMaterial && shared != null)
				{
					shared = new Material(shared);
					ownsMaterial = true;
				}
				return shared;
			}
			set { shared = value; ownsMaterial = false; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class Collider : Component
	{
		internal virtual void GetBounds(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}

		/// <summary>Slab test of the ray against the world bounds.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 min, max;
			GetBounds(out min, out max);
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] low = { min.x, min.y, min.z };
			float[] high = { max.x, max.y, max.z };
			float near = 0f, far = maxDistance;
			for (int axis = 0; axis < 3; axis++)
			{
				if (direction[axis] == 0f)
				{
					if (origin[axis] < low[axis] || origin[axis] > high[axis]) return false;
					continue;
				}
				float t1 = (low[axis] - origin[axis]) / direction[axis];
				float t2 = (high[axis] - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);

		/// <summary>The rotated box's axis-aligned bounds.</summary>
		internal override void GetBounds(out Vector3 min, out Vector3 max)
		{
			Quaternion rotation = transform.rotation;
			Vector3 middle = transform.position;
			Vector3 cornerA = rotation * new Vector3(size.x / 2f, size.y / 2f, 0f);
			Vector3 cornerB = rotation * new Vector3(size.x / 2f, -size.y / 2f, 0f);
			Vector3 extent = new Vector3(Math.Max(Math.Abs(cornerA.x), Math.Abs(cornerB.x)),
				Math.Max(Math.Abs(cornerA.y), Math.Abs(cornerB.y)), size.z / 2f);
			min = middle - extent;
			max = middle + extent;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (!go.destroyed && go.tag == "MainCamera" && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				}
				return null;
			}
		}

		float halfHeight { get { return orthographicSize; } }
		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (viewport.x - 0.5f) * 2f * halfWidth, eye.y + (viewport.y - 0.5f) * 2f * halfHeight, eye.z + viewport.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 eye = transform.position;
			return new Vector3(((world.x - eye.x) / (2f * halfWidth) + 0.5f) * Screen.width,
				((world.y - eye.y) / (2f * halfHeight) + 0.5f) * Screen.height, world.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			return new Ray(ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, 0f)), Vector3.forward);
		}
	}
}
