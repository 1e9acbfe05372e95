// Stand-in for the Unity engine: the parts of the screen, which hold values and draw no pixels.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The scene's camera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().Find(c => c.enabled);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;

        public Bounds bounds => new Bounds { center = transform.position };
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.PlayerLoop
{
    /// <summary>
    /// The scripts import this namespace and use nothing of it.
    /// </summary>
    internal static class PlayerLoopNamespace
    {
    }
}
