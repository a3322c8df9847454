/*
 * Each frame sets the renderer material's _MainTex offset to game time times textureSpeed, so the
 * texture drifts steadily; at (0.1, 0.1) the offset reaches (1, 1) after 10 seconds.
 */
using UnityEngine;

public class FogScript : MonoBehaviour
{
    private Renderer rend;

    [Header("Texture settings")]
    public Vector2 textureSpeed = new Vector2(0.1f, 0.1f);

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        AnimateTexture();
    }

    void AnimateTexture()
    {
        if (rend != null)
        {
            Vector2 offset = Time.time * textureSpeed;
            rend.material.SetTextureOffset("_MainTex", offset);
        }
    }
}
