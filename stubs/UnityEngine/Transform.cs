// Part of the Unity engine stand-in: UnityEngine.Transform. A place in the hierarchy (parent, ordered
// children) with a local position, rotation and scale; the world values follow from the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();

        [NonSerialized] internal Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => Children.Count;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        public void SetParent(Transform value) => SetParent(value, true);

        /// <summary>Moves under the new parent; with worldPositionStays the world position, rotation and scale stay.</summary>
        public void SetParent(Transform value, bool worldPositionStays)
        {
            if (value == this || value != null && value.IsChildOf(this))
            {
                return;
            }

            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            var wasActive = gameObject.activeInHierarchy;

            parentTransform?.Children.Remove(this);
            parentTransform = value;
            value?.Children.Add(this);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            gameObject.MoveToScene(value == null ? gameObject.scene : value.gameObject.scene);
            if (wasActive != gameObject.activeInHierarchy)
            {
                Lifecycle.HierarchyChanged(gameObject);
            }
        }

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t.parentTransform)
            {
                if (t == other)
                {
                    return true;
                }
            }

            return false;
        }

        public Transform GetChild(int index) => Children[index];

        /// <summary>
        /// A transform with no parent gives 0 in this stub, and SetSiblingIndex below does nothing
        /// for it. In Unity, root objects are ordered within their scene, so a root's index can be
        /// other than 0 and can be changed.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }

            var siblings = parentTransform.Children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        /// <summary>
        /// The children are copied when enumeration starts, so reparenting inside a foreach does
        /// not change what is visited. Unity's Transform enumerator reads the live children by
        /// index instead.
        /// </summary>
        public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;
    }
}
