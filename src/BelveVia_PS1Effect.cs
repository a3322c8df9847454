using System;
using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the effect appears in the Scene and Game views without entering Play.
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(Camera))]
public class BelveVia_PS1Effect : MonoBehaviour
{
    public Shader ps1Shader;
    private Material material;

    [Range(0f, 1f)] public float ditherIntensity = 0.1f;
    [Range(0f, 1f)] public float triangleDistortion = 0.1f;
    [Range(1f, 50f)] public float pixelation = 10f;

        /// <summary>
        /// Only called by the built-in render pipeline. The material is made lazily and then kept
        /// for later frames while the component stays enabled.
        /// </summary>
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (ps1Shader != null && this.enabled)
        {
            if (material == null)
                material = new Material(ps1Shader);

            material.SetFloat("_DitherIntensity", ditherIntensity);
            material.SetFloat("_TriangleDistortion", triangleDistortion);
            material.SetFloat("_Pixelation", pixelation);

            Graphics.Blit(source, destination, material);
        }
        else
        {
            Graphics.Blit(source, destination);  // если эффект выключен - просто копируем изображение
        }
    }
    
        private void OnDisable()
    {
        if (material != null)
            DestroyImmediate(material);
    }
    
        /// <summary>
        /// Turning the component off stops Unity from calling OnRenderImage, so the image is no
        /// longer filtered.
        /// </summary>
        public void ToggleEffect(bool enable)
    {
        this.enabled = enable;
    }
}
