// Stand-in for the Unity engine (not the engine): Canvas (a root screen-space canvas is sized to the screen) and CanvasGroup.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        internal override void EngineEnable() => FitScreen();
        internal override void EngineUpdate() => FitScreen();
        void FitScreen()
        {
            if (renderMode == RenderMode.WorldSpace || !(transform is RectTransform rect)) return;
            if (transform.parent != null && transform.parent.GetComponentInParent<Canvas>() != null) return;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float opacity = 1f;
        public float alpha { get => opacity; set => opacity = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
