/*
 * Renders a countdown value as a TextMeshPro sprite tag, picking from one of two sprite assets
 * depending on how low the value is.
 */
using TMPro;
using UnityEngine;

public class TxtTimeDown : MonoBehaviour
{
    [SerializeField] private TMP_SpriteAsset[] tMP_SpriteAssets;

    private TextMeshProUGUI txtTime;
    private Animator ani;

    private void Awake()
    {
        ani = GetComponent<Animator>();
        txtTime = GetComponent<TextMeshProUGUI>();
    }

    public void SetTime(int time)
    {

        // Example: 5 renders downYellowNum_5 from the first asset. Any value of 4 or below uses
        // the second asset at 1.5x scale with the Animator running, and that state stays until
        // StopAni resets it.
        if (time > 4)
        {
            txtTime.spriteAsset = tMP_SpriteAssets[0];
            txtTime.text = string.Format("<sprite name=downYellowNum_{0}>", time);
        }
        else
        {
            txtTime.transform.localScale = Vector3.one * 1.5f;
            txtTime.spriteAsset = tMP_SpriteAssets[1];
            ani.enabled = true;
            txtTime.text = string.Format("<sprite name=downRedNum_{0}>", time);
        }

    }

    public void StopAni()
    {
        txtTime.transform.localScale = Vector3.one;
        ani.enabled = false;
    }

}
