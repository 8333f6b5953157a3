// Stand-in for UnityEngine's renderers, animation, audio and canvas components (engine not
// available here): they keep their settings as plain values; nothing is drawn, animated or heard.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // No animation playback: a trigger has no state machine to move; the last one is kept for
        // Play's screen.
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class Camera : Behaviour
    {
        // Unity's rule: the first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        // No projection here: screen and world coordinates are the same.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
