// A stand-in for the Unity engine: the UI components the scenes hold. A canvas in screen space
// places them in pixels from the bottom left.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class CanvasScaler : Behaviour
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The game names this namespace; nothing in it is called.
    internal static class Namespace
    {
    }
}
