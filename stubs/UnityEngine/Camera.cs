// Stand-in for the Unity 4 engine: Camera (a pinhole projection onto the 800x600 screen; nothing is rendered).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public float depth;
        public Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);

        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList();
                // With no enabled camera tagged MainCamera this gives the first enabled camera,
                // unlike Unity, which gives null.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return pixelRect.width / pixelRect.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            float w = orthographic ? orthographicSize : p.z * TanHalf;
            return new Vector3(p.x / (w * Aspect) * 0.5f + 0.5f, p.y / w * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(pixelRect.x + v.x * pixelRect.width, pixelRect.y + v.y * pixelRect.height, v.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float x = (position.x * 2 - 1), y = (position.y * 2 - 1);
            if (orthographic)
                return new Ray(transform.TransformPoint(new Vector3(x * orthographicSize * Aspect, y * orthographicSize, 0)), transform.forward);
            // The ray starts at the camera here, not on the near clip plane as in Unity.
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x * TanHalf * Aspect, y * TanHalf, 1)));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3((position.x - pixelRect.x) / pixelRect.width, (position.y - pixelRect.y) / pixelRect.height, 0));
        }
    }
}
