// Stands in for the Unity engine: the cursor, quality and render settings and the system's
// description. They keep what is set and give it back; nothing is shown.
namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Confined, which this stub lacks.
    /// </summary>
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public enum CursorMode
    {
        Auto = 0
    }

    public class Cursor
    {
        private static bool s_Visible = true;
        private static CursorLockMode s_LockState = CursorLockMode.None;
        internal static Texture2D s_Texture;
        internal static Vector2 s_Hotspot;
        internal static CursorMode s_CursorMode;

        public static bool visible
        {
            get { return s_Visible; }
            set { s_Visible = value; }
        }

        public static CursorLockMode lockState
        {
            get { return s_LockState; }
            set { s_LockState = value; }
        }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            s_Texture = texture;
            s_Hotspot = hotspot;
            s_CursorMode = cursorMode;
        }
    }

    public sealed class QualitySettings : Object
    {
        private static int s_VSyncCount;

        public static int vSyncCount
        {
            get { return s_VSyncCount; }
            set { s_VSyncCount = value; }
        }
    }

    public sealed class RenderSettings : Object
    {
        private static Color s_FogColor = Color.gray;

        public static Color fogColor
        {
            get { return s_FogColor; }
            set { s_FogColor = value; }
        }
    }

    public sealed class SystemInfo
    {
        public static string graphicsDeviceVersion
        {
            // This is always the same fixed text on any machine, while Unity reports the graphics
            // API and version actually in use.
            get { return "Stand-in 1.0"; }
        }
    }
}
