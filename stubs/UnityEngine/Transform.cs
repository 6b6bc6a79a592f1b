// Stand-in for UnityEngine's Transform and RectTransform: a parent/child hierarchy with local pose and the world-space maths derived from it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPos = new Vector3(0f, 0f, 0f);
        private Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);
        private Vector3 localScl = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Mul(parentTransform.lossyScale, localScl); }
        }

        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
        public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root transform always reports index 0 in this stub, unlike Unity, which gives its
            // position among the scene's root objects.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            Detach();
            if (p != null) AttachTo(p);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                localScl = p == null ? worldScale : Div(worldScale, p.lossyScale);
            }
            if (wasActive != gameObject.activeInHierarchy) ObjectLifecycle.RefreshTree(gameObject);
        }

        internal void AttachTo(Transform p)
        {
            parentTransform = p;
            p.children.Add(this);
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        internal void CopyPoseFrom(Transform t)
        {
            localPos = t.localPos;
            localRot = t.localRot;
            localScl = t.localScl;
            if (this is RectTransform rt && t is RectTransform st) rt.CopyRectFrom(st);
        }

        internal void ReplaceWith(Transform replacement)
        {
            replacement.CopyPoseFrom(this);
            if (parentTransform != null)
            {
                replacement.parentTransform = parentTransform;
                parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
                parentTransform = null;
            }
            foreach (Transform child in children)
            {
                child.parentTransform = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            gameObject.Attach(replacement);
            destroyed = true;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, new Vector3(0f, 1f, 0f));
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRot * Mul(point, localScl) + localPos;
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Div(Inverse(localRot) * (p - localPos), localScl);
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Inverse(rotation) * direction;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            // Anchored position maps straight onto local x and y, ignoring anchors, pivot and
            // parent size, unlike Unity, where it is measured from the anchor reference point; the
            // two agree only in simple cases such as centred anchors under a parent with a centred
            // pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // Size comes from sizeDelta alone here; in Unity sizeDelta adds to the span between
            // anchorMin and anchorMax across the parent rect, so stretched anchors give a
            // different rect.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal void CopyRectFrom(RectTransform t)
        {
            sizeDelta = t.sizeDelta;
            pivot = t.pivot;
            anchorMin = t.anchorMin;
            anchorMax = t.anchorMax;
        }
    }
}
