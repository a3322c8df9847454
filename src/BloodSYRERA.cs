/*
 * Turns particle collisions into fading blood splats drawn into a 1024×1024 render texture shown
 * on a generated plane. Awake checks for the ParticleSystem, then builds the texture, a material
 * from a shader found by name, and a plane at the world origin. Each collision records a splat
 * with a UV position on that plane and an expiry time. Every frame, Update drops expired splats
 * and redraws the whole texture, with each splat's alpha falling as it ages. OnDestroy frees the
 * texture, material and plane.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodSYRERA : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private Texture2D bloodSplatTexture;
    [SerializeField] private float splatSize = 0.5f;
    [SerializeField] private float lifetime = 30.0f;
    [SerializeField] private int maxSplats = 1000;
    [SerializeField] private LayerMask whatIsGround; 
    
    private ParticleSystem _particleSystem;
    private RenderTexture bloodRenderTexture;
    private Material bloodMaterial;
    private GameObject bloodPlane;

    /// <summary>
    /// uvPosition runs 0 to 1 across the plane, expireTime is in Time.time seconds, and isGround
    /// comes from the layer of the hit object.
    /// </summary>
    private class BloodSplat
    {
        public Vector2 uvPosition;
        public float expireTime;
        public bool isGround;
    }

    private List<BloodSplat> activeSplats;

    void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        if (!_particleSystem)
        {
            Debug.LogError("BloodSYRERA requires a ParticleSystem component!");
            enabled = false;
            return;
        }

        // Capacity is set to the cap so the list never has to grow.
        activeSplats = new List<BloodSplat>(maxSplats);
        
        bloodRenderTexture = new RenderTexture(1024, 1024, 0, RenderTextureFormat.ARGB32);
        bloodRenderTexture.Create();
        
        bloodMaterial = new Material(Shader.Find("SYRERA's Shaders/BloodRender"));
        bloodMaterial.SetTexture("_MainTex", bloodRenderTexture);

        bloodPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
        bloodPlane.name = "BloodPlane";
        bloodPlane.transform.position = Vector3.zero;
        // The built-in plane mesh spans -5 to 5 in local x and z, so scale 10 covers 100 by 100
        // world units.
        bloodPlane.transform.localScale = new Vector3(10, 1, 10);
        
        bloodPlane.GetComponent<MeshRenderer>().material = bloodMaterial;

        ClearRenderTexture();
    }

    void Update()
    {
        for (int i = activeSplats.Count - 1; i >= 0; i--)
        {
            // Walks backwards so RemoveAt does not shift entries not yet checked.
            if (Time.time > activeSplats[i].expireTime)
            {
                activeSplats.RemoveAt(i);
            }
        }
        
        UpdateBloodTexture();
    }

    private void OnParticleCollision(GameObject other)
    {
        // At the cap, new hits are dropped; old splats are not replaced.
        if (activeSplats.Count >= maxSplats) return;
        
        List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();
        
        int numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(_particleSystem, other, collisionEvents);
        
        for (int i = 0; i < numCollisionEvents && activeSplats.Count < maxSplats; i++)
        {
            Vector3 worldPosition = collisionEvents[i].intersection;
            Vector3 normal = collisionEvents[i].normal;
            
            Vector2 uvPosition = ProjectToUV(worldPosition);
            
            // The layer belongs to the whole hit object, so every event in one call shares the
            // same isGround.
            bool isGround = (whatIsGround.value & (1 << other.layer)) != 0;
            
            activeSplats.Add(new BloodSplat
            {
                uvPosition = uvPosition,
                expireTime = Time.time + lifetime,
                isGround = isGround
            });
        }
        
        UpdateBloodTexture();
    }

    private Vector2 ProjectToUV(Vector3 worldPos)
    {
        // Local coordinates are divided by the mesh's 10-unit width and shifted by 0.5: world (25,
        // 0, -25) gives local (2.5, -2.5) and UV (0.75, 0.25).
        Vector3 localPos = bloodPlane.transform.InverseTransformPoint(worldPos);
        return new Vector2(
            (localPos.x / 10f) + 0.5f,
            (localPos.z / 10f) + 0.5f
        );
    }

    private void UpdateBloodTexture()
    {
        // GL draws go to the active render target; it is reset to null at the end so later
        // rendering goes to the screen.
        RenderTexture.active = bloodRenderTexture;
        // Drawn outside the GUI pass, so the texture's own pixel projection is loaded, with y going
        // up as in UV.
        GL.PushMatrix();
        GL.LoadPixelMatrix(0, 1024, 0, 1024);
        
        // The texture is cleared and rebuilt from the list on every call, which is how expired
        // splats disappear.
        GL.Clear(true, true, Color.clear);
        
        foreach (var splat in activeSplats)
        {
            // Fraction of lifetime left: with lifetime 30 and 15 s to go, alpha is 0.5.
            float alpha = Mathf.Clamp01((splat.expireTime - Time.time) / lifetime);
            
            // A square of splatSize × 100 pixels centred on the UV point: with 0.5 and UV (0.5,
            // 0.5) it is 50 px wide starting at 487.
            Rect splatRect = new Rect(
                splat.uvPosition.x * 1024 - splatSize * 50,
                splat.uvPosition.y * 1024 - splatSize * 50,
                splatSize * 100,
                splatSize * 100
            );
            
            if (splat.isGround)
            {
                // The rotation must be undone after each draw, or it will build up over the
                // following splats. A half turn about the centre c maps p to 2c - p.
                GL.PushMatrix();
                GL.MultMatrix(Matrix4x4.TRS(splatRect.center * 2, Quaternion.Euler(0, 0, 180), Vector3.one));
            }
            
            Graphics.DrawTexture(
                splatRect,
                bloodSplatTexture,
                new Rect(0, 0, 1, 1),
                0, 0, 0, 0,
                new Color(1, 1, 1, alpha)
            );
            
            if (splat.isGround)
            {
                GL.PopMatrix();
            }
            
        }
        
        GL.PopMatrix();
        RenderTexture.active = null;
    }

    /// <summary>
    /// Run once from Awake so the new texture starts fully transparent before the first redraw.
    /// </summary>
    private void ClearRenderTexture()
    {
        RenderTexture.active = bloodRenderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = null;
    }

    private void OnDestroy()
    {
        if (bloodRenderTexture != null)
        {
            // Release frees the GPU memory; Destroy removes the texture object itself.
            bloodRenderTexture.Release();
            Destroy(bloodRenderTexture);
        }
        
        Destroy(bloodMaterial);
        
        if (bloodPlane != null)
        {
            Destroy(bloodPlane);
        }
    }
}
