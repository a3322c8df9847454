// Stand-in for the Unity engine (not the engine): cameras, with the perspective maths between screen and world.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => World.FindAll(typeof(Camera), false, false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect => (float)Screen.width / Screen.height;

        public void Render() { }

        // Half the view's height and width at depth 1.
        float HalfHeight => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float HalfWidth => HalfHeight * aspect;

        // The ray starts on the near plane and passes through the pixel (z is ignored).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var local = new Vector3((pos.x / Screen.width * 2f - 1f) * HalfWidth, (pos.y / Screen.height * 2f - 1f) * HalfHeight, 1f);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }

        // Pixel coordinates, with z the depth in world units along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * HalfWidth) + 1f) * 0.5f * Screen.width,
                               (local.y / (local.z * HalfHeight) + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
