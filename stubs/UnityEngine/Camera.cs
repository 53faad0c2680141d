// Stand-in for UnityEngine.Camera, Ray and RectTransformUtility: a camera looking down +z (no rotation) with Unity's screen-to-world math.
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return _origin + _direction * distance;
        }
    }

    public sealed class Camera : Behaviour
    {
        private float _aspect = -1f;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // With no enabled camera tagged "MainCamera", this falls back to the first enabled
                // camera of any tag, unlike Unity, where Camera.main is then null.
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        /// <summary>Width over height of the screen, unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)pixelWidth / pixelHeight; }
            set { _aspect = value; }
        }

        /// <summary>Half the height of the view at the given distance in front of the camera.</summary>
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Only the camera's position enters the projection, never its rotation, so the view
            // always looks down +z here and in ScreenToWorldPoint and ScreenPointToRay, unlike
            // Unity, which projects through the camera's full transform.
            Vector3 eye = transform.position;
            float distance = position.z - eye.z;
            float halfHeight = HalfHeight(distance);
            float halfWidth = halfHeight * aspect;
            float x = ((position.x - eye.x) / halfWidth * 0.5f + 0.5f) * pixelWidth;
            float y = ((position.y - eye.y) / halfHeight * 0.5f + 0.5f) * pixelHeight;
            return new Vector3(x, y, distance);
        }

        /// <summary>The point at the screen position, position.z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = HalfHeight(position.z);
            float halfWidth = halfHeight * aspect;
            float x = (position.x / pixelWidth * 2f - 1f) * halfWidth;
            float y = (position.y / pixelHeight * 2f - 1f) * halfHeight;
            return new Vector3(eye.x + x, eye.y + y, eye.z + position.z);
        }

        /// <summary>The ray from the near plane through the screen position.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic)
            {
                return new Ray(near, Vector3.forward);
            }
            return new Ray(near, near - transform.position);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            return cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>Where the ray through the screen point meets the rectangle's plane; false when it does not.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray;
            if (cam == null)
            {
                ray = new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            }
            else
            {
                ray = cam.ScreenPointToRay(screenPoint);
            }
            // The rectangle's plane is taken as z = rect.position.z whatever the rectangle's
            // rotation, unlike Unity, which intersects the plane the rotated rectangle actually
            // lies in.
            float planeZ = rect.position.z;
            if (Mathf.Approximately(ray.direction.z, 0f))
            {
                return false;
            }
            float distance = (planeZ - ray.origin.z) / ray.direction.z;
            if (distance <= 0f)
            {
                return false;
            }
            worldPoint = ray.GetPoint(distance);
            return true;
        }
    }
}
