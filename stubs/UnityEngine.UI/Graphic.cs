// Stand-in for the Unity engine (not the engine): UI graphics (Graphic, Image, Text) as Behaviours holding their data.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic { }
}
