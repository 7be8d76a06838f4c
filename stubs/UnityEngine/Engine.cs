// Stand-in for the Unity player loop: the host (the player or a test) calls RunFrame once a frame.
// It sends Awake/Start/Update/OnGUI/OnDestroy, steps coroutines, destroys objects at the end of
// the frame, and holds the blank prefabs that Resources.Load gives for the game's components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Action> s_Later = new List<Action>();
        internal static bool s_CreatingAsset;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Exceptions thrown by the game's messages; logged as Unity does, and kept here.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>True once Application.Quit has been called.</summary>
        public static bool Ended { get; internal set; }

        /// <summary>Runs an action at the start of the next frame (callbacks of outside services).</summary>
        public static void Later(Action action) { s_Later.Add(action); }

        /// <summary>Every live scene object, for the host to look through.</summary>
        public static IEnumerable<GameObject> Objects { get { return s_Objects.Where(o => !o.m_Destroyed).ToList(); } }

        /// <summary>Destroys the whole scene at once and clears the loop, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToList()) DestroyNow(go);
            s_Objects.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_Later.Clear();
            Errors.Clear();
            Ended = false;
            Input.Clear();
            OTSprite.s_NextPlace = 0;
            Resources.s_Cache.Clear();
        }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<Action> later = s_Later;
            s_Later = new List<Action>();
            foreach (Action a in later) Guard(a);

            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (!IsRunning(mb) || mb.m_Started) continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in live) if (IsRunning(mb)) Send(mb, "Update");
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { s_Coroutines.Remove(co); continue; }
                // Each coroutine moves one step every frame whatever it yielded, unlike Unity,
                // which waits on a yielded instruction such as WaitForSeconds or a nested
                // coroutine before resuming it.
                if (!Step(co)) s_Coroutines.Remove(co);
            }
            // OnGUI is sent once a frame here, while Unity sends it several times a frame, once
            // for each GUI event such as layout, repaint and input.
            foreach (MonoBehaviour mb in live) if (IsRunning(mb)) Send(mb, "OnGUI");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Sends a message to every live behaviour (OnApplicationQuit, OnApplicationPause).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, message, args);
        }

        static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToList())
                foreach (Component c in go.m_Components.ToList())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        internal static bool Step(Coroutine co)
        {
            try { return co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        static void EndOfFrame()
        {
            while (s_PendingDestroy.Count > 0)
            {
                List<Object> pending = s_PendingDestroy.ToList();
                s_PendingDestroy.Clear();
                foreach (Object o in pending) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToList()) DestroyNow(c);
                go.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Objects.Remove(go);
            }
            else if (o is Transform t)
            {
                t.m_Destroyed = true;
            }
            else if (o is Component c)
            {
                // Only OnDestroy is sent here; Unity sends OnDisable first to a behaviour that was
                // enabled and active.
                if (c.m_Awoken && c is MonoBehaviour mb) Send(mb, "OnDestroy");
                c.m_Destroyed = true;
                s_Coroutines.RemoveAll(co => co.m_Owner == c);
            }
        }

        internal static Component NewComponent(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            return c;
        }

        internal static void SendAwake(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            if (c is MonoBehaviour mb)
            {
                Send(mb, "Awake");
                if (mb.enabled) Send(mb, "OnEnable");
            }
        }

        /// <summary>Awakes every component of an active hierarchy that has not had Awake yet.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (go.m_IsAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToList()) if (!c.m_Destroyed) SendAwake(c);
            foreach (Transform child in go.transform.m_Children.ToList()) AwakeTree(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            Guard(() => m.Invoke(mb, args.Length == 0 ? null : args));
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            AwakeTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(parent == null ? src.name + "(Clone)" : src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = parent == null ? src.transform.position : src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = NewComponent(c.GetType(), go);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
                if (!child.gameObject.m_Destroyed) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            // Values that are not Unity Objects, arrays or generic lists pass through MapValue
            // unchanged, so a plain class instance ends up shared by the original and the clone.
            // Unity's Instantiate gives a serializable plain class a new copy and does not copy
            // fields it cannot serialize, such as a Dictionary.
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }

        // ---------------------------------------------------------------- blank prefabs

        /// <summary>
        /// A blank prefab for a component type: a GameObject carrying that component, whose null
        /// serialized Component fields (and null elements of serialized arrays) hold new children
        /// named after the field, filled the same way. Engine scenes are not rebuilt.
        /// </summary>
        internal static GameObject BlankPrefab(Type type)
        {
            s_CreatingAsset = true;
            try
            {
                GameObject go = new GameObject(type.Name, true);
                Component c = NewComponent(type, go);
                FillBlank(c, new List<Type> { type });
                return go;
            }
            finally { s_CreatingAsset = false; }
        }

        static void FillBlank(Component owner, List<Type> chain)
        {
            if (owner is OTSprite sprite) sprite.TakePlace();
            foreach (FieldInfo f in SerializedFields(owner.GetType()))
            {
                Type ft = f.FieldType;
                if (IsFillable(ft, chain))
                {
                    if (f.GetValue(owner) == null) f.SetValue(owner, BlankChild(owner, f.Name, ft, chain));
                }
                else if (ft.IsArray && IsFillable(ft.GetElementType(), chain) && f.GetValue(owner) is Array array)
                {
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) == null) array.SetValue(BlankChild(owner, f.Name + "[" + i + "]", ft.GetElementType(), chain), i);
                }
            }
        }

        static bool IsFillable(Type t, List<Type> chain)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !chain.Contains(t)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        static Component BlankChild(Component owner, string name, Type type, List<Type> chain)
        {
            GameObject child = new GameObject(name, true);
            child.transform.SetParent(owner.transform, false);
            Component c = type == typeof(Transform) ? child.transform : NewComponent(type, child);
            FillBlank(c, new List<Type>(chain) { type });
            return c;
        }
    }
}
