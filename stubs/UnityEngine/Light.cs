// Stand-in for the Unity engine (not the engine): lights, as data.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
