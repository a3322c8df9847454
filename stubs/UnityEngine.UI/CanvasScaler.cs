// Stand-in for the Unity engine (not the engine): CanvasScaler and GraphicRaycaster, kept as data on a Canvas.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public ScaleMode uiScaleMode { get; set; }
    }

    // Pointer hits are the host's part; this only marks the canvas as raycast-able.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : Behaviour { }
}
