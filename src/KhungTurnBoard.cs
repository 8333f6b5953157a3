/*
 * Shows turn changes on the board frame: SetTurn records the status and fires the animator trigger
 * for YOUR_TURN or OTHER_TURN. StopAni then disables the animator and leaves the frame green or
 * red according to that status.
 */
using UnityEngine;
using UnityEngine.UI;

public class KhungTurnBoard : MonoBehaviour
{
    Animator aniKhungBoard;
    Image imgKhung;
    BOARD_STATUS board_status;

    private void Awake()
    {
        imgKhung = GetComponent<Image>();
        aniKhungBoard = GetComponent<Animator>();
    }
    public void StopAni()
    {
        aniKhungBoard.enabled = false;
        // Any other status keeps the current colour.
        switch (board_status)
        {
            case BOARD_STATUS.YOUR_TURN:
                imgKhung.color = Color.green;
                break;
            case BOARD_STATUS.OTHER_TURN:
                imgKhung.color = Color.red;
                break;
            default:
                break;
        }
    }
    public void SetTurn(BOARD_STATUS status)
    {
        board_status = status;
        aniKhungBoard.enabled = true;
        // WAIT_TURN fires no trigger but still enables the animator.
        switch (status)
        {
            case BOARD_STATUS.YOUR_TURN: //ĐẾN LƯỢT BẠN-người chơi
                aniKhungBoard.SetTrigger("you_turn");
                break;
            case BOARD_STATUS.OTHER_TURN: //đến lượt đối thủ
                aniKhungBoard.SetTrigger("other_turn");
                break;
            default:
                break;
        }
    }
}
