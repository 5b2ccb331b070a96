// Stand-in for the Unity player loop, not part of Unity's API: the host-facing members (load a
// scene built in code, step frames of 1/60 s, tap the screen, start again from nothing) and what
// the engine does behind the scripts: messages found by name, Awake/Start order, coroutines,
// Invoke, Instantiate that clones serialized fields, Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> _destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static bool _loading, _tapPending;
        static float _fixedTime;
        internal static bool mouseDown;

        /// <summary>Forgets every object and all engine and service records; PlayerPrefs stay on disk.</summary>
        public static void Reset()
        {
            foreach (var c in components) { c.destroyed = true; c.gameObject.destroyed = true; }
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            _destroyQueue.Clear();
            Physics.overlaps.Clear();
            DG.Tweening.DOTween.Clear();
            Analytics.Analytics.sentEvents.Clear();
            AudioSource.played.Clear();
            MoreMountains.NiceVibrations.MMVibrationManager.requested.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            _fixedTime = 0f;
            _tapPending = mouseDown = false;
        }

        /// <summary>Objects created by build get Awake in creation order once it returns.</summary>
        public static void LoadScene(Action build)
        {
            Reset();
            _loading = true;
            try { build(); }
            finally { _loading = false; }
            foreach (var c in components.ToArray()) TryAwake(c);
        }

        /// <summary>Prefabs are assets: no messages, not found by FindObjectOfType.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (var c in go.components) components.Remove(c);
            foreach (var child in go.transform.children) MakeAsset(child.gameObject);
            return go;
        }

        /// <summary>Input.GetMouseButtonDown(0) is true during the next frame.</summary>
        public static void Tap() => _tapPending = true;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        /// <summary>Steps frames until the condition holds; false if it never did within the time.</summary>
        public static bool WaitUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (int i = 0; i < maxSeconds / FrameTime; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        static void Frame()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            mouseDown = _tapPending;
            _tapPending = false;
            // Fixed steps come before Start here, so a behaviour created this frame gets its first
            // FixedUpdate a frame later; Unity calls Start before a behaviour's first FixedUpdate.
            while (_fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = Time.unscaledDeltaTime = FrameTime;
            foreach (var b in Live())
                if (!b.started) { b.started = true; Send(b, "Start"); }
            SendAll("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.lastFrame < Time.frameCount && Time.time >= c.resumeTime - 1e-5f) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.time > Time.time + 1e-5f) continue;
                invokes.Remove(inv);
                if (inv.owner != null) Send(inv.owner, inv.method);
            }
            foreach (var a in components.OfType<Animator>().ToArray()) a.Tick(FrameTime);
            GUI.labels.Clear();
            // OnGUI is sent once per frame here; Unity calls it once per GUI event, usually at
            // least twice a frame (Layout and Repaint).
            SendAll("OnGUI");
            foreach (var d in _destroyQueue.ToArray())
            {
                if (d.time > Time.time + 1e-5f) continue;
                _destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            mouseDown = false;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            components.OfType<MonoBehaviour>().Where(b => b.awakened && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy).ToArray();

        static void SendAll(string message)
        {
            foreach (var b in Live())
                if (b.started) Send(b, message);
        }

        /// <summary>Finds the method on the class or a base class, public or private.</summary>
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var key = (b.GetType(), name);
            if (!_methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                _methods[key] = m;
            }
            if (m != null) Call(m, b, new[] { arg });
        }

        /// <summary>Calls with as many of the arguments as the method takes; its own exception comes through.</summary>
        internal static void Call(MethodInfo method, object target, object[] args)
        {
            try { method.Invoke(target, args.Take(method.GetParameters().Length).ToArray()); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void TryAwake(Component c)
        {
            if (_loading || !(c is MonoBehaviour b) || b.awakened || b.destroyed || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            b.awakened = true;
            // No OnEnable follows Awake here, for a loaded scene or a clone; Unity sends OnEnable
            // right after Awake to each enabled behaviour on an active object.
            Send(b, "Awake");
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) TryAwake(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakeHierarchy(child.gameObject);
        }

        internal static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            // Any other yielded value, including null, a nested IEnumerator or a Coroutine,
            // resumes in the next frame here; Unity waits for a nested coroutine to finish and for
            // other yield instructions to be met.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is GameObject g) g.pendingDestroy = t <= 0;
            _destroyQueue.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Destroyed objects and components get no OnDisable or OnDestroy message here; Unity sends
        /// both before removing them.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            go.transform._parent?.children.Remove(go.transform);
            go.transform._parent = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) { c.destroyed = true; components.Remove(c); }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // --- Instantiate: clone the hierarchy, then copy serialized fields pointing inside it at the clones.

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation;
            }
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (root.activeInHierarchy) AwakeHierarchy(root);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = go.AddRaw(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneObject(child.gameObject, map, pairs);
                childCopy.transform._parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // An object whose class is not marked Serializable ends up shared by original and
            // clone here; Unity does not serialize such a field, so the clone's field holds only
            // what its own construction gives it.
            if (!type.IsSerializable) return value;
            var clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            (clone as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return clone;
        }

        /// <summary>A serialized List or array left null is made empty, as Unity's serializer does.</summary>
        internal static void FillEmptyCollections(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
