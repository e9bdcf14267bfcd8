// Stand-in for UnityEngine's Camera (Unity engine, not available here): an orthographic camera that draws
// nothing. Camera.main is the first enabled camera on an active object tagged "MainCamera".
// ScreenToWorldPoint ignores the camera's rotation:
//   world.xy = (pixel.xy - screen centre) * (2 * orthographicSize / Screen.height) + camera position.xy,
//   world.z  = camera position.z + pixel.z (the distance in front of the camera).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>Half the height of the view in world units (Unity's default 5).</summary>
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 eye = transform.position;
            return new Vector3(
                (position.x - Screen.width * 0.5f) * unitsPerPixel + eye.x,
                (position.y - Screen.height * 0.5f) * unitsPerPixel + eye.y,
                eye.z + position.z);
        }
    }
}
