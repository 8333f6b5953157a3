// Stand-in for UnityEngine's Input and Screen (engine not available here): the pointer position is
// the one PointerInput last delivered; the screen is a fixed portrait phone screen with no notch.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }
    }

    [System.Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
