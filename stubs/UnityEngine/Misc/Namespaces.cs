// Stand-in for the smaller UnityEngine namespaces (engine not available here): SpriteAtlas,
// Preserve, and the namespaces the scripts import without calling into them.
using System;

namespace UnityEngine.U2D
{
    // A blank atlas: GetSprite makes a blank sprite of the asked name; the packed list holds one
    // frame of the stand1 and walk1 animations for each body part (dau, quanao, chan), named as
    // the character scripts split them.
    public class SpriteAtlas : Object
    {
        private static readonly string[] packed =
        {
            "stand1_0_dau", "stand1_0_quanao", "stand1_0_chan",
            "walk1_0_dau", "walk1_0_quanao", "walk1_0_chan"
        };

        public int spriteCount
        {
            get { return packed.Length; }
        }

        public Sprite GetSprite(string name)
        {
            return new Sprite { name = name };
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, packed.Length);
            for (int i = 0; i < n; i++) sprites[i] = new Sprite { name = packed[i] + "(Clone)" };
            return n;
        }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}

// The scripts import these namespaces but call nothing in them.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization
    {
    }
}
