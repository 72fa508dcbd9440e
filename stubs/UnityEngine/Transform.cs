// Stand-in for UnityEngine.Transform and Space (Unity 5 engine, not available here): position, rotation and scale
// local to the parent; world values apply each parent's local position, rotation and scale in turn, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is defined here; Unity's Space also has World = 0.
    /// </summary>
    public enum Space
    {
        Self = 1
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRot : Quaternion.Multiply(parentT.rotation, localRot);
            set => localRot = parentT is null ? value : Quaternion.Multiply(Quaternion.Inverse(parentT.rotation), value);
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.ToEulerAngles();
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => localRot.ToEulerAngles();
            set => localRot = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 forward
        {
            get => Quaternion.Rotate(rotation, Vector3.forward);
            set => rotation = Quaternion.LookRotation(value);
        }

        // Set: a turn about y to face forward, then the rotation that looks along the new right.
        public Vector3 right
        {
            get => Quaternion.Rotate(rotation, Vector3.right);
            set => rotation = Quaternion.Multiply(Quaternion.LookRotation(value), Quaternion.Euler(0f, -90f, 0f));
        }

        // Setting the parent keeps the world position, rotation and scale (Unity's parent setter).
        public Transform parent
        {
            get => parentT;
            set
            {
                if (ReferenceEquals(value, parentT))
                {
                    return;
                }
                Vector3 worldPos = position, worldScale = lossyScale;
                Quaternion worldRot = rotation;
                Engine.changes++;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                localScl = Divide(worldScale, value is null ? Vector3.one : value.lossyScale);
                rotation = worldRot;
                position = worldPos;
                if (value is not null)
                {
                    Engine.SetAsset(go, value.go.asset);
                }
                Engine.RefreshTree(go);
            }
        }

        internal Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        internal Transform Root => parentT is null ? this : parentT.Root;

        // A child by name, or a path "a/b/c" down the children; inactive children are found too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        /// <summary>
        /// relativeTo is ignored, so the move is always along the object's own axes (rotated but
        /// not scaled), which is what Unity does for Space.Self.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += Quaternion.Rotate(rotation, translation);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 view = worldPosition - position;
            if (view != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(view);
            }
        }

        public void Rotate(Vector3 eulerAngles)
        {
            Quaternion q = Quaternion.Multiply(localRot, Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z));
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            localRot = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPos + Quaternion.Rotate(localRot, Vector3.Scale(localScl, p));
            return parentT is null ? q : parentT.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT is null ? p : parentT.InverseTransformPoint(p);
            return Divide(Quaternion.Rotate(Quaternion.Inverse(localRot), q - localPos), localScl);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
