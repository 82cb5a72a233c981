// Stand-in for Unity's UnityEngine.Transform (not Unity): a plain stand-in keeping local position,
// rotation and scale, the parent and the ordered children; world values are composed through the
// parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        /// <summary>
        /// Unity's Space enum also has World = 0; only Self is declared here, so Rotate's
        /// world-space branch runs only for a value cast from an int.
        /// </summary>
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        /// <summary>Local point to world: position + rotation * (scale times point, per axis), up the chain.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 q = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Divide(q.x, localScl.x), Divide(q.y, localScl.y), Divide(q.z, localScl.z));
        }

        static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform)
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform the child of its own descendant.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = owner.activeInHierarchy;

            AttachRaw(p);

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                if (p != null)
                {
                    Vector3 ps = p.lossyScale;
                    localScl = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
                }
                else
                {
                    localScl = worldScale;
                }
            }

            bool nowActive = owner.activeInHierarchy;
            if (wasActive != nowActive)
            {
                Host.HierarchyActiveChanged(owner, nowActive);
            }
        }

        /// <summary>Re-links the parent without touching local values or lifecycle.</summary>
        internal void AttachRaw(Transform p)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, while
        /// Unity throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>Enumerates a snapshot, so children may be moved while iterating.</summary>
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRot = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }
    }
}
