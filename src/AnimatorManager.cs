using UnityEngine;

/// <summary>
/// Finds the animation clips of a bot avatar, kept under Resources/Animations/&lt;avatar&gt;/.
/// </summary>
public static class AnimatorManager
{
    public static AnimationClip GetAnimatorIde(string avatar)
    {
        return Resources.Load<AnimationClip>($"Animations/{avatar}/Ide");
    }
}
