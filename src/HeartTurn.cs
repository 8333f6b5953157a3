/*
 * Shows the player's hearts and a countdown to the next one. SetInfo lights the first turn hearts.
 * Below five hearts, it sets the remaining time from a parsed timestamp and registers
 * SetTimeCountDown with TimemerManager, which then calls it to tick the time down. When the
 * countdown reaches zero, the callback unregisters itself and hides the timer.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeartTurn : MonoBehaviour
{
    [SerializeField]
    private List<HeartTurnItem> listHeart = new List<HeartTurnItem>();
    [SerializeField]
    private GameObject objTimeAddHeart;
    [SerializeField]
    private TextMeshProUGUI txtTimeAddHeart;
    private TimeSpan remainingTime = TimeSpan.Zero;
    private float timeAnimation = 4f;
    private bool IsOn;

    public void SetInfo(int turn, string timeAddHeart)
    {
        // turn is expected to be at most listHeart.Count because the loop indexes directly; with
        // five hearts and turn 3, items 0–2 are set on and items 3–4 off.
        for (int i = 0; i < turn; i++)
        {
            listHeart[i].SetOn();
        }

        for (int i = turn; i < listHeart.Count; i++)
        {
            listHeart[i].SetOff();
        }

        if (turn < 5)
        {
            // An empty timestamp keeps whatever remainingTime was left from the previous call.
            if (!string.IsNullOrEmpty(timeAddHeart))
            {
                remainingTime = DateTime.Parse(timeAddHeart) - DateTime.Now;
            }

            txtTimeAddHeart.text = remainingTime.ToMM_ss();
            TimemerManager.instance.AddAction(SetTimeCountDown);
            objTimeAddHeart.SetActive(true);
        }
        else
        {
            SetTimeCountDown();
        }
    }

    private void SetTimeCountDown()
    {
        // Each call subtracts TimemerManager.OneSecond and then refreshes the text.
        remainingTime = remainingTime - TimemerManager.OneSecond;
        txtTimeAddHeart.text = remainingTime.ToMM_ss();
        // At zero or below, the time is clamped to zero and the callback unregisters itself so it
        // stops ticking.
        if (remainingTime.TotalSeconds <= 0)
        {
            remainingTime = TimeSpan.Zero;
            TimemerManager.instance.RemoveAction(SetTimeCountDown);
            objTimeAddHeart?.SetActive(false);
        }
    }
}
