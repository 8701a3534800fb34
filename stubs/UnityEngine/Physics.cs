// Stand-in for Unity's physics queries: Box/Sphere colliders and Physics.Raycast/RaycastAll as plain geometry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] internal bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        internal abstract bool Intersect(Ray ray, out RaycastHit hit);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 _center;
        [SerializeField] internal Vector3 _size = Vector3.one;

        public Vector3 center { get { return _center; } set { _center = value; } }

        public Vector3 size { get { return _size; } set { _size = value; } }

        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            var t = transform;
            var o = t.InverseTransformPoint(ray.origin);
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z };
            float[] lo = { _center.x - _size.x / 2, _center.y - _size.y / 2, _center.z - _size.z / 2 };
            float[] hi = { _center.x + _size.x / 2, _center.y + _size.y / 2, _center.z + _size.z / 2 };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (axis < 0 || tNear < 0) return false;
            var n = Vector3.zero;
            if (axis == 0) n.x = -Math.Sign(dd[0]); else if (axis == 1) n.y = -Math.Sign(dd[1]); else n.z = -Math.Sign(dd[2]);
            hit = new RaycastHit { point = ray.GetPoint(tNear), distance = tNear, normal = (t.rotation * n).normalized, collider = this };
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal Vector3 _center;
        [SerializeField] internal float _radius = 0.5f;

        internal override bool Intersect(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            var c = transform.TransformPoint(_center);
            var s = transform.lossyScale;
            float r = _radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            var oc = ray.origin - c;
            if (oc.sqrMagnitude <= r * r) return false;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0) return false;
            float dist = -b - (float)Math.Sqrt(disc);
            if (dist < 0) return false;
            var p = ray.GetPoint(dist);
            hit = new RaycastHit { point = p, distance = dist, normal = (p - c).normalized, collider = this };
            return true;
        }
    }

    public static class Physics
    {
        private static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var o in Engine.FindObjects(typeof(Collider)))
            {
                var c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Intersect(ray, out var hit) && hit.distance <= maxDistance) hits.Add(hit);
            }
            // Hits are sorted nearest first, so RaycastAll returns them in distance order. Unity
            // leaves the order of RaycastAll results undefined, so code that passes here may rely
            // on an order Unity does not give.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Hits(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Hits(ray, maxDistance, layerMask).ToArray(); }
    }
}
