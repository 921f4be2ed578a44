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

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, false); }
        }

        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set { localPosition = mParent is null ? value : Vector3.Divide(value - mParent.position, mParent.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return mParent is null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        // Keeps the local values, or with worldPositionStays the world position and scale.
        public void SetParent(Transform newParent, bool worldPositionStays = false)
        {
            if (ReferenceEquals(newParent, mParent))
                return;
            Vector3 pos = position, scale = lossyScale;
            if (mParent is null)
                Host.roots.Remove(gameObject);
            else
                mParent.mChildren.Remove(this);
            mParent = newParent;
            if (newParent is null)
                Host.roots.Add(gameObject);
            else
                newParent.mChildren.Add(this);
            if (worldPositionStays)
            {
                localScale = mParent is null ? scale : Vector3.Divide(scale, mParent.lossyScale);
                position = pos;
            }
            gameObject.Refresh();
        }

        // Finds a child by name, or by a path of names ("Board/Tower"); inactive children too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.mChildren.Find(c => c.gameObject.name == part);
                if (t is null)
                    return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }
}
