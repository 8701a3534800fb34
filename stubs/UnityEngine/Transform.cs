// Stand-in for Unity's Transform, RectTransform and RectTransformUtility (hierarchy, sibling order, local/world space).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 _localPosition;
        [SerializeField] internal Quaternion _localRotation = Quaternion.identity;
        [SerializeField] internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent == null ? v : _parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = _parent == null ? p : _parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(_localRotation) * (v - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void LookAt(Vector3 worldPosition) { var d = worldPosition - position; if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d); }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays) { Engine.SetParent(this, parent, worldPositionStays); }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t._children) if (c._gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t._parent) if (t == parent) return true; return false; }

        internal List<Transform> Siblings { get { return _parent != null ? _parent._children : Engine.RootTransforms(_gameObject); } }

        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (_parent == null) { Engine.MoveRoot(_gameObject, index); return; }
            s.Remove(this);
            s.Insert(System.Math.Max(0, System.Math.Min(index, s.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 _size;

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return _size; } set { _size = value; } }

        /// <summary>
        /// The size is sizeDelta times the absolute lossy scale, so the rect is treated as centred
        /// on position, and pivot, anchors and rotation are ignored. In Unity the rect depends on
        /// anchors and pivot.
        /// </summary>
        internal Vector2 ScreenSize { get { var s = lossyScale; return new Vector2(_size.x * Mathf.Abs(s.x), _size.y * Mathf.Abs(s.y)); } }
    }

    public sealed class RectTransformUtility
    {
        /// <summary>
        /// The world position is read as a screen point and rotation is ignored, and the stub takes
        /// no camera argument. In Unity this matches only a Screen Space Overlay canvas.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            var c = rect.position; var s = rect.ScreenSize;
            return Mathf.Abs(screenPoint.x - c.x) <= s.x / 2f && Mathf.Abs(screenPoint.y - c.y) <= s.y / 2f;
        }
    }
}
