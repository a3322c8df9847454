// Stand-in for the PSXShaderKit asset (not the asset): its two effect components, as plain Behaviours (nothing is drawn).
namespace PSXShaderKit
{
    public class PSXPostProcessEffect : UnityEngine.Behaviour { }
    public class PSXShaderManager : UnityEngine.Behaviour { }
}
