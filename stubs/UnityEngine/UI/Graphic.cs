// Stand-in for Unity (UnityEngine.UI): a graphic only keeps its colour and sprites; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public Sprite overrideSprite { get; set; }
    }
}
