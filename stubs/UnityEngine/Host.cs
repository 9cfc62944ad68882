// A stand-in for the Unity engine (not Unity): the frame loop, messages, invokes and coroutines, and
// the few members (not Unity API) by which a host drives the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal class Invocation {
			internal MonoBehaviour target;
			internal string method;
			internal float due, rate;
			internal long order;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static long order;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// What the scripts asked of the engine, for the host to read: the scene to load (-1 for
		// none), a quit, the last address opened.
		public static int sceneRequested = -1;
		public static bool quitRequested;
		public static string urlOpened;

		// Runs one step of the frame loop, the given number of seconds long.
		public static void Step(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			StartNew();
			// FixedUpdate runs exactly once a step, whatever the step's length; Unity runs it as
			// many times as the fixed timestep fits into the frame, including zero times.
			Each("FixedUpdate");
			Each("Update");
			RunInvokes();
			foreach (Coroutine c in routines.ToList()) {
				if (c.resumeAt <= Time.time) Resume(c);
			}
			Each("LateUpdate");
			if (sceneRequested >= 0) {
				foreach (GameObject g in objects) Object.Destroy(g);
			}
			ApplyDestroys();
			Input.pressed.Clear();
		}

		public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
		public static void Press(KeyCode key) => Input.pressed.Add(key);

		// A contact between two objects: triggers when either collider is one, else collisions.
		public static void Contact(GameObject a, GameObject b) {
			Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
			if (!Touching(a, ca) || !Touching(b, cb)) return;
			// Neither overlap nor a Rigidbody is checked here; Unity sends these messages only
			// when the colliders meet and at least one side has a Rigidbody.
			if (ca.isTrigger || cb.isTrigger) {
				Send(a, "OnTriggerEnter", cb);
				Send(b, "OnTriggerEnter", ca);
			} else {
				Send(a, "OnCollisionEnter", new Collision(b));
				Send(b, "OnCollisionEnter", new Collision(a));
			}
		}

		public static void EndContact(GameObject a, GameObject b) {
			Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
			if (Touching(a, ca) && Touching(b, cb) && (ca.isTrigger || cb.isTrigger)) {
				Send(a, "OnTriggerExit", cb);
				Send(b, "OnTriggerExit", ca);
			}
		}

		// Clears everything between runs: objects (with their OnDestroy), time, input and prefs.
		public static void Reset() {
			foreach (GameObject g in objects) Object.Destroy(g);
			ApplyDestroys();
			invokes.Clear();
			routines.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.pressed.Clear();
			Input.axes.Clear();
			PlayerPrefs.DeleteAll();
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			RenderSettings.ambientIntensity = 1f;
			sceneRequested = -1;
			quitRequested = false;
			urlOpened = null;
		}

		static bool Touching(GameObject g, Collider c) => c != null && c.enabled && g.activeInHierarchy && !g.Going;

		// The enabled behaviours of active objects, a snapshot in creation order.
		static List<MonoBehaviour> Behaviours() =>
			objects.Where(g => g.activeInHierarchy && !g.Going)
				.SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(b => !b.Going && b.enabled).ToList();

		static void StartNew() {
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0) {
				foreach (MonoBehaviour b in fresh) {
					if (b.started || b.Going) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void Each(string message) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.enabled && !b.Going && b.gameObject.activeInHierarchy) Call(b, message);
			}
		}

		static void Send(GameObject g, string message, object argument) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
				if (!b.Going) Call(b, message, argument);
			}
		}

		static void RunInvokes() {
			Invocation next;
			while ((next = invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ThenBy(i => i.order).FirstOrDefault()) != null) {
				if (next.rate < 0 || next.target.Going) invokes.Remove(next);
				else next.due += next.rate;
				if (!next.target.Going) Call(next.target, next.method);
			}
		}

		internal static void Resume(Coroutine c) {
			routines.Remove(c);
			if (c.owner.Going || !c.routine.MoveNext()) return;
			// Only WaitForSeconds delays here; any other yielded value counts as no wait, so
			// yielding a Coroutine doesn't wait for it to finish as it does in Unity.
			c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			routines.Add(c);
		}

		static void ApplyDestroys() {
			foreach (GameObject g in objects.Where(g => g.Going).ToList()) {
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) Call(b, "OnDestroy");
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			foreach (GameObject g in objects) {
				foreach (Component c in g.components.Where(c => c.Going).ToList()) {
					if (c is MonoBehaviour b) Call(b, "OnDestroy");
					c.destroyed = true;
					g.components.Remove(c);
				}
			}
			invokes.RemoveAll(i => i.target.destroyed);
			routines.RemoveAll(c => c.owner.destroyed);
		}

		// Calls a message by name on the most derived class that declares it, private ones included.
		static void Call(MonoBehaviour b, string message, params object[] args) {
			Type type = b.GetType();
			if (!methods.TryGetValue((type, message, args.Length), out MethodInfo m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				}
				methods[(type, message, args.Length)] = m;
			}
			try {
				m?.Invoke(b, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}
