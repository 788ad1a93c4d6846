// A stand-in of the Unity engine API: the transform tree and the UI rectangle, laid out for 1920 by
// 1080 and scaled with the screen's size, as a canvas scaled with the screen size is.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 localPositionValue;
        [SerializeField] private Quaternion localRotationValue = Quaternion.identity;
        [SerializeField] private Vector3 localScaleValue = Vector3.one;
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public Transform root => parentValue == null ? this : parentValue.root;

        public int childCount => children.Count;

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentValue)
            {
                if (t == other)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// When worldPositionStays is true this stub restores only the world position and rotation
        /// and leaves localScale as it was, whereas Unity also changes localScale so that the world
        /// scale stays the same.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            DetachFromParent();
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                SetPrefab(gameObject, newParent.gameObject.prefab);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Host.ActiveChanged(gameObject, wasActive);
        }

        internal static void SetPrefab(GameObject go, bool prefab)
        {
            go.prefab = prefab;
            foreach (Transform child in go.transform.children)
            {
                SetPrefab(child.gameObject, prefab);
            }
        }

        internal void DetachFromParent()
        {
            parentValue?.children.Remove(this);
            parentValue = null;
        }

        internal void CopyPose(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public void Translate(float x, float y, float z)
        {
            position += rotation * new Vector3(x, y, z);
        }

        /// <summary>
        /// With no parent, both sibling calls do nothing in this stub, while Unity reorders a root
        /// object among its scene's root objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// A UI element's rectangle. Its world position is its centre in pixels of a 1920 by 1080
    /// overlay canvas, scaled with the screen's size, and anchoredPosition is its local x and y.
    /// </summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 sizeDeltaValue = new Vector2(100, 100);

        public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }

        /// <summary>
        /// In this stub anchoredPosition is simply localPosition's x and y, and rect is sizeDelta
        /// centred on the origin. Unity gives the same only for a centre pivot with all anchors at
        /// one point, because it places by anchors and pivot and adds the anchor span to the size.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDeltaValue.x / 2, -sizeDeltaValue.y / 2, sizeDeltaValue.x, sizeDeltaValue.y);

        /// <summary>The element's rectangle on screen: the canvas scaled to the screen's size.</summary>
        public Rect ScreenRect
        {
            get
            {
                Vector3 centre = position;
                Vector3 scale = lossyScale;
                float sx = Screen.width / 1920f, sy = Screen.height / 1080f;
                float w = sizeDeltaValue.x * scale.x * sx, h = sizeDeltaValue.y * scale.y * sy;
                return new Rect(centre.x * sx - w / 2, centre.y * sy - h / 2, w, h);
            }
        }
    }
}
