// Stand-in for Unity's Input, Camera, Ray, colliders and Physics.RaycastAll (UnityEngine): screen x/y are world x/y.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Set by the example or a test to point at the screen.
        public static Vector3 mousePosition;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public class Camera : Behaviour
    {
        // A ray along +z from in front of everything at the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, -1000), new Vector3(0, 0, 1));
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // Every enabled box collider on an active object whose world box contains the ray's x/y.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject root in Host.roots)
            {
                foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>())
                {
                    if (!box.enabled)
                        continue;
                    Transform t = box.transform;
                    Vector3 scale = t.lossyScale;
                    Vector3 center = t.position + Vector3.Scale(scale, box.center);
                    Vector3 half = Vector3.Scale(scale, box.size) / 2;
                    if (Mathf.Abs(ray.origin.x - center.x) <= Mathf.Abs(half.x) && Mathf.Abs(ray.origin.y - center.y) <= Mathf.Abs(half.y))
                        hits.Add(new RaycastHit { collider = box, distance = center.z - Mathf.Abs(half.z) - ray.origin.z });
                }
            }
            return hits.ToArray();
        }
    }
}
