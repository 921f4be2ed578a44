// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): lifecycle messages and Invoke.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        // Runs the lifecycle step due after an activation change; only scripts have one.
        internal virtual void Sync()
        {
        }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                    return;
                mEnabled = value;
                if (!(gameObject is null))
                    Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        internal override void Sync()
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                if (live)
                {
                    live = false;
                    Host.Call(this, "OnDisable");
                }
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Host.Call(this, "Awake");
            }
            // Awake may have changed the state.
            bool shouldLive = enabled && gameObject.activeInHierarchy && !destroyed;
            if (shouldLive != live)
            {
                live = shouldLive;
                Host.Call(this, live ? "OnEnable" : "OnDisable");
            }
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.PendingInvoke { Target = this, Method = methodName, Time = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Host.invokes.RemoveAll(i => i.Target == this && i.Method == methodName);
        }
    }
}
