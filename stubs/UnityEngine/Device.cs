// Stand-in for the Unity engine: Camera, Renderer, Screen and SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;

        // The first active camera tagged MainCamera; one is created when the scene has none.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.sceneObjects)
                {
                    Camera cam = go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                // Unity gives null when no camera is tagged MainCamera, rather than creating one.
                var created = new GameObject("Main Camera", typeof(Camera));
                created.tag = "MainCamera";
                return created.GetComponent<Camera>();
            }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            // Divides by the full screen, ignoring the camera's viewport rect, which Unity
            // applies.
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public class Renderer : Component
    {
        private Material instance;

        public Material material
        {
            get { return instance ?? (instance = new Material()); }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values; Unity reports the real window size.
        /// </summary>
        public static int width { get; } = 1280;

        public static int height { get; } = 720;
    }

    public static class SystemInfo
    {
        private static string id;

        // DEVICE_ID from the environment, else a hash of the machine name; tests may set it.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    string env = Environment.GetEnvironmentVariable("DEVICE_ID");
                    id = !string.IsNullOrEmpty(env) ? env
                        : Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
                }
                return id;
            }
            set { id = value; }
        }
    }
}
