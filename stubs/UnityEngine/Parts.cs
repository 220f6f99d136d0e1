// Stand-in for the Unity engine, not the engine itself (see README.md): time, keys, sound,
// vibration, colliders, meshes, the UI parts and scene loading. Sound and vibration are printed.

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Space }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message.ToString());
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Print("vibrate");
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;

        public void PlayOneShot(AudioClip clip) => Engine.Print($"sound {clip.name} pitch {pitch:0.00}");

        public void PlayOneShot(AudioClip clip, float volume) => PlayOneShot(clip);
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Mesh
    {
        public Vector3[] vertices;
        public Color[] colors;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The load is asked for now and made at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.sceneToLoad = name;
    }
}
