// Stand-in for the Unity engine (not the engine): the UnityEngine.Rendering namespace that scripts import (src uses none of its types yet).
namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
}
