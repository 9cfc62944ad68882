// A stand-in for the Unity engine (not Unity): objects, components, behaviours and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Object {
		internal float destroyAt = float.PositiveInfinity;
		internal bool destroyed;

		public virtual string name { get; set; }

		// Going: destroyed, or due to be at the end of this step; it gets no more messages.
		internal virtual bool Going => destroyed || destroyAt <= Time.time;

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) {
			if (!(obj is null)) obj.destroyAt = System.Math.Min(obj.destroyAt, Time.time + t);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only GameObjects can be copied here: a component original fails the cast, whereas
			// Unity clones its object and returns the component.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// The copy is always made active; Unity's clone keeps the original's active state.
			copy.SetActive(true);
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Component =>
			Host.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		internal override bool Going => base.Going || (!(transform.parent is null) && transform.parent.gameObject.Going);

		/// <summary>
		/// No OnEnable or OnDisable is sent here, nor when Behaviour.enabled changes; Unity sends
		/// both.
		/// </summary>
		public void SetActive(bool value) => active = value;

		/// <summary>
		/// Awake is never sent here; Unity runs it inside AddComponent on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class => Live.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : class => Live.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() where T : class {
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++) {
				GameObject child = transform.GetChild(i).gameObject;
				if (child.activeSelf) found = child.GetComponentInChildren<T>();
			}
			return found;
		}
		public T GetComponentInParent<T>() where T : class {
			T found = GetComponent<T>();
			return found != null || transform.parent is null ? found : transform.parent.gameObject.GetComponentInParent<T>();
		}

		/// <summary>
		/// Matches whole names only; Unity's Find also reads a name containing '/' as a path.
		/// </summary>
		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that is unused or not defined gives null here; Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Host.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();

		IEnumerable<Component> Live => components.Where(c => !c.destroyed);

		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.active = active;
			copy.components.Clear();
			copy.components.AddRange(Live.Select(c => c.CopyTo(copy)));
			copy.transform.Reset(parent, this.transform);
			for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Going => base.Going || gameObject.Going;

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() where T : class => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();

		internal virtual Component CopyTo(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			c.destroyAt = float.PositiveInfinity;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MissingReferenceException : System.SystemException {
		public MissingReferenceException(string message) : base(message) { }
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Alive();
			Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate, order = Host.order++ });
		}
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
		public bool IsInvoking(string methodName) {
			Alive();
			return Host.invokes.Any(i => i.target == (object)this && i.method == methodName);
		}
		// As in Unity, a destroyed behaviour can't be asked to invoke.
		void Alive() {
			if (destroyed) throw new MissingReferenceException(GetType().Name + " has been destroyed");
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Host.Resume(c);
			return c;
		}

		internal override Component CopyTo(GameObject owner) {
			MonoBehaviour c = (MonoBehaviour)base.CopyTo(owner);
			c.started = false;
			return c;
		}
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			// Parent scale is ignored here; Unity's world position also scales the local position
			// by the parents' scale.
			get => parentT is null ? localPos : parentT.position + parentT.rotation * localPos;
			set => localPos = parentT is null ? value : parentT.rotation.Inverse() * (value - parentT.position);
		}
		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion rotation {
			get => parentT is null ? localRot : parentT.rotation * localRot;
			set => localRot = parentT is null ? value.Fixed : parentT.rotation.Inverse() * value;
		}
		public Vector3 forward => rotation * Vector3.forward;

		public Transform parent {
			get => parentT;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				parentT?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t?.children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) =>
			position += relativeTo == Space.World ? translation : rotation * translation;

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
			Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
			rotation = relativeTo == Space.World ? q * rotation : rotation * q;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d);
		}

		internal void Reset(Transform newParent, Transform from) {
			parentT = newParent;
			newParent?.children.Add(this);
			localPos = from.localPos;
			localRot = from.localRot;
			localScale = from.localScale;
		}

		internal override Component CopyTo(GameObject owner) => new Transform { gameObject = owner };
	}
}
