// Stand-in for UnityEngine's Camera (Unity engine API): perspective projection from the transform, no rendering.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        float? fixedAspect;

        public float aspect
        {
            get { return fixedAspect ?? (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Screen pixels, origin bottom left; z is the depth along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            // Maps over the whole screen and ignores any camera viewport rect, which Unity
            // applies.
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float d = local.z, t = TanHalf;
            // Always a perspective projection, unlike Unity, which projects orthographically for
            // an orthographic camera.
            return new Vector3((local.x / (d * t * aspect) + 1f) * 0.5f, (local.y / (d * t) + 1f) * 0.5f, d);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float d = position.z, t = TanHalf;
            var local = new Vector3((position.x * 2f - 1f) * d * t * aspect, (position.y * 2f - 1f) * d * t, d);
            return transform.position + transform.rotation * local;
        }
    }
}
