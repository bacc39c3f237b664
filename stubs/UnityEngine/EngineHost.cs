// Stand-in for the Unity engine's player loop: the host's part. It keeps the scene's objects, calls the
// scripts' messages in Unity's order (Awake/OnEnable on activation, Start before the first step,
// FixedUpdate at Time.fixedDeltaTime, Update, coroutines, Invoke, tweens, LateUpdate, delayed Destroy),
// and clones object trees for Instantiate. RunFrames(n) is the one host-facing call that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation
		{
			public string method;
			public float due;
			public float rate;
		}

		class PendingDestroy
		{
			public Object target;
			public float due;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		static float fixedAccumulator;

		/// <summary>Exceptions thrown by scripts during the frames; like the engine, they are logged and the frame goes on.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>Per-frame hooks of the other stand-ins (tweens).</summary>
		internal static event Action<float, float> onUpdate;
		internal static event Action onReset;

		internal static void register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> sceneObjects() { return objects.Where(o => !o.destroyed && !o.isPrefabAsset && !o.transform.root.gameObject.isPrefabAsset).ToArray(); }

		/// <summary>A prefab asset: kept out of the scene (no messages), the original that Instantiate copies.</summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.isPrefabAsset = true;
			foreach (var c in components) go.AddComponent(c);
			return go;
		}

		/// <summary>Reads a serialized field as the inspector sees it (public or [SerializeField]).</summary>
		public static T GetField<T>(object target, string field) { return (T)fieldOf(target.GetType(), field).GetValue(target); }
		static FieldInfo fieldOf(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(name);
		}

		/// <summary>Drops the whole scene, the engine's clock and every tween, as a new scene does.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) destroyNow(go);
			objects.Clear();
			pendingDestroys.Clear();
			exceptions.Clear();
			fixedAccumulator = 0f;
			Time.reset();
			Application.isQuitRequested = false;
			onReset?.Invoke();
		}

		/// <summary>Runs n frames of the player loop.</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) runFrame();
		}

		static void runFrame()
		{
			// Each frame lasts exactly Time.fixedDeltaTime of unscaled time here, so at a time
			// scale of 1 exactly one FixedUpdate runs per frame. In Unity a frame's delta is the
			// real time the frame took, which can give zero or several fixed steps.
			float unscaled = Time.fixedDeltaTime;
			Time.unscaledDeltaTime = unscaled;
			Time.deltaTime = unscaled * Time.timeScale;
			Time.unscaledTime += unscaled;
			Time.frameCount++;
			runStarts();
			// Fixed steps by the scaled clock; none while the time scale is 0.
			fixedAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				forEachBehaviour(mb => callMessage(mb, "FixedUpdate"));
				runStarts();
			}
			Time.time += Time.deltaTime;
			forEachBehaviour(mb => callMessage(mb, "Update"));
			runInvokes();
			runCoroutines();
			onUpdate?.Invoke(Time.deltaTime, unscaled);
			forEachBehaviour(mb => callMessage(mb, "LateUpdate"));
			AudioSource.advance(unscaled);
			ParticleSystem.advance(Time.deltaTime);
			runDestroys();
		}

		static void forEachBehaviour(Action<MonoBehaviour> action)
		{
			foreach (var go in sceneObjects())
			{
				foreach (var c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.destroyed && mb.started && mb._enabled && go.activeInHierarchy) action(mb);
				}
			}
		}

		static void runStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var go in sceneObjects())
				{
					foreach (var c in go.components.ToArray())
					{
						if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && !mb.started && mb._enabled && go.activeInHierarchy)
						{
							mb.started = true;
							any = true;
							callMessage(mb, "Start");
						}
					}
				}
			}
		}

		static void runInvokes()
		{
			foreach (var go in sceneObjects())
			{
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					foreach (var inv in mb.invokes.ToArray())
					{
						if (Time.time + 1e-5f < inv.due || !mb.invokes.Contains(inv)) continue;
						if (inv.rate > 0f) inv.due += inv.rate; else mb.invokes.Remove(inv);
						var m = findMethod(mb.GetType(), inv.method, 0);
						if (m != null) call(mb, m, null);
					}
				}
			}
		}

		static void runCoroutines()
		{
			foreach (var go in sceneObjects())
			{
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					foreach (var co in mb.coroutines.ToArray())
					{
						if (co.done || !ready(co)) continue;
						step(co);
					}
				}
			}
		}

		static bool ready(Coroutine co)
		{
			switch (co.waiting)
			{
				case WaitForSeconds _: return Time.time + 1e-5f >= co.waitUntil;
				case Coroutine inner: return inner.done;
				case AsyncOperation op: return op.isDone;
				// Any other yielded value, null included, resumes on the first frame after the one
				// it was yielded in. Unity resumes WaitForEndOfFrame later in the same frame and
				// WaitForFixedUpdate after the next fixed step, and this stub treats both like
				// null.
				default: return Time.frameCount > co.yieldFrame;
			}
		}

		internal static Coroutine startCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			mb.coroutines.Add(co);
			step(co);
			return co;
		}

		/// <summary>Runs a coroutine up to its next yield.</summary>
		static void step(Coroutine co)
		{
			co.waiting = null;
			while (co.stack.Count > 0 && !co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					logException(e);
					moved = false;
					co.stack.Clear();
					break;
				}
				if (!moved) { co.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waiting = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				return;
			}
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		internal static MethodInfo findMethod(Type type, string name, int paramCount)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == paramCount) return m;
				}
			}
			return null;
		}

		internal static object call(object target, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb && m.Name == "Start") startCoroutine(mb, e);
				return r;
			}
			catch (TargetInvocationException e)
			{
				logException(e.InnerException);
				return null;
			}
		}

		static void logException(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		static void callMessage(MonoBehaviour mb, string name)
		{
			var m = findMethod(mb.GetType(), name, 0);
			if (m != null) call(mb, m, null);
		}

		// ---- activation ----

		internal static void wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				callMessage(mb, "Awake");
			}
			if (mb._enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) enable(mb);
		}

		internal static void enable(MonoBehaviour mb)
		{
			if (mb.onEnableCalled) return;
			mb.onEnableCalled = true;
			callMessage(mb, "OnEnable");
		}

		internal static void disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			callMessage(mb, "OnDisable");
		}

		static IEnumerable<GameObject> tree(GameObject root)
		{
			yield return root;
			foreach (Transform c in root.transform) foreach (var g in tree(c.gameObject)) yield return g;
		}

		internal static void activateTree(GameObject root)
		{
			foreach (var go in tree(root).ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) wake(mb);
				}
			}
		}

		internal static void deactivateTree(GameObject root)
		{
			foreach (var go in tree(root).ToArray())
			{
				foreach (var c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						mb.StopAllCoroutines();
						disable(mb);
					}
				}
			}
		}

		// ---- destruction ----

		internal static void scheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new PendingDestroy { target = obj, due = Time.time + delay });
		}

		static void runDestroys()
		{
			foreach (var p in pendingDestroys.ToArray())
			{
				if (Time.time + 1e-5f < p.due) continue;
				pendingDestroys.Remove(p);
				if (p.target) destroyNow(p.target);
			}
		}

		internal static void destroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) destroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) destroyComponent(c);
				go.destroyed = true;
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { destroyNow(c.gameObject); return; }
				destroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void destroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.invokes.Clear();
				if (mb.gameObject.activeInHierarchy || mb.onEnableCalled) disable(mb);
				if (mb.awoken) callMessage(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- Instantiate: copies the tree, its components and their serialized fields ----

		internal static Object instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position)
		{
			GameObject srcGo = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = cloneTree(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			clone._activeSelf = srcGo._activeSelf;
			foreach (var pair in map.ToArray())
			{
				if (pair.Key is Component sc) copyFields(sc, (Component)pair.Value, map);
			}
			if (parent != null)
			{
				clone.transform._parent = parent;
				parent.children.Add(clone.transform);
				if (worldPositionStays) clone.transform.position = srcGo.transform.position;
			}
			if (position.HasValue) clone.transform.position = position.Value;
			if (clone.activeInHierarchy) activateTree(clone);
			return map[original];
		}

		static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go._activeSelf = src._activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			// Components are added while the object is held inactive, so no message runs before the copy is done.
			bool active = go._activeSelf;
			go._activeSelf = false;
			foreach (var c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform)
			{
				var cc = cloneTree(child.gameObject, map);
				cc.transform._parent = go.transform;
				go.transform.children.Add(cc.transform);
			}
			go._activeSelf = active;
			return go;
		}

		static bool engineType(Type t) { return t.Assembly == typeof(EngineHost).Assembly; }

		static void copyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!serialized(f, engineType(t))) continue;
					f.SetValue(dst, copyValue(f.GetValue(src), map));
				}
			}
		}

		static bool serialized(FieldInfo f, bool engine)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (engine) return true;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
			return serializableType(f.FieldType);
		}

		static bool serializableType(Type t)
		{
			if (t.IsArray) return serializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || engineType(t);
		}

		static object copyValue(object value, Dictionary<Object, Object> map)
		{
			// A null value stays null in this stub. On Instantiate, Unity's serializer gives a
			// null array, list or field of a [Serializable] class a new empty one instead.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (value is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(copyValue(a.GetValue(i), map), i);
				return na;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in list) nl.Add(copyValue(e, map));
				return nl;
			}
			if (value is Events.UnityEventBase ev) return ev.cloneFor(map);
			// A value whose type is not serializable is returned as is, so a nested field of that
			// type shares the original's object. Unity does not copy such fields at all.
			if (!serializableType(t)) return value;
			object copy;
			if (t.IsValueType) copy = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value);
			else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) copy = Activator.CreateInstance(t, true);
			else copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (var ft = t; ft != null && ft != typeof(object) && ft != typeof(ValueType); ft = ft.BaseType)
			{
				foreach (var f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field that is neither readonly nor [NonSerialized] is copied
					// here, private ones included. Unity copies only the public or
					// [SerializeField] fields of a nested class and leaves the rest as the new
					// object's constructor set them.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					f.SetValue(copy, copyValue(f.GetValue(value), map));
				}
			}
			return copy;
		}
	}
}
