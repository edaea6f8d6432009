// Stand-in for the game engine's Transform (the engine is not on this machine): position, rotation
// and scale of an object, local to a real parent chain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        void CheckAlive()
        {
            // The local properties and rotation skip this check, and it throws
            // NullReferenceException, whereas Unity throws MissingReferenceException on any use of
            // a destroyed Transform.
            if (destroyed)
                throw new NullReferenceException("The Transform of " + name + " has been destroyed.");
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get
            {
                CheckAlive();
                return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            }
            set
            {
                CheckAlive();
                _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        /// <summary>
        /// Setting it keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        static float Div(float a, float b)
        {
            return b == 0 ? a : a / b;
        }

        internal void SetParentRaw(Transform p)
        {
            if (!ReferenceEquals(_parent, null))
                _parent._children.Remove(this);
            _parent = p;
            if (!ReferenceEquals(p, null))
                p._children.Add(this);
        }

        internal Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// A direct child of that name, or null.
        /// </summary>
        public Transform Find(string name)
        {
            // Matches direct children only; Unity's Find also accepts a path such as "a/b".
            foreach (Transform t in _children)
            {
                if (t.name == name)
                    return t;
            }
            return null;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0)
                rotation = Quaternion.LookRotation(dir);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
                return _parent == null ? m : Matrix4x4.Multiply(_parent.localToWorldMatrix, m);
            }
        }
    }
}
