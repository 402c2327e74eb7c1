// Stand-in for UnityEngine.UI's ScrollRect and layout components; layout groups and fitters only hold their values, no layout is computed,
// but a ContentSizeFitter's width.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public float minWidth = -1, preferredWidth = -1;
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    // Fits the width to a horizontal layout's preferred size: the children's widths side by side (where they lie is not laid out).
    // It fits at Start too, so scripts starting after it see the width that Unity's layout pass gives before the frame.
    public class ContentSizeFitter : MonoBehaviour
    {
        void Start() { LateUpdate(); }

        void LateUpdate()
        {
            RectTransform rt = (RectTransform)transform;
            float width = 0;
            foreach (Transform child in transform) width += ((RectTransform)child).sizeDelta.x;
            rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio = 1;
    }

    // Normalized positions come from where the content's rect lies in the viewport (this object when no viewport is set):
    // 0 = content's left/bottom edge at the viewport's, 1 = its right/top edge at the viewport's.
    public class ScrollRect : MonoBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true, inertia = true;
        // Clamped keeps a set position within 0..1 (the content within the view); Elastic's spring back is not played.
        public MovementType movementType = MovementType.Elastic;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public float preferredWidth => -1;

        public float horizontalNormalizedPosition { get => Get(true); set => Set(true, value); }
        public float verticalNormalizedPosition { get => Get(false); set => Set(false, value); }

        RectTransform View => viewport != null ? viewport : transform as RectTransform;

        // The content's lower-left corner and size in the viewport's local space, and the part of it that does not fit.
        float Hidden(bool x, out float contentMin, out float viewMin)
        {
            RectTransform v = View;
            Rect c = content.rect, r = v.rect;
            Vector2 min = v.ToLocal(content.ToWorld(new Vector2(c.x, c.y)));
            Vector2 max = v.ToLocal(content.ToWorld(new Vector2(c.xMax, c.yMax)));
            contentMin = x ? min.x : min.y;
            viewMin = x ? r.x : r.y;
            return x ? max.x - min.x - r.width : max.y - min.y - r.height;
        }

        float Get(bool x)
        {
            float hidden = Hidden(x, out float contentMin, out float viewMin);
            if (hidden <= 0) return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / hidden;
        }

        void Set(bool x, float value)
        {
            if (movementType == MovementType.Clamped) value = Mathf.Clamp01(value);
            float hidden = Hidden(x, out float contentMin, out float viewMin);
            float d = viewMin - value * hidden - contentMin;
            if (hidden <= 0 || d == 0) return;
            RectTransform v = View;
            content.position += v.ToWorld(x ? new Vector2(d, 0) : new Vector2(0, d)) - v.ToWorld(Vector2.zero);
            onValueChanged.Invoke(new Vector2(Get(true), Get(false)));
        }
    }
}
