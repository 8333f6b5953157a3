/*
 * A swappable board cell: during the player's turn a swipe swaps it with the adjacent cell in
 * BoardGame.allCells, sends the move as "play-bot" over the socket and sets the board to
 * WAIT_TURN. Both cells then glide to their new positions in Update until they snap into place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SimpleJSON;
using TMPro;

public class CellBoard : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Screen position recorded on pointer down; compared with the release point to get the swipe
    /// direction.
    /// </summary>
    private Vector2 posStartTouch = Vector2.zero;
    private Vector2 targetPosition = Vector2.zero;

    public int row;
    public int colum;
    private CellBoard otherCell;
    private BoardGame boardGame;


    public bool IsMove;

    public CELL_TYPE cellType;

    public RectTransform rectAvatar;

    [SerializeField] private GameObject cellAnimation;
    void Start()
    {
        boardGame = BoardGame.instance;
    }

    public void SetValue(int row, int colum)
    {
        this.row = row;
        this.colum = colum;
    }


    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves a pooled animation at this cell's local position before deactivating the cell.
    /// </summary>
    public void Hide()
    {
        var go = PoolManager.instance.CreateObj(cellAnimation.name,cellAnimation,BoardGame.instance.tfBoardGame);
        go.transform.localPosition = this.transform.localPosition;
     
        this.gameObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (boardGame.statusTurn != BOARD_STATUS.YOUR_TURN) return;

        posStartTouch = eventData.position;

        this.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Left empty; implementing IDragHandler is what lets the event system deliver OnEndDrag to
    /// this object.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (boardGame.statusTurn != BOARD_STATUS.YOUR_TURN) return;

        // Angle from the reversed swipe vector to +x: a rightward swipe gives about ±180, leftward
        // 0, upward +90 and downward -90, in screen coordinates. Diagonal swipes between the
        // ranges are ignored.
        float angle = Vector2.SignedAngle(posStartTouch - eventData.position, new Vector2(1, 0));
        if ((angle >= 150 && angle <= 180) || (angle >= -180 && angle <= -150))
        {
            // Swipe right: swap with the next column, if one exists. E.g. this at (2,3) becomes
            // (2,4), the neighbour (2,3), and the emitted move is row1=2, col1=4, row2=2, col2=3.
            if (colum + 1 < BoardGame.SO_COT)
            {
                otherCell = boardGame.allCells[row, colum + 1];
                otherCell.colum--;
                colum++;
                otherCell.UpdateViTri();
                this.UpdateViTri();
                EmitPlayBot(row, colum, row, otherCell.colum);
            }
        }
        else if (angle >= -30 && angle <= 30)
        {
            if (colum - 1 >= 0)
            {
                otherCell = boardGame.allCells[row, colum - 1];
                otherCell.colum++;
                colum--;
                otherCell.UpdateViTri();
                this.UpdateViTri();
                EmitPlayBot(row, colum, row, otherCell.colum);
            }
        }
        else if (angle >= 60 && angle <= 120)
        {
            // Upward swipe: swap with row + 1, bounded by BoardGame.SO_DONG_HIENTHI.
            if (row + 1 < BoardGame.SO_DONG_HIENTHI)
            {
                otherCell = boardGame.allCells[row + 1, colum];
                otherCell.row--;
                row++;
                otherCell.UpdateViTri();
                this.UpdateViTri();
                EmitPlayBot(row, colum, otherCell.row, colum);

            }
        }
        else if (angle <= -60 && angle >= -120)
        {
            if (row - 1 >= 0)
            {
                otherCell = boardGame.allCells[row - 1, colum];
                otherCell.row++;
                row--;
                otherCell.UpdateViTri();
                this.UpdateViTri();
                EmitPlayBot(row, colum, otherCell.row, colum);

            }
        }

    }

    /// <summary>
    /// Sends both cells' new indexes, this cell first, then blocks further swipes by setting the
    /// turn to WAIT_TURN.
    /// </summary>
    void EmitPlayBot(int dong,int cot,int dong2,int cot2)
    {
        JSONObject move = new JSONObject();

        JSONObject data = new JSONObject();
        data["row1"] = dong;
        data["col1"] = cot;
        data["row2"] = dong2;
        data["col2"] = cot2;  

        move["move"] = data;

        SocketManager.socket.EmitStringAsJSON("play-bot", move.ToString());
        boardGame.SetTurn(BOARD_STATUS.WAIT_TURN);
    }

    /// <summary>
    /// Claims the allCells slot at the current indexes and starts gliding there; both swapped cells
    /// call it, each taking its own new slot.
    /// </summary>
    public void UpdateViTri()
    {
        if (boardGame.allCells[row, colum] != this)
        {
            boardGame.allCells[row, colum] = this;
        }

        targetPosition = boardGame.CreatPosition(row, colum);
        IsMove = true;
    }

    private void Update()
    {
        if (!IsMove) return;

        if (Vector2.Distance(this.transform.localPosition, targetPosition) < 0.1f)
        {
            this.transform.localPosition = targetPosition;
            IsMove = false;
        }
        else
        {
            // Moves at 2000 local units per second; the 0.1 snap above ends the glide exactly on
            // target.
            this.transform.localPosition = Vector2.MoveTowards(this.transform.localPosition, targetPosition, Time.deltaTime * 2000f);
        }
    }
}
