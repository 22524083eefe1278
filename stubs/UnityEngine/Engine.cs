// Stands in for the Unity player loop: messages in Unity's order, coroutines, destroy queue, cloning, activation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D, OnApplicationQuit }
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> s_destroy = new List<(Object, float)>();
        static readonly Dictionary<Type, MethodInfo[]> s_messages = new Dictionary<Type, MethodInfo[]>();
        internal static long s_shownCounter;
        static long s_phase, s_frameStart;
        static float s_fixedAcc;

        internal static void Write(string line) => EngineHost.Log(line);

        static MethodInfo[] Messages(Type type)
        {
            if (s_messages.TryGetValue(type, out var found)) return found;
            var names = Enum.GetNames(typeof(Msg));
            var list = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
                for (var t = type; t != null && list[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == names[i] && m.GetParameters().Length == (i >= (int)Msg.OnTriggerEnter2D && i <= (int)Msg.OnTriggerExit2D ? 1 : 0)) { list[i] = m; break; }
            return s_messages[type] = list;
        }

        internal static bool Has(MonoBehaviour mb, Msg msg) => Messages(mb.GetType())[(int)msg] != null;

        internal static object Call(MonoBehaviour mb, Msg msg, object arg = null)
        {
            var m = Messages(mb.GetType())[(int)msg];
            if (m == null) return null;
            try { return m.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        // ---- activation

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) s_behaviours.Add(mb);
            else if (c is Collider2D col) s_colliders.Add(col);
        }

        internal static void Added(Component c)
        {
            Register(c);
            if (c is MonoBehaviour mb) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_go.activeInHierarchy || mb.m_destroyed) return;
            if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, Msg.Awake); }
            if (mb.m_enabled && !mb.m_onEnabled && mb.m_go.activeInHierarchy && !mb.m_destroyed) { mb.m_onEnabled = true; Call(mb, Msg.OnEnable); }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_onEnabled) return;
            mb.m_onEnabled = false;
            Call(mb, Msg.OnDisable);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_go.activeInHierarchy) { if (b.m_enabled) Wake(mb); else Sleep(mb); }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_activeSelf = value;
            if (value) go.m_shown = ++s_shownCounter;
            if (was != go.activeInHierarchy) Propagate(go, !was);
        }

        static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (active) Wake(mb);
                    else { Sleep(mb); StopAllCoroutines(mb); }
                }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.m_go.m_activeSelf) Propagate(ch.m_go, active);
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent == t.m_parent) return;
            Vector3 wp = t.position, ws = t.lossyScale;
            Quaternion wr = t.rotation;
            bool was = t.m_go.activeInHierarchy;
            t.m_parent?.m_children.Remove(t);
            t.m_parent = parent;
            parent?.m_children.Add(t);
            if (worldPositionStays)
            {
                t.position = wp;
                t.rotation = wr;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                t.m_scale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (was != t.m_go.activeInHierarchy) Propagate(t.m_go, !was);
        }

        internal static Transform NewChild(Transform parent, string name)
        {
            var go = new GameObject(name) { m_placeholder = true, m_asset = parent.m_go.m_asset };
            if (go.m_asset) s_objects.Remove(go);
            go.transform.m_parent = parent;
            parent.m_children.Add(go.transform);
            return go.transform;
        }

        internal static string PathOf(GameObject go)
        {
            string p = "";
            for (var t = go.transform; t != null; t = t.m_parent) p = "/" + t.m_go.name + p;
            return p;
        }

        // ---- Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original is Component comp)
            {
                var g = (GameObject)Clone(comp.m_go, parent, worldPositionStays, at);
                return g.m_components[comp.m_go.m_components.IndexOf(comp)];
            }
            // Unity's Instantiate copies other objects such as a ScriptableObject, but this stub
            // hands back the original itself.
            if (!(original is GameObject src)) return original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, kv.Value, map, 0);
            var t = copy.transform;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            if (at != null) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
            else if (worldPositionStays && parent != null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) Register((Component)kv.Value);
            if (copy.activeInHierarchy) Propagate(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { m_activeSelf = src.m_activeSelf, m_placeholder = src.m_placeholder };
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            for (int i = 1; i < src.m_components.Count; i++)
            {
                var c = go.AddRaw(src.m_components[i].GetType());
                map[src.m_components[i]] = c;
            }
            foreach (var ch in src.transform.m_children)
            {
                var cc = CopyTree(ch.m_go, map).transform;
                cc.m_parent = go.transform;
                go.transform.m_children.Add(cc);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (MapValue(f.GetValue(src), f.FieldType, map, depth, engine, out var v)) f.SetValue(dst, v);
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
        }

        static bool MapValue(object v, Type type, Dictionary<Object, Object> map, int depth, bool engine, out object result)
        {
            result = v;
            if (v == null || type.IsPrimitive || type.IsEnum || v is string) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var r)) result = r; return true; }
            if (v is Delegate) return false;
            // A cloned UnityEvent starts with no listeners here, whereas Unity's Instantiate
            // copies its persistent listeners.
            if (v is Events.UnityEventBase) { result = Activator.CreateInstance(v.GetType()); return true; }
            if (type.IsValueType) return true;
            if (depth > 10) return false;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (MapValue(arr.GetValue(i), type.GetElementType(), map, depth + 1, engine, out var e)) na.SetValue(e, i);
                result = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var el = type.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) nl.Add(MapValue(x, el, map, depth + 1, engine, out var e) ? e : null);
                result = nl;
                return true;
            }
            var vt = v.GetType();
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System") && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(vt);
                CopyFields(v, n, map, depth + 1);
                result = n;
                return true;
            }
            return engine;
        }

        // ---- Destroy

        internal static void Destroy(Object obj, float t)
        {
            if (Object.Alive(obj)) s_destroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.m_parent?.m_children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c) { DestroyComponent(c); c.m_go.m_components.Remove(c); }
            else obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.m_awoken) Call(mb, Msg.OnDestroy);
                StopAllCoroutines(mb);
                s_behaviours.Remove(mb);
            }
            else if (c is Collider2D col) s_colliders.Remove(col);
            c.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray()) DestroyComponent(c);
            foreach (var ch in go.transform.m_children.ToArray()) DestroyTree(ch.m_go);
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = mb, m_routine = routine };
            s_coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.m_done) return;
            if (!more)
            {
                co.m_done = true;
                s_coroutines.Remove(co);
                var w = co.m_waiter;
                if (w != null && !w.m_done) Resume(w);
                return;
            }
            object wait = co.m_routine.Current;
            if (wait is WaitForSeconds s) co.m_until = Time.time + s.m_seconds;
            else if (wait is IEnumerator e) wait = StartCoroutine(co.m_owner, e);
            if (wait is Coroutine c)
            {
                if (c.m_done) wait = null;
                else c.m_waiter = co;
            }
            co.m_wait = wait;
            co.m_phaseYielded = s_phase;
        }

        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (var co in s_coroutines.ToArray())
                if (co.m_owner == (object)mb)
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_wait is Coroutine) continue;
                bool ready = co.m_wait is WaitForEndOfFrame ? endOfFrame && co.m_phaseYielded < s_phase
                    : !endOfFrame && co.m_phaseYielded < s_frameStart && (!(co.m_wait is WaitForSeconds) || Time.time >= co.m_until);
                if (ready) Resume(co);
            }
        }

        // ---- the frame

        static void RunStarts()
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                var mb = s_behaviours[i];
                if (mb.m_started || !mb.m_onEnabled || mb.m_destroyed) continue;
                mb.m_started = true;
                if (Call(mb, Msg.Start) is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        static void Pass(Msg msg)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && mb.m_onEnabled && !mb.m_destroyed && Has(mb, msg)) Call(mb, msg);
        }

        internal static void Step(float dt)
        {
            s_frameStart = ++s_phase;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            float d = Math.Min(dt, 1f / 3) * Time.timeScale;
            Time.deltaTime = d;
            Time.time += d;
            Time.timeSinceLevelLoad += d;
            Input.BeginFrame();
            RunStarts();
            s_fixedAcc += d;
            // At most ten fixed steps run per frame, and a backlog still above one step is then
            // dropped. Unity bounds catch-up only through the deltaTime clamp. With fixedDeltaTime
            // 0.02 and a clamped 1/3 s frame, Unity runs 16 steps while this runs 10 and discards
            // the rest.
            for (int n = 0; s_fixedAcc >= Time.fixedDeltaTime && n < 10; n++)
            {
                s_fixedAcc -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Pass(Msg.FixedUpdate);
                Physics2D.Step();
                Time.deltaTime = d;
                RunStarts();
            }
            if (s_fixedAcc > Time.fixedDeltaTime) s_fixedAcc = 0;
            Pass(Msg.Update);
            s_phase++;
            RunCoroutines(false);
            Pass(Msg.LateUpdate);
            s_phase++;
            RunCoroutines(true);
            var due = s_destroy.FindAll(d => d.at <= Time.time);
            s_destroy.RemoveAll(d => d.at <= Time.time);
            foreach (var (obj, _) in due) DestroyNow(obj);
        }

        internal static void Quit()
        {
            foreach (var mb in s_behaviours.ToArray()) Call(mb, Msg.OnApplicationQuit);
        }
    }
}
