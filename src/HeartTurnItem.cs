/*
 * One heart icon that swaps between on and off sprites from SpriteManager, and can play an
 * animation only while it is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartTurnItem : MonoBehaviour
{
    [SerializeField]
    private Animator ani;
    [SerializeField]
    private GameObject objAni;
    [SerializeField]
    private Image avatarHeart;
    private bool IsOn;

    private void Awake()
    {
        // Replaces any serialized Animator with the one on this object.
        ani = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        objAni.SetActive(false);
    }

    public void SetOn()
    {
        IsOn = true;
        avatarHeart.sprite = SpriteManager.instance.sHeartOn;
    }

    public void SetOff()
    {
        IsOn = false;
        avatarHeart.sprite = SpriteManager.instance.sHeartOff;
        objAni.SetActive(false);
    }

    public void RunAni()
    {
        // Hearts that are off never animate; SetOff also hides the animation object.
        if (!IsOn)
            return;
        objAni.SetActive(true);
        ani.enabled = true;
    }

    public void StopAni()
    {
        objAni.SetActive(false);
        ani.enabled = false;
    }
}
