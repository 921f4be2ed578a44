// Stand-in for Unity's GameObject (UnityEngine): components in order, active state and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool mActive = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Host.roots.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return mActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return mActive && !destroyed && (p is null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (mActive == value)
                return;
            mActive = value;
            Refresh();
        }

        // Brings every component below this object up to date with its active-and-enabled state,
        // parent before children, components in order.
        internal void Refresh()
        {
            foreach (Component c in components.ToArray())
                c.Sync();
            foreach (Transform child in transform)
                child.gameObject.Refresh();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            c.Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                    list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform)
                child.gameObject.Collect(list, includeInactive);
        }

        // Calls the named method on every component that has it, private ones too.
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no component has is skipped silently here, while Unity's
            // SendMessage by default logs an error when nothing receives the message.
            foreach (Component c in components.ToArray())
                Host.Call(c, methodName, value);
        }
    }
}
