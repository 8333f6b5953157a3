/*
 * Fills one leaderboard row with a rank, a user name and a point total, and gives the top three
 * ranks their own badge sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemLeaderBoard : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtRankNumber;
    [SerializeField] private TextMeshProUGUI textUserName;
    [SerializeField] private TextMeshProUGUI textPoint;
    [SerializeField] private Image avatarRankNumber;
    [SerializeField] private Image avatarUser;

    [SerializeField] Sprite rank1;
    [SerializeField] Sprite rank2;
    [SerializeField] Sprite rank3;

    public void SetInfo(int rankNumber, string userName, string userAvatar, int point)
    {
        txtRankNumber.text = rankNumber.ToString();
        textUserName.text = userName;
        textPoint.text = point.ToString();
        // Only ranks 1, 2 and 3 assign a badge. Any other rank leaves avatarRankNumber with
        // whatever sprite it already had.
        if (rankNumber == 1)
        {
            avatarRankNumber.sprite = rank1;
        }
        else if (rankNumber == 2)
        {
            avatarRankNumber.sprite = rank2;
        }
        else if (rankNumber == 3)
        {
            avatarRankNumber.sprite = rank3;
        }
    }
}
