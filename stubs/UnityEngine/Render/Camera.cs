// Stand-in for Unity's Camera (perspective maths against Screen's size; nothing is drawn) and Light.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var root in StandIn.Player.SceneObjects)
                    foreach (var c in root.GetComponentsInChildren<Camera>())
                        if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Only set while the player "renders" (calls OnWillRenderObject); nothing is drawn.
        public static Camera current { get; internal set; }

        public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1, 1, -1));

        float TanHalf => Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);

        // A point at viewport (vx, vy) and distance z along the view axis, in the camera's local space.
        Vector3 ViewLocal(float vx, float vy, float z) =>
            new Vector3((2 * vx - 1) * TanHalf * aspect * z, (2 * vy - 1) * TanHalf * z, z);

        public Ray ScreenPointToRay(Vector3 p)
        {
            var local = ViewLocal(p.x / Screen.width, p.y / Screen.height, nearClipPlane);
            return new Ray(transform.position + transform.rotation * local, transform.rotation * local);
        }

        // Corners at distance z in the camera's local space: bottom-left, top-left, top-right, bottom-right.
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] corners)
        {
            corners[0] = ViewLocal(viewport.xMin, viewport.yMin, z);
            corners[1] = ViewLocal(viewport.xMin, viewport.yMax, z);
            corners[2] = ViewLocal(viewport.xMax, viewport.yMax, z);
            corners[3] = ViewLocal(viewport.xMax, viewport.yMin, z);
        }
    }

    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public LightShadows shadows = LightShadows.None;
    }
}
