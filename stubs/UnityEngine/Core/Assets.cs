// Stand-in for UnityEngine's asset types (engine not available here): blank placeholders that
// carry only a name, and ScriptableObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// These are empty here: a Sprite, AudioClip or AnimationClip carries no texture, samples,
    /// length or curves, unlike Unity's.
    /// </summary>
    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public sealed class AnimationClip : Object
    {
    }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public AnimationClip this[string name]
        {
            get { return overrides.TryGetValue(name, out AnimationClip clip) ? clip : null; }
            set { overrides[name] = value; }
        }
    }
}
