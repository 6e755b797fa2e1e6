// Stand-in for Unity's Camera (UnityEngine): an orthographic camera that maps screen pixels to world points; it renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Object.allGameObjects)
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        // Screen origin bottom left; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = Screen.height, unit = 2f * orthographicSize / h;
            Quaternion rot = transform.rotation;
            return transform.position + rot * Vector3.right * ((p.x - Screen.width / 2f) * unit)
                + rot * Vector3.up * ((p.y - h / 2f) * unit) + rot * Vector3.forward * p.z;
        }
    }
}
