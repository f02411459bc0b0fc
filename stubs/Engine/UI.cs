// Stand-in for the game engine (UnityEngine): its UI (UnityEngine.UI: Graphic, Image, Text), Font and Animation.
namespace UnityEngine
{
    public class Font : Object { }

    public class Animation : Component
    {
        public bool Play() => true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
