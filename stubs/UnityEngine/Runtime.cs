// Stand-in for the rest of the Unity API the game's scripts call: time, input (set by the host
// through Input.Press/Move/Release), application, screen, camera, resources, debug log, text and
// audio components without a device, and IMGUI types that draw nothing (no renderer is rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>One touch, as mouse button 0. Down and Up are true for one frame only.</summary>
    public static class Input
    {
        static bool s_Held, s_Down, s_Up;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }

        // The host's side: screen pixels, origin at the bottom left as in Unity.
        public static void Press(Vector2 screen) { mousePosition = screen; s_Held = true; s_Down = true; }
        public static void Move(Vector2 screen) { mousePosition = screen; }
        public static void Release() { s_Held = false; s_Up = true; }
        internal static void EndFrame() { s_Down = false; s_Up = false; }
        internal static void Clear() { s_Held = s_Down = s_Up = false; mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXEditor, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Application
    {
        /// <summary>
        /// This stub always reports LinuxPlayer, so code that branches on IPhonePlayer or Android
        /// never takes those paths, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>Chosen by the player or a test.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        /// <summary>
        /// This stub is always reachable over a local network, unlike Unity, which reports the
        /// device's current connection, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int loadedLevel { get { return 0; } }
        /// <summary>The game's version, "major.minor.micro".</summary>
        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate { get; set; }

        /// <summary>Sends OnApplicationQuit to every live behaviour and ends the player.</summary>
        public static void Quit()
        {
            if (Engine.Ended) return;
            Engine.Broadcast("OnApplicationQuit");
            Engine.Ended = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub fixes the screen at 480 by 800, unlike Unity, which reports the actual screen
        /// size in pixels.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public static class Debug
    {
        /// <summary>Where Debug.Log writes; the player prints it, tests may keep it quiet.</summary>
        public static TextWriter Output { get; set; } = TextWriter.Null;
        public static void Log(object message) { Output.WriteLine(message); }
        public static void LogError(object message) { Output.WriteLine(message); }
        public static void Break() { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>A blank clip: there is no sound device.</summary>
    public class AudioClip : Object
    {
        /// <summary>
        /// This stub always gives zero, unlike Unity, which gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    /// <summary>Keeps clip, volume, loop and playing state; plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// This stub gives a zero-size box at the transform's position, unlike Unity, whose bounds
        /// enclose the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// This stub ignores the other style, so the copy keeps default settings, unlike Unity,
        /// which copies the other style's settings.
        /// </summary>
        public GUIStyle(GUIStyle other) { }
        public GUIStyleState normal { get; } = new GUIStyleState();
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public RectOffset border { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle window { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle box { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle textField { get; } = new GUIStyle();
        public GUIStyle textArea { get; } = new GUIStyle();
        public GUIStyle toggle { get; } = new GUIStyle();
    }

    /// <summary>IMGUI without drawing.</summary>
    public static class GUI
    {
        public static int depth { get; set; }
        public static GUISkin skin { get; } = new GUISkin();
        public static void DrawTexture(Rect position, Texture2D image) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
        /// <summary>
        /// This stub always returns false, so no IMGUI button ever reports a click, unlike Unity,
        /// which returns true on the frame it is clicked.
        /// </summary>
        public static bool Button(string text) { return false; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_Components;

        /// <summary>The folder holding the game's Resources (copied next to the built program).</summary>
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A text file gives a TextAsset; a path naming one of the game's MonoBehaviour classes
        /// gives a blank prefab; an audio path gives a blank clip; anything else is null.
        /// </summary>
        public static Object Load(string path)
        {
            if (s_Cache.TryGetValue(path, out Object cached)) return cached;
            Object asset = null;
            string file = Path.Combine(Folder, path + ".txt");
            string typeName = path.Substring(path.LastIndexOf('/') + 1);
            if (File.Exists(file)) asset = new TextAsset(File.ReadAllText(file));
            else if (ComponentTypes().TryGetValue(typeName, out Type type)) asset = Engine.BlankPrefab(type);
            else if (path.StartsWith("Audio/")) asset = new AudioClip { name = typeName };
            if (asset != null) s_Cache[path] = asset;
            return asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        static Dictionary<string, Type> ComponentTypes()
        {
            if (s_Components != null) return s_Components;
            s_Components = new Dictionary<string, Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch { continue; }
                foreach (Type t in types)
                    if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != typeof(Engine).Assembly)
                        s_Components[t.Name] = t;
            }
            return s_Components;
        }
    }
}
