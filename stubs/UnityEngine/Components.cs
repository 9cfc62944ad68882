// A stand-in for the Unity engine (not Unity): physics, rendering, sound and animation components.
// They keep the values they are given; nothing moves, renders, plays or animates by itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool detectCollisions = true;

		/// <summary>
		/// Adds the force to velocity as given, whatever the mode; Unity's Impulse mode divides it
		/// by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
		public void AddTorque(Vector3 torque) => angularVelocity += torque;
	}

	public struct Bounds {
		public Vector3 center;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds => new Bounds { center = transform.position };
		internal virtual Vector3 HalfSize => Vector3.one;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(2, 2, 2);

		internal override Vector3 HalfSize => size / 2f;
	}

	// The touched object's collider; its rigidbody, on it or a parent, owns the collision.
	public class Collision {
		readonly GameObject touched;
		public GameObject gameObject => rigidbody == null ? touched : rigidbody.gameObject;
		public Collider collider => touched.GetComponent<Collider>();
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => touched.GetComponentInParent<Rigidbody>();

		internal Collision(GameObject other) { touched = other; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// The nearest enabled collider box that the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float nearest = maxDistance;
			foreach (GameObject g in Host.objects.Where(g => g.activeInHierarchy && !g.Going)) {
				foreach (Collider c in g.GetComponents<Collider>().Where(c => c.enabled)) {
					// Each box is tested axis-aligned at its object's position, ignoring rotation
					// and scale, which Unity's Raycast takes into account.
					float? t = Enter(origin, d, g.transform.position, c.HalfSize);
					if (t.HasValue && t.Value <= nearest) {
						nearest = t.Value;
						hitInfo.collider = c;
					}
				}
			}
			return hitInfo.collider != null;
		}

		static float? Enter(Vector3 o, Vector3 d, Vector3 centre, Vector3 half) {
			float[] oo = { o.x - centre.x, o.y - centre.y, o.z - centre.z }, dd = { d.x, d.y, d.z }, hh = { half.x, half.y, half.z };
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (System.Math.Abs(dd[i]) < 1e-9f) {
					if (System.Math.Abs(oo[i]) > hh[i]) return null;
					continue;
				}
				float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
				tMin = System.Math.Max(tMin, System.Math.Min(t1, t2));
				tMax = System.Math.Min(tMax, System.Math.Max(t1, t2));
			}
			return tMin <= tMax && tMin > 0 ? tMin : (float?)null;
		}
	}

	public class Material {
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };

		/// <summary>
		/// Reads and writes materials[0] itself; Unity's material gives the renderer its own copy
		/// on first use.
		/// </summary>
		public Material material { get => materials[0]; set => materials[0] = value; }

		internal override Component CopyTo(GameObject owner) {
			Renderer r = (Renderer)base.CopyTo(owner);
			r.materials = materials.Select(m => new Material { color = m.color, mainTextureOffset = m.mainTextureOffset }).ToArray();
			return r;
		}
	}

	public class Light : Behaviour {
		public float range = 10f;
		public float intensity = 1f;
	}

	public class AudioSource : Behaviour {
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop; in Unity it also turns false when the clip finishes.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public float speed = 1f;

		public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
		public bool GetBool(string name) => GetInteger(name) != 0;
		public void SetInteger(string name, int value) => values[name] = value;
		public int GetInteger(string name) => values.TryGetValue(name, out int v) ? v : 0;
		public void SetTrigger(string name) => values[name] = 1;
	}

	public class Animation : Component {
		public string playing;

		public void Play(string animation) => playing = animation;
	}

	public class Camera : Behaviour {
	}
}
