/*
 * Enemy avatar that drives a single Animator. Awake swaps in a per-instance override controller so
 * SetAvatar can replace the "Ide" clip with one from AnimatorManager. Pause and play toggle the
 * Animator, and the item-list overload does nothing.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAvatarEnemy : UIAvatar
{
    AnimatorOverrideController aniOverrControllerEnemy;
    [SerializeField]
    private Animator aniEnemy;
    protected override void Awake()
    {
        base.Awake();
        // Wrapping the controller and assigning it back lets this instance replace clips without
        // changing the base controller.
        aniOverrControllerEnemy = new AnimatorOverrideController(aniEnemy.runtimeAnimatorController);
        aniEnemy.runtimeAnimatorController = aniOverrControllerEnemy;
    }
    public override void PauseAnimation()
    {
        // Disabling the Animator freezes the enemy on its current pose until PlayAnimation
        // re-enables it.
        aniEnemy.enabled = false;
    }

    public override void PlayAnimation()
    {
        aniEnemy.enabled = true;
    }

    public override void SetAvatar(string avatar)
    {
        try
        {
            // Waits until Awake has built the override controller, so SetAvatar can be called
            // before Awake runs.
            UniTask.WaitUntil(() => aniOverrControllerEnemy != null).ContinueWith(() =>
            {
                aniOverrControllerEnemy["Ide"] = AnimatorManager.GetAnimatorIde(avatar);
            });
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public override void SetAvatar(List<ItemInfoModel> data)
    {
    }
}
