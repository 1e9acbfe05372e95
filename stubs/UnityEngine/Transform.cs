// Stand-in for the Unity engine: positions in a hierarchy, scaled by the parents, with no rotation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        /// <summary>
        /// World position here ignores rotation: it is the parent's position plus the local
        /// position scaled by the parents' scales. Unity also applies the parents' rotations.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Multiply(localPosition, parent.lossyScale);
            set => localPosition = parent == null ? value : Divide(value - parent.position, parent.lossyScale);
        }

        private Vector3 lossyScale => parent == null ? localScale : Multiply(parent.lossyScale, localScale);

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            Link(newParent);
            position = worldPosition;
        }

        /// <summary>
        /// Keeps the local position.
        /// </summary>
        internal void Link(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
}
