/*
 * Runs the attached camera's image through a material made from a pixelation shader, passing
 * pixelSize to the shader's _PixelSize property on every frame. If no material exists, the frame
 * is copied through unchanged.
 */
using UnityEngine;
using UnityEngine.Rendering;


[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class PixelationEffect : MonoBehaviour
{
    public Shader pixelationShader;
    private Material pixelationMaterial;

    [Range(1, 1024)]
    public int pixelSize = 8; // Nadaj domyślną wartość

    void Start()
    {
        if (pixelationShader == null)
        {
            pixelationShader = Shader.Find("Custom/Pixelate");
        }
        pixelationMaterial = new Material(pixelationShader);
    }

    void OnDestroy()
    {
        if (pixelationMaterial != null)
            DestroyImmediate(pixelationMaterial);
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (pixelationMaterial != null)
        {
            // This is set on every frame, so changes to pixelSize in the Inspector take effect at
            // once.
            pixelationMaterial.SetFloat("_PixelSize", pixelSize);
            Graphics.Blit(src, dest, pixelationMaterial);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }
}
