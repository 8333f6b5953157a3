// Stand-in for UnityEngine.UI's graphics (engine not available here): Graphic, Image and Text keep
// what they show as plain values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private float fill = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Does nothing here; Unity resizes the RectTransform to the sprite's native pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string shown = "";

        public string text
        {
            get { return shown; }
            set { shown = value ?? ""; }
        }
    }
}
