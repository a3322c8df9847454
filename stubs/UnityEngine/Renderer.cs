// Stand-in for the Unity engine (not the engine): renderers and their materials.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool isEnabled = true;
        Material current;

        public bool enabled { get => isEnabled; set => isEnabled = value; }
        internal override bool IsEnabled => isEnabled;
        public Material sharedMaterial { get => current; set => current = value; }
        // The first read makes a copy owned by this renderer; later reads return it.
        public Material material
        {
            get
            {
                if (current == null || current.owner == this) return current;
                var copy = new Material(current) { name = current.name + " (Instance)", owner = this };
                return current = copy;
            }
            set => current = value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
}
