// Stand-in for UnityEngine's Camera, Screen and RectTransformUtility: projection math over the host's screen size, nothing drawn.
using System.Linq;

namespace UnityEngine
{
    // A camera looks along its transform's forward (+z unrotated); screen (0,0) is bottom-left, (width,height) top-right.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;   // half the view's height in world units
        public float fieldOfView = 60f;       // vertical, degrees (perspective only)
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public float aspect => (float)Screen.width / Screen.height;

        // Enabled cameras on active scene objects.
        public static Camera[] allCameras =>
            EngineHost.AllObjects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();

        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));

        // Half extents of the view at distance z in front of the camera.
        private Vector2 HalfView(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        private Vector3 ScreenToLocal(Vector3 p)
        {
            Vector2 half = HalfView(p.z);
            return new Vector3((p.x / Screen.width * 2f - 1f) * half.x, (p.y / Screen.height * 2f - 1f) * half.y, p.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * ScreenToLocal(position);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }

        // Starts on the near plane; orthographic rays run along forward, perspective ones away from the camera's position.
        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = nearClipPlane;
            Vector3 start = ScreenToWorldPoint(position);
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : start - transform.position;
            return new Ray(start, dir);
        }
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
    }

    public static class RectTransformUtility
    {
        // With no camera (screen-space overlay canvas) world positions already are screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
