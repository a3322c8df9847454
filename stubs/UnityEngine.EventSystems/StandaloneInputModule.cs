// Stand-in for the Unity engine (not the engine): StandaloneInputModule; pointer and key events are the host's part.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : Behaviour { }
}
