// The stand-in's own engine core (not Unity API): object registry, messages, frame loop, coroutines, Invoke, Destroy, cloning, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int WaitFrame = 0, WaitSeconds = 1, WaitFixed = 2, WaitEnd = 3, WaitCo = 4, WaitCustom = 5, WaitAsync = 6;
        internal static readonly List<Transform> roots = new List<Transform>(), prefabs = new List<Transform>();
        internal static readonly Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
        internal static Scene activeScene;
        internal static bool hasQuit;
        static readonly List<Behaviour> scripts = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static int pendingCount;
        static bool building, inFrame, inEndOfFrame, quitAtEnd;
        static string loadRequest;

        sealed class InvokeEntry { public MonoBehaviour b; public string name; public double time; public float rate; }
        sealed class Msg { public MethodInfo m; public int args; }

        // ---- registry ----
        internal static void AddRoot(GameObject go) { (go.prefab ? prefabs : roots).Add(go.transform); }
        internal static void RemoveRoot(GameObject go) { if (!roots.Remove(go.transform)) prefabs.Remove(go.transform); }
        internal static List<Transform> RootTransforms(GameObject go) { return go.prefab ? prefabs : roots; }

        internal static List<GameObject> Objects(bool includeInactive)
        {
            var l = new List<GameObject>();
            foreach (bool ddol in new[] { false, true })
                foreach (var r in roots.ToArray()) if (r.gameObject.ddol == ddol) Walk(r, includeInactive, l);
            return l;
        }
        static void Walk(Transform t, bool includeInactive, List<GameObject> l)
        {
            if (t.gameObject.destroyed || (!includeInactive && !t.gameObject.activeFlag)) return;
            l.Add(t.gameObject);
            foreach (var c in t.children.ToArray()) Walk(c, includeInactive, l);
        }
        static List<GameObject> Subtree(GameObject go) { var l = new List<GameObject>(); Walk(go.transform, true, l); return l; }

        internal static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Objects(false))
            {
                var t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.gameObject.objName == parts[i]; i--) t = t.parentT;
                if (i < 0 && (!rooted || t == null)) return go;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            var l = new List<Object>();
            foreach (var go in Objects(false))
            {
                if (type.IsInstanceOfType(go)) l.Add(go);
                else foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) l.Add(c);
            }
            return l;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), Msg> methods = new Dictionary<(Type, string), Msg>();
        internal static MethodInfo Method(Type type, string name) { return Lookup(type, name)?.m; }
        static Msg Lookup(Type type, string name)
        {
            var key = (type, name);
            Msg msg;
            if (methods.TryGetValue(key, out msg)) return msg;
            for (var t = type; msg == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { msg = new Msg { m = m, args = m.GetParameters().Length }; break; }
            methods[key] = msg;
            return msg;
        }
        static object Call(Behaviour b, Msg msg, object arg)
        {
            try { return msg.m.Invoke(b, msg.args == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static bool Send(Behaviour b, string name, object arg = null, bool any = false)
        {
            var msg = Lookup(b.GetType(), name);
            if (msg == null) return false;
            var r = Call(b, msg, arg);
            if (r is IEnumerator e && b is MonoBehaviour mb && (name == "Start" || any)) StartCoroutine(mb, e, null);
            return true;
        }
        static void SendAll(string name)
        {
            foreach (var b in scripts.ToArray()) if (b.started && b.live && !b.destroyed) Send(b, name);
        }
        static void RunStarts()
        {
            foreach (var b in scripts.ToArray())
                if (!b.started && b.live && !b.destroyed) { b.started = true; Send(b, "Start"); }
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            // A behaviour added while a scene is being built, or outside Frame, is only marked
            // pending. It gets Awake and OnEnable at the next Flush, which runs at the start of
            // Frame or at the end of LoadNow. Unity calls both inside AddComponent when the object
            // is active.
            if (building || !inFrame) { b.pending = true; pendingCount++; }
            else if (c.gameObject.activeInHierarchy) Activate(b);
        }
        static void Activate(Behaviour b)
        {
            if (b.destroyed || b.pending || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; scripts.Add(b); Send(b, "Awake"); }
            if (b.enabledFlag && !b.live && !b.destroyed && b.gameObject.activeInHierarchy) { b.live = true; Send(b, "OnEnable"); }
        }
        static void Deactivate(Behaviour b)
        {
            if (b.live) { b.live = false; Send(b, "OnDisable"); }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.pending || !b.awoken || b.destroyed) return;
            if (b.enabledFlag) Activate(b); else Deactivate(b);
        }
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was != now) Propagate(go.transform, now, true);
        }
        static void Propagate(Transform t, bool now, bool first)
        {
            var go = t.gameObject;
            if ((!first && !go.activeFlag) || go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b)
                {
                    if (now) Activate(b);
                    else { Deactivate(b); StopCoroutines(b as MonoBehaviour, x => true); }
                }
            foreach (var ch in t.children.ToArray()) if (go.activeInHierarchy == now) Propagate(ch, now, false);
        }
        internal static void ChildrenChanged(Transform p)
        {
            if (p.gameObject.destroyed || !p.gameObject.activeInHierarchy) return;
            foreach (var c in p.gameObject.components.ToArray()) if (c is Behaviour b && b.live) Send(b, "OnTransformChildrenChanged");
        }
        static void Flush()
        {
            if (pendingCount == 0) return;
            pendingCount = 0;
            var woken = new List<Behaviour>();
            foreach (var go in Objects(true))
                foreach (var c in go.components) if (c is Behaviour b && b.pending) { b.pending = false; woken.Add(b); }
            foreach (var b in woken) Activate(b);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float t) { destroys.Add(new KeyValuePair<Object, double>(o, Time.now + Math.Max(0f, t))); }
        static void ProcessDestroys()
        {
            while (true)
            {
                var due = destroys.FindAll(d => d.Value <= Time.now + 1e-9);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.Value <= Time.now + 1e-9);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) { DestroyObject(go); return; }
            if (o is Transform) { Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead."); return; }
            if (o is Component c)
            {
                if (c is Behaviour b) { Deactivate(b); if (b.awoken) Send(b, "OnDestroy"); }
                Forget(c);
                c.gameObject.components.Remove(c);
                return;
            }
            o.destroyed = true;
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) scripts.Remove(b);
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
        }
        static void DestroyObject(GameObject go)
        {
            var all = Subtree(go);
            foreach (var g in all) if (g.activeInHierarchy) foreach (var c in g.components.ToArray()) if (c is Behaviour b) Deactivate(b);
            foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (var g in all) { foreach (var c in g.components) Forget(c); g.destroyed = true; }
            var p = go.transform.parentT;
            if (p != null) { p.children.Remove(go.transform); ChildrenChanged(p); }
            else RemoveRoot(go);
        }
        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go == null) return;
            if (go.transform.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.ddol = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (b.destroyed || !b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static Coroutine StartCoroutine(MonoBehaviour b, string methodName, object value)
        {
            var msg = Lookup(b.GetType(), methodName);
            var e = msg == null ? null : Call(b, msg, value) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine(b, e, methodName);
        }
        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            if ((object)b == null) return;
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)b && which(c)) { c.done = true; coroutines.Remove(c); }
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c, false); return; }
                if (c.done) return;
                if (!more) { Finish(c, true); return; }
                var y = c.routine.Current;
                c.waitObj = y;
                c.readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds ws) { c.wait = WaitSeconds; c.until = Time.now + ws.seconds; }
                else if (y is WaitForFixedUpdate) c.wait = WaitFixed;
                else if (y is WaitForEndOfFrame) { c.wait = WaitEnd; if (inFrame && !inEndOfFrame) c.readyFrame = Time.frameCount; }
                else if (y is Coroutine) c.wait = WaitCo;
                else if (y is CustomYieldInstruction) c.wait = WaitCustom;
                else if (y is IEnumerator e) { c.wait = WaitCo; c.waitObj = StartCoroutine(c.owner, e, null); if (c.waitObj == null) c.wait = WaitFrame; }
                else if (y is AsyncOperation) c.wait = WaitAsync;
                else c.wait = WaitFrame;
                if (c.wait != WaitCo) return;
                var awaited = (Coroutine)c.waitObj;
                if (!awaited.finished) { if (awaited.done) Finish(c, false); return; }
            }
        }
        // A coroutine that ends normally resumes its waiters; one that throws ends them too, as in Unity.
        static void Finish(Coroutine c, bool normally)
        {
            c.done = true;
            c.finished = normally;
            coroutines.Remove(c);
            foreach (var w in coroutines.ToArray())
                if (w.wait == WaitCo && w.waitObj == c && !w.done) { if (normally) Step(w); else Finish(w, false); }
        }
        static bool Ready(Coroutine c)
        {
            if (c.readyFrame > Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitFrame: return true;
                case WaitSeconds: return Time.now + 1e-9 >= c.until;
                case WaitCustom:
                    try { return !((CustomYieldInstruction)c.waitObj).keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); return true; }
                case WaitAsync: return ((AsyncOperation)c.waitObj).isDone;
                default: return false;
            }
        }
        static void RunCoroutines(Predicate<Coroutine> ready)
        {
            foreach (var c in coroutines.ToArray()) if (!c.done && ready(c)) Step(c);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
        {
            invokes.Add(new InvokeEntry { b = b, name = name, time = Time.now + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour b, string name) { invokes.RemoveAll(e => e.b == (object)b && (name == null || e.name == name)); }
        internal static bool IsInvoking(MonoBehaviour b, string name) { return invokes.Exists(e => e.b == (object)b && (name == null || e.name == name)); }
        static void RunInvokes()
        {
            var due = invokes.FindAll(e => e.time <= Time.now + 1e-9);
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (var e in due)
            {
                if (!invokes.Contains(e)) continue;
                if (e.b.destroyed) { invokes.Remove(e); continue; }
                if (e.rate > 0f) e.time += e.rate; else invokes.Remove(e);
                var msg = Lookup(e.b.GetType(), e.name);
                if (msg == null) Debug.LogError("Trying to Invoke method: " + e.b.GetType().Name + "." + e.name + " couldn't be called.");
                else Call(e.b, msg, null);
            }
        }

        // ---- frame loop ----
        internal static void Frame()
        {
            if (hasQuit) return;
            inFrame = true;
            try
            {
                Flush();
                Time.frameCount++;
                // Every Frame moves game time on by exactly 1/60 s, whatever real time has passed,
                // so Time.deltaTime is always 1/60. In Unity it follows the measured frame time.
                // For example, a WaitForSeconds(0.5) yielded during Update at time t resumes in
                // the first frame whose time reaches t + 0.5, which is thirty frames later; the
                // 1e-9 tolerance absorbs rounding.
                double target = Time.now + 1.0 / 60.0;
                while (Time.fixedNow + Time.fixedDeltaTime <= target + 1e-9)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.now = Time.fixedNow;
                    Time.deltaTime = Time.fixedDeltaTime;
                    RunStarts();
                    SendAll("FixedUpdate");
                    try { Physics.Simulate(Time.fixedDeltaTime); }
                    catch (Exception e) { Debug.LogException(e); }
                    RunCoroutines(c => c.wait == WaitFixed);
                }
                Time.now = target;
                Time.deltaTime = 1f / 60f;
                RunStarts();
                SendAll("Update");
                RunCoroutines(Ready);
                RunInvokes();
                SendAll("LateUpdate");
                ProcessDestroys();   // as in Unity, before the frame is drawn and end-of-frame coroutines run
                inEndOfFrame = true;
                RunCoroutines(c => c.wait == WaitEnd && c.readyFrame <= Time.frameCount);
                inEndOfFrame = false;
                ProcessDestroys();
                Input.EndFrame();
                if (loadRequest != null) { var n = loadRequest; loadRequest = null; LoadNow(n); }
            }
            finally { inFrame = inEndOfFrame = false; }
            if (quitAtEnd) Teardown();
        }

        // ---- scenes and quitting ----
        internal static void RequestLoad(string name, int index)
        {
            if (name == null) foreach (var s in scenes) if (s.Value.Key == index) name = s.Key;
            if (name == null || !scenes.ContainsKey(name))
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
            else loadRequest = name;
        }
        internal static void LoadNow(string name)
        {
            KeyValuePair<int, Action> scene;
            if (!scenes.TryGetValue(name, out scene)) throw new ArgumentException("No scene registered as " + name);
            var old = activeScene;
            foreach (var r in roots.ToArray()) if (!r.gameObject.ddol && !r.gameObject.destroyed) DestroyObject(r.gameObject);
            activeScene = new Scene(name, scene.Key);
            building = true;
            try { scene.Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            Flush();
            try { SceneManager.RaiseChanged(old, activeScene); }
            catch (Exception e) { Debug.LogException(e); }
        }
        internal static void Quit()
        {
            if (hasQuit) return;
            hasQuit = true;
            foreach (var b in scripts.ToArray()) if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
            if (inFrame) quitAtEnd = true; else Teardown();
        }
        static void Teardown()
        {
            quitAtEnd = false;
            foreach (var r in roots.ToArray()) if (!r.gameObject.destroyed) DestroyObject(r.gameObject);
            Host.RaiseQuit();
        }

        // ---- prefabs and cloning ----
        internal static void MakePrefab(GameObject go)
        {
            if (go.transform.parentT != null) go.transform.SetParent(null, false);
            RemoveRoot(go);
            go.prefab = true;
            go.ddol = false;
            prefabs.Add(go.transform);
            foreach (var g in Subtree(go))
                foreach (var c in g.components) if (c is Behaviour b) { b.live = false; StopCoroutines(b as MonoBehaviour, x => true); }
        }

        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)src == null) return original.CloneMemberwise();
            var map = new Dictionary<object, object>(new RefEq());
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CloneTree(src, null, map, pairs);
            clone.objName = src.objName + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            var t = clone.transform;
            if (parent != null)
            {
                if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
                t.SetParent(parent, worldStays);
            }
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            foreach (var g in Subtree(clone))
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b)
                    {
                        if (building) { b.pending = true; pendingCount++; }
                        else Activate(b);
                    }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var st = src.transform;
            var go = st is RectTransform ? new GameObject(src.objName, typeof(RectTransform)) : new GameObject(src.objName);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeFlag = src.activeFlag;
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) { RemoveRoot(go); t.parentT = parent; parent.children.Add(t); }
            map[src] = go;
            map[st] = t;
            pairs.Add(new KeyValuePair<Component, Component>(st, t));
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var type = c.GetType();
                var n = (Component)(IsStandIn(type) ? FormatterServices.GetUninitializedObject(type) : Activator.CreateInstance(type, true));
                n.NewId();
                n.gameObject = go;
                if (c is Behaviour cb) ((Behaviour)n).enabledFlag = cb.enabledFlag;
                go.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in st.children) CloneTree(ch.gameObject, t, map, pairs);
            return go;
        }

        static readonly Dictionary<Assembly, bool> standIn = new Dictionary<Assembly, bool>();
        static bool IsStandIn(Type t)
        {
            bool r;
            if (!standIn.TryGetValue(t.Assembly, out r))
                standIn[t.Assembly] = r = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Photon";
            return r;
        }
        // A class that can be copied field by field: no framework type among its bases.
        static bool Plain(Type t)
        {
            for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                if ((b.Namespace ?? "").StartsWith("System")) return false;
            return true;
        }
        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }
        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (IsStandIn(t)) return (t.IsValueType || Plain(t)) && !typeof(Delegate).IsAssignableFrom(t);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && Plain(t);
        }

        // Copies the fields of src into dst: every field declared by a stand-in type, the serialized ones of script types.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType) && !IsCore(t); t = t.BaseType)
            {
                bool all = IsStandIn(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, all));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool all)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
            object done;
            if (!t.IsValueType && map.TryGetValue(v, out done)) return done;
            if (v is Object) return v;
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (var part in d.GetInvocationList())
                    r = Delegate.Combine(r, part.Target != null && map.TryGetValue(part.Target, out done)
                        ? Delegate.CreateDelegate(d.GetType(), done, part.Method) : part);
                return r;
            }
            if (v is Array a)
            {
                if (a.Rank != 1) return all ? a.Clone() : null;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, all), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map, all));
                return nl;
            }
            // Unity's own value types and data classes, and the scripts' [Serializable] ones, are copied by value.
            if (t.IsValueType ? IsStandIn(t) || t.IsSerializable : Plain(t) && (t.Assembly == typeof(Object).Assembly || (!IsStandIn(t) && t.IsSerializable)))
            {
                var n = t.IsValueType ? RuntimeHelpers.GetObjectValue(v)
                    : !IsStandIn(t) && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : FormatterServices.GetUninitializedObject(t);
                if (!t.IsValueType) map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            if (all && t.IsGenericType && (t.Namespace ?? "") == "System.Collections.Generic")
            {
                try { var n = Activator.CreateInstance(t, v); map[v] = n; return n; }
                catch (MissingMethodException) { }
            }
            return v;
        }
    }
}
