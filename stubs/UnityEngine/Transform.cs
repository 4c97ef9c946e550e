// Stand-in for the Unity engine: Transform, the place of an object in its parent's space, and
// RectTransform, the same for UI objects with an anchored position and a size.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPositionValue = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value.normalized; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        /// <summary>
        /// Unity derives lossyScale from the world matrix, so it changes when a parent is both
        /// rotated and scaled unevenly; here it is always the product of the scales, axis by axis.
        /// </summary>
        public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Unity also takes a path such as "a/b" and walks down through the children; here only a
        /// direct child whose name equals the whole string is found.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name) return child;
            }
            return null;
        }

        public void SetAsLastSibling()
        {
            // Unity moves a root object to the end of its scene's root objects; here a transform
            // with no parent is left as it is.
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Add(this);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentValue) if (t == parent) return true;
            return false;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>
        /// Unity refuses to make a transform a child of itself or of one of its own descendants;
        /// this stub has no such check, so that call would form a loop in the hierarchy.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            GameObject oldRoot = gameObject.Root;
            Engine.ChangeActivity(gameObject, () =>
            {
                if (parentValue != null) parentValue.children.Remove(this);
                parentValue = parent;
                if (parent != null) parent.children.Add(this);
                // A detached object stays in the scene of the hierarchy it left.
                else if (oldRoot != gameObject) { gameObject.sceneData = oldRoot.sceneData; gameObject.prefabRoot = oldRoot.prefabRoot; }
            });
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
            localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
        }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotationValue * Vector3.Scale(localScaleValue, point) + localPositionValue;
            return parentValue == null ? p : parentValue.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>
        /// Unity's old form: turns the object in place around a world axis by an angle in radians.
        /// </summary>
        [System.Obsolete("use Transform.Rotate instead.")]
        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }

        /// <summary>
        /// Instantiate copies the local placement; the children are copied by the clone itself.
        /// </summary>
        internal virtual void CopyTo(Transform copy)
        {
            copy.localPositionValue = localPositionValue;
            copy.localRotationValue = localRotationValue;
            copy.localScaleValue = localScaleValue;
        }

        /// <summary>
        /// Hands this transform's place in the hierarchy to a replacement (a RectTransform).
        /// </summary>
        internal void MoveTo(Transform replacement)
        {
            CopyTo(replacement);
            replacement.parentValue = parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            foreach (Transform child in children)
            {
                child.parentValue = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Anchors sit at the parent's centre here, so the anchored position is the local x and y.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

        /// <summary>
        /// In Unity, sizeDelta gives the size only when the anchors meet, and otherwise the size
        /// also covers the parent's span between the anchors; here the anchors are ignored and
        /// sizeDelta is always the size.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDeltaValue.x, -pivot.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y); } }

        internal override void CopyTo(Transform copy)
        {
            base.CopyTo(copy);
            if (!(copy is RectTransform r)) return;
            r.sizeDeltaValue = sizeDeltaValue;
            r.pivot = pivot;
            r.anchorMin = anchorMin;
            r.anchorMax = anchorMax;
        }
    }
}
