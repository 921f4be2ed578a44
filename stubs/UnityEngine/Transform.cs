// Stand-in for Unity's Transform (UnityEngine): the object tree, local and world position and scale (no rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform mParent;
        private readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Read-only here, unlike Unity, where assigning parent reparents the object; in this stub
        /// only SetParent changes the parent.
        /// </summary>
        public Transform parent
        {
            get { return mParent; }
        }

        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
        }

        public Vector3 lossyScale
        {
            get { return mParent is null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        // Keeps the local values; every caller passes worldPositionStays false.
        public void SetParent(Transform newParent, bool worldPositionStays = false)
        {
            if (ReferenceEquals(newParent, mParent))
                return;
            if (mParent is null)
                Host.roots.Remove(gameObject);
            else
                mParent.mChildren.Remove(this);
            mParent = newParent;
            if (newParent is null)
                Host.roots.Add(gameObject);
            else
                newParent.mChildren.Add(this);
            gameObject.Refresh();
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }
}
