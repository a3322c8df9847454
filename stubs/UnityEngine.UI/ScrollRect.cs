// Stand-in for the Unity engine (not the engine): ScrollRect; its normalized positions come from where the content sits in the view.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }

        // 0 with the content's left/bottom edge on the view's, 1 with its right/top edge on the view's;
        // beyond 0..1 when the content is pulled past an end.
        float Get(int axis)
        {
            Span(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void Set(int axis, float value)
        {
            Span(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            float shift = viewMin - value * (contentSize - viewSize) - contentMin;
            Vector3 p = content.localPosition;
            if (axis == 0) p.x += shift; else p.y += shift;
            content.localPosition = p;
        }

        // The view's rect in its own space, and the content's rect in that space (the content is the view's child).
        void Span(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect view = (viewport != null ? viewport : (RectTransform)transform).rect;
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            contentMin = contentSize = 0f;
            if (content == null) return;
            Rect r = content.rect;
            Vector3 p = content.localPosition, s = content.localScale;
            contentMin = axis == 0 ? p.x + r.xMin * s.x : p.y + r.yMin * s.y;
            contentSize = axis == 0 ? r.width * s.x : r.height * s.y;
        }
    }
}
