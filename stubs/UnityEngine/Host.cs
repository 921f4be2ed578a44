// Stand-in for Unity's player loop and Time (UnityEngine): Host.RunFrame runs one frame of every script.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Host
    {
        internal class PendingInvoke
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> sDestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

        // The root objects in creation order.
        public static IList<GameObject> Roots
        {
            get { return roots.AsReadOnly(); }
        }

        // One frame: pending Starts, due Invokes, Update, LateUpdate, then the queued Destroys.
        public static void RunFrame(float deltaTime)
        {
            // No FixedUpdate is called in this frame, while Unity also runs FixedUpdate on its
            // fixed timestep.
            Time.deltaTime = deltaTime;
            // The clock moves only by the step the caller passes, unlike Unity, where deltaTime
            // comes from the measured frame time.
            Time.time += deltaTime;
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray())
                CollectLive(root, scripts);
            foreach (MonoBehaviour s in scripts)
            {
                if (s.live && !s.started)
                {
                    s.started = true;
                    Call(s, "Start");
                }
            }
            PendingInvoke[] due = invokes.FindAll(i => i.Time <= Time.time).ToArray();
            Array.Sort(due, (a, b) => a.Time.CompareTo(b.Time));
            foreach (PendingInvoke i in due)
            {
                if (invokes.Remove(i) && !i.Target.destroyed)
                    Call(i.Target, i.Method);
            }
            foreach (MonoBehaviour s in scripts)
            {
                if (s.live && s.started)
                    Call(s, "Update");
            }
            foreach (MonoBehaviour s in scripts)
            {
                if (s.live && s.started)
                    Call(s, "LateUpdate");
            }
            FlushDestroys();
        }

        // Destroys every object and clears the Invokes and the clock.
        public static void Reset()
        {
            sDestroyQueue.AddRange(roots);
            FlushDestroys();
            roots.Clear();
            invokes.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
        }

        private static void CollectLive(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour s && s.live)
                    list.Add(s);
            }
            foreach (Transform child in go.transform)
                CollectLive(child.gameObject, list);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!(obj is null) && !sDestroyQueue.Contains(obj))
                sDestroyQueue.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (sDestroyQueue.Count > 0)
            {
                Object obj = sDestroyQueue[0];
                sDestroyQueue.RemoveAt(0);
                if (obj.destroyed)
                    continue;
                if (obj is GameObject go)
                {
                    DestroyTree(go);
                    go.transform.SetParent(null);
                    roots.Remove(go);
                }
                else if (obj is Component && !(obj is Transform))
                {
                    DestroyComponent((Component)obj);
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            foreach (Transform child in go.transform)
                DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            c.Sync();
            if (c is MonoBehaviour s && s.awoken)
                Call(s, "OnDestroy");
        }

        // Calls a method by name on a component, private ones too, with value if it takes one.
        // Like Unity, an exception is logged and the frame goes on.
        internal static void Call(Component target, string name, object value = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (sMethods.TryGetValue((type, name), out m))
                return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.ContainsGenericParameters)
                    {
                        m = candidate;
                        break;
                    }
                }
            }
            sMethods[(type, name)] = m;
            return m;
        }
    }
}
