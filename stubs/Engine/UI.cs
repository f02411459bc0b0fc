// Stand-in for the game engine (UnityEngine): its UI (UnityEngine.UI: Graphic, Image, Text), Font and Animation.
namespace UnityEngine
{
    public class Font : Object { }

    public class Animation : Behaviour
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

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }
}
