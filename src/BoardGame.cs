/*
 * Runs the match board on the client: an 18 by 8 grid of pooled CellBoard objects whose changes
 * are driven by socket events on "play-bot". Incoming events are parsed, queued on the main thread
 * and handled one at a time by the XuLyNewCell coroutine chain. That chain reads the head of
 * eventQueue, plays its effect, removes it and restarts itself after a short delay. HandleMatches
 * clears matched cells, drops the survivors and spawns refills, then resumes the chain. Turn state
 * flows through SetTurn to the turn frame and the UIInAttack timer, and the client reports turn
 * ends back on "time-match".
 */
using Cysharp.Threading.Tasks;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Cysharp.Threading.Tasks.UniTask;
using SocketIOClient;
using Random = UnityEngine.Random;
using System;
using System.Linq.Expressions;
using UnityEngine.Events;

public class BoardGame : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened board replaces any earlier one here.
    /// </summary>
    public static BoardGame instance;
  
    [HideInInspector]
    public CellBoard[,] allCells = new CellBoard[SO_DONG, SO_COT];
    UIInAttack uiInAttack;
    public const int SO_DONG = 18;
    public const int SO_COT = 8;
    public const int SO_DONG_HIENTHI = 9;
    public const int cell_width = 105;
    public const int cell_height = 105;
    /// <summary>
    /// Distance in local units between neighbouring cells, applied by CreatPosition on both axes.
    /// </summary>
    public const float cellOffset = 108.5f;
    /// <summary>
    /// Lưu trữ tất cả những cục dữ liệu gửi đến
    /// </summary>
    readonly List<JSONNode> eventQueue = new List<JSONNode>();
    public GameObject[] cellPrefabs;
    public Transform tfBoardGame;
    [SerializeField]
    GameObject objAniOtherMove;
    [SerializeField]
    KhungTurnBoard khungYouTurn;
    [SerializeField]
    GameObject objMoreTurn;
    /// <summary>
    /// Last status given to SetTurn; ITEM_SUPPORT_END replays it after an item has put the frame
    /// alone into WAIT_TURN.
    /// </summary>
    public BOARD_STATUS statusTurn = BOARD_STATUS.WAIT_TURN;
    /// <summary>
    /// True while an XuLyNewCell chain is running or pending, which keeps a second chain from
    /// starting; the chain clears it when it finds the queue empty.
    /// </summary>
    public bool IsStartXuLy = false;
    /// <summary>
    /// Counts match events since the last FINISH_TURN or CONTINUE_TURN; from the second one on,
    /// HandleMatches shows a chain explosion carrying this count.
    /// </summary>
    int SoLanNo;
    /// <summary>
    /// Set once a CONTINUE_TURN reports two or more remaining turns, so that a later count of 1 is
    /// announced too; cleared on FINISH_TURN.
    /// </summary>
    bool IsMore2Turn;
    public string opponentPlayerId;
    public string playerID;
    /// <summary>
    /// Until RunGame sets this, events only queue up; OnEnable resets it, so a re-enabled board
    /// waits for RunGame again.
    /// </summary>
    private bool IsRun;
    /// <summary>
    /// Tells CreateRandomStars which side's HUD the stars fly to; updated on turn changes and
    /// time-outs.
    /// </summary>
    public bool IsYourTurn = true;

    void Awake()
    {
        instance = this;
        uiInAttack = GetComponentInParent<UIInAttack>();
    }
    private void OnEnable()
    {
        // Handlers are registered on every enable; OnDisable unregisters play-bot.
        SocketManager.socket.On("play-bot", OnPlay_Bot);
        SocketManager.socket.On("time-match", OnTimeMatch);
        IsRun = false;
    }
    public void RunGame()
    {
        IsRun = true;
        // Claiming the flag here keeps an event arriving meanwhile from starting a second chain;
        // the chain started below also handles whatever was queued before the board ran.
        IsStartXuLy = true;
        playerID = SocketManager.socket.Id;
        if (uiInAttack == null)
        {
            uiInAttack = FindObjectOfType<UIInAttack>();
        }
        StartCoroutine(XuLyNewCell(0.5f));
    }
    void OnPlay_Bot(SocketIOResponse response)
    {
        // Parsed on the socket thread; only element 0 of the payload array is kept.
        var data = JSON.Parse(response.ToString())[0];
        // The list and IsStartXuLy are touched only on the main thread, where the chain reads them.
        UnityThread.executeInUpdate(() =>
        {
            eventQueue.Add(data); // thêm dl dc gửi đến vào 1 list 
            // A chain starts only if none is active; otherwise the running chain reaches this
            // event in turn. Before RunGame the flag is set but nothing starts, and RunGame starts
            // the chain later.
            if (!IsStartXuLy)
            {
                IsStartXuLy = true;
                if (IsRun)
                {
                    StartCoroutine(XuLyNewCell(0.5f));
                }
            }
        });
    }

    public void CreateBoard(int[,] data)
    {
        // data must hold at least SO_DONG by SO_COT entries, each a valid index into cellPrefabs.
        // Old cells and every child of tfBoardGame are hidden first, so pooled objects from an
        // earlier board don't stay visible.
        for (int i = 0; i < SO_DONG; ++i)
            for (int j = 0; j < SO_COT; ++j)
            {
                allCells[i, j]?.Hide();
            }
        foreach (Transform tf in tfBoardGame)
        {
            tf.gameObject.SetActive(false);
        }

        for (int i = 0; i < SO_DONG; i++)
        {
            for (int j = 0; j < SO_COT; j++)
            {
                TaoCandy(i, j, data[i, j]); //tạo candy cho toàn bộ cục kẹo trên board bằng các giá trị lưu trên mảng 2 chiều data
            }
        }
        // A freshly built board always opens on the local player's turn.
        SetTurn(BOARD_STATUS.YOUR_TURN);
    }
    /// <summary>
    /// statusTurn and the frame change together; only WAIT_TURN also stops the turn timer.
    /// </summary>
    public void SetTurn(BOARD_STATUS status)
    {
        statusTurn = status;
        khungYouTurn.SetTurn(status);
        if (status == BOARD_STATUS.WAIT_TURN)
        {
            uiInAttack.StopCountTime();

        }
    }
    /// <summary>
    /// Each call handles at most one event. The head of eventQueue stays in place while it plays,
    /// and the branch handling it (or HandleMatches, for match events) removes it and starts the
    /// next call, so events run strictly in arrival order. With an empty queue, the chain ends by
    /// clearing IsStartXuLy.
    /// </summary>
    IEnumerator XuLyNewCell(float timedelay = 0)
    {
        if (timedelay > 0)
        {
            yield return new WaitForSeconds(timedelay);
        }
        if (eventQueue.Count > 0)
        {
            var data = eventQueue[0]; //Copy cục dữ liệu đầu tiên trong danh sách dữ liệu nhận được

           
            // Effect bookkeeping is updated from every event's playerStatus before its type is
            // looked at.
            HieuUngManager.instance.CheckRemove(data["playerStatus"]);
          
            Debug.Log(data);
            var actor = data["data"]["actor"]; // người gửi dữ liệu

           

            switch (data["type"].Value)
            {
                case "MATCHES":
                    // SoLanNo goes up before HandleMatches reads it, so the first cascade of a
                    // turn gives 1 (no chain explosion) and the second gives 2.
                    SoLanNo++;
                    AudioManager.instance.Play("explodechess");
                    // HandleMatches removes this event and continues the chain itself after the
                    // cells fall and refill.
                    StartCoroutine(HandleMatches(data));
                    // Runs once HandleMatches reaches its first wait: after the matched cells are
                    // hidden, but before the survivors fall and refills appear.
                    uiInAttack.AddDataHP_MP_Attack(data["playerStatus"]);
                    break;
                case "FINISH_TURN":

                    SoLanNo = 0;
                    IsMore2Turn = false;
                    var end = false;
                    // If any player's health is zero or less, no turn switch or finish report
                    // happens, but the event is still removed and the chain continues.
                    foreach (var playerID in data["playerStatus"].Keys)
                    {
                        if (data["playerStatus"][playerID]["health"] <= 0)
                        {
                            end = true;
                            break;
                        }
                    }

                    if (!end)
                    {
                        // When the actor isn't the local player, the board switches to YOUR_TURN
                        // after 0.2 s. When it is, FINISH_TURN is reported and the board switches
                        // to OTHER_TURN.
                        if (actor != playerID)
                        {
                            yield return new WaitForSeconds(0.2f);
                            SetTurn(BOARD_STATUS.YOUR_TURN);
                            IsYourTurn = true;

                             if (actor == "BOT")
                                    {
                                        EmitFinishTurn();
                                    }
                        }

                     

                        else
                        {
                            EmitFinishTurn();
                            SetTurn(BOARD_STATUS.OTHER_TURN);
                            IsYourTurn = false;
                        }
                    }

                    eventQueue.RemoveAt(0);
                    // The turn timer restarts for every FINISH_TURN, including one where a player
                    // has run out of health.
                    uiInAttack.CountTime();
                    StartCoroutine(XuLyNewCell(0.2f));
                    break;
                case "CONTINUE_TURN":
                    {

                        SoLanNo = 0;

                        // Mirrors FINISH_TURN with the sides reversed: another actor gives
                        // OTHER_TURN after 0.5 s, and the local actor gives YOUR_TURN.
                        if (actor != playerID)
                        {
                            yield return new WaitForSeconds(0.5f);
                            SetTurn(BOARD_STATUS.OTHER_TURN);
                            IsYourTurn = false;
                            if (actor == "BOT")
                            {
                                EmitCountinueTurn();
                            }
                        }
                        else
                        {
                            SetTurn(BOARD_STATUS.YOUR_TURN);
                            IsYourTurn = true;
                            EmitCountinueTurn();
                        }
                        // Example: remainingTurn 3 shows 3 and sets IsMore2Turn, and a later 1
                        // then shows 1. A 1 with no earlier count of 2 or more since FINISH_TURN
                        // shows nothing, and 0 never shows.
                        var remainingTurn = (int)data["data"]["remainingTurn"];

                        if (remainingTurn == 1)
                        {
                            if (IsMore2Turn)
                            {
                                ShowMoreTurn(remainingTurn);
                            }
                        }
                        else if (remainingTurn >= 2)
                        {
                            IsMore2Turn = true;
                            ShowMoreTurn(remainingTurn);
                        }
                        eventQueue.RemoveAt(0);
                        uiInAttack.CountTime();
                        StartCoroutine(XuLyNewCell(0.25f));
                    }
                    break;
                case "BOT_MOVE":
                    {
                        uiInAttack.StopCountTime();
                        // BOT_MOVE carries its move at the top level, whereas INVALID_MOVE nests
                        // it under data.
                        var cmdDataObject = data["move"];
                        var row1 = (int)cmdDataObject["row1"];
                        var col1 = (int)cmdDataObject["col1"];
                        var row2 = (int)cmdDataObject["row2"];
                        var col2 = (int)cmdDataObject["col2"];
                        CreateAniOtherMove(row1, col1, row2, col2);
                        eventQueue.RemoveAt(0);
                        // The arrow from the first cell toward the second stays for 0.2 s, then
                        // the two cells trade places.
                        yield return new WaitForSeconds(0.2f);
                        HideAniOtherMove();
                        SwapCellBot(row1, col1, row2, col2);

                        StartCoroutine(XuLyNewCell(0.2f));
                    }

                    break;
                case "INVALID_MOVE":
                    {
                        Debug.Log(data);
                        var row1 = (int)data["data"]["move"]["row1"];
                        var col1 = (int)data["data"]["move"]["col1"];
                        var row2 = (int)data["data"]["move"]["row2"];
                        var col2 = (int)data["data"]["move"]["col2"];
                        // A swap of the same two cells is its own inverse, so any earlier swap of
                        // this pair is undone.
                        SwapCellBot(row1, col1, row2, col2);
                        yield return new WaitForSeconds(0.2f);

                        eventQueue.RemoveAt(0);
                        StartCoroutine(XuLyNewCell(0.25f));
                    }
                    break;
                case "END_MATCH":
                    {
                        // This branch neither removes the event nor starts another call, so
                        // processing stops after the match ends.
                        SetTurn(BOARD_STATUS.WAIT_TURN);
                        uiInAttack.StopCountTime();
                        // endInfo is keyed by player id; only the local player's entry is read,
                        // and a status of "win" picks the win popup.
                        var infoDataObject = data["data"]["endInfo"][playerID];
                        Debug.Log(data["data"]["endInfo"][playerID]);
                        bool isWin=( infoDataObject["status"]== "win"); // người chơi thắng ?
                        PoolManager.instance.CreateAniEndGame(isWin, PopupManager.instance.transform);
                        // The result popup opens 1 s after the end animation is created.
                        yield return new WaitForSeconds(1f);
                        if (isWin)
                        {
                            WinGame(infoDataObject);
                        }
                        else
                        {
                            LosedGame();
                        }
                        // RefreshCharacter runs after WinGame has already added the gold and
                        // experience.
                        CharacterManager.instance.RefreshCharacter();
                        UIMain.instance.SetUI();

                    }
                    break;
                case "SKILL_TRIGGER_START":
                  

                    {
                        // An error payload only shows its message. Otherwise the coroutine polls
                        // once per frame until SkillManager reports the skill animation ended,
                        // then continues with no delay.
                        if (data.HasKey("error"))
                        {
                            ObjThongBaoDungVatPham.instance.SetContent((string)data["message"]);
                        }
                        else
                        {
                                
                            SkillManager.instance.CreateSkill((string)data["name"], data["matches"], (string)data["from"]);
                            while (!SkillManager.IsEndAniSkill)
                            {
                                yield return null;
                            }
                        }
                    }
                   
                    eventQueue.RemoveAt(0);
                    StartCoroutine(XuLyNewCell());
                    break;
                case "SKILL_TRIGGER":
                    // A skill with matches goes through HandleMatches, which removes the event and
                    // continues the chain.
                    if (data.HasKey("matches"))
                    {
                        SoLanNo++;
                        StartCoroutine(HandleMatches(data));
                        uiInAttack.AddDataHP_MP_Attack(data["playerStatus"]);
                    }
                    else
                    {
                        // Without matches only the HP and MP figures change, so the board moves on
                        // after 0.25 s.
                        uiInAttack.AddDataHP_MP_Attack(data["playerStatus"]);
                        eventQueue.RemoveAt(0);
                        StartCoroutine(XuLyNewCell(0.25f));
                    }
                    
                    break;
                case "SKILL_TRIGGER_END":


                    eventQueue.RemoveAt(0);
                    StartCoroutine(XuLyNewCell(0.2f));
                    break;
                case "ITEM_SUPPORT_START":

                    // An error only shows its message. Otherwise the item's effects are registered
                    // for its user, and the bag count is refreshed only when the local player used
                    // it. The frame alone goes into WAIT_TURN, leaving statusTurn unchanged.
                    if (data.HasKey("error"))
                    {
                        ObjThongBaoDungVatPham.instance.SetContent((string)data["message"]);
                    }
                    else
                    {
                        var from = (string)data["from"];
                        HieuUngManager.instance.Add(from, data["playerStatus"][from]["itemSupportsUsing"]);
                        if (from == playerID)
                        {
                            uiInAttack.bagItems.SetNumberItemSupports(data["playerStatus"][from]["itemSupports"]);
                        }
                        uiInAttack.AddDataHP_MP_Attack(data["playerStatus"]);
                        khungYouTurn.SetTurn( BOARD_STATUS.WAIT_TURN);
                    }

                    eventQueue.RemoveAt(0);
                    StartCoroutine(XuLyNewCell(0.2f));
                    break;
                case "ITEM_SUPPORT_END":

                    // Replays the status stored before the item, bringing the frame back from
                    // WAIT_TURN; if the stored status is itself WAIT_TURN, this also stops the
                    // timer.
                    SetTurn(statusTurn);
                    eventQueue.RemoveAt(0);
                    StartCoroutine(XuLyNewCell(0.2f));
                    break;
                default:
                    Debug.LogError(data);
                    
                    break;
            }
        }
        else
        {
            // Empty queue: the chain ends here, and the next OnPlay_Bot starts a new one.
            IsStartXuLy = false;
        }

    }
    /// <summary>
    /// Opens the result popup in its lose state; closing it leaves the battle UI and calls
    /// SetPrevMove, where a win calls SetNextMove.
    /// </summary>
    void LosedGame()
    {
        UIThangTran uiThangTran = PopupManager.instance.CreateObj<UIThangTran>("UIThangTran", "Prefabs/InAttack/", false);
        uiThangTran.SetLose();
        uiThangTran.AddActionClose(() =>
        {
            uiInAttack.Close();
            UIMain.instance.SetUI();
            AudioManager.instance.Play("Intro");
            MapFollowPlayer.instance.SetPrevMove();
        });
    }
    /// <summary>
    /// Each collectedItems element becomes one ItemInfoModel, carrying its type, level avatar,
    /// level number and quantity.
    /// </summary>
    void WinGame(JSONNode infoDataObject)
    {
        var gold = (int)infoDataObject["gold"];
        var exp = (int)infoDataObject["experience"];
        var itemRewards = infoDataObject["collectedItems"].Linq.Select(item =>
            new ItemInfoModel
            {
                Item = new ItemModel { Type = item.Value["item"]["type"] },
                LevelItemInfo = new LevelItemInfo { Avatar = item.Value["item_level_info"]["avatar"], Level_number = (int)item.Value["item_level_info"]["level_number"] },
                Quantity = (int)item.Value["quantity"]
            }
        ).ToArray();
        UIThangTran uiThangTran = PopupManager.instance.CreateObj<UIThangTran>("UIThangTran", "Prefabs/InAttack/", false);
        uiThangTran.SetWin(gold, exp, itemRewards);
        uiThangTran.AddActionClose(() =>
        {
            uiInAttack.Close();
            UIMain.instance.SetUI();
            AudioManager.instance.Play("Intro");
            MapFollowPlayer.instance.SetNextMove();
        });
        //gold
        //Exp
        CharacterManager.instance.GetCharacter().Gold += gold;
        CharacterManager.instance.GetCharacter().Experience += exp;
    }
    /// <summary>
    /// matches is an array of groups, each an array of {r, c} cells; a cell listed twice is cleared
    /// only once, because its slot is null the second time. Timing: cells hide at once, fall after
    /// 0.3 s, refills appear 0.2 s later, and the next event is taken 0.5 s after that.
    /// </summary>
    IEnumerator HandleMatches(JSONNode data)
    {
        var IsDamge = false;

        for (int idArray = 0; idArray < data["matches"].AsArray.Count; idArray++)
        {
            var matchGroup = data["matches"][idArray];
            var matchGroupLength = matchGroup.AsArray.Count;

            for (int i = 0; i < matchGroupLength; i++)
            {
                var matchedCell = matchGroup[i];
                int dong = (int)matchedCell["r"];
                int cot = (int)matchedCell["c"];

               
                try
                {
                    if (allCells[dong, cot] != null)
                    {
                        // One DAMAGE or BLOOD_ATTACK cell anywhere in the event is enough to play
                        // the attack animation, and it plays only once.
                        if (!IsDamge)
                        {
                            if (allCells[dong, cot].cellType == CELL_TYPE.DAMAGE || allCells[dong, cot].cellType == CELL_TYPE.BLOOD_ATTACK)
                            {
                                IsDamge = true;
                            }
                        }
                        allCells[dong, cot].Hide();
                        if (SoLanNo > 1)
                        {
                            CircularExplosion.instance.CreateCircularExplosion(allCells[dong, cot].transform.localPosition, SoLanNo);
                        }
                        // Stars fly toward the HUD of the side that IsYourTurn names.
                        CircularExplosion.instance.CreateRandomStars(allCells[dong, cot].transform.localPosition, IsYourTurn, allCells[dong, cot].cellType);

                       
                        // The cleared slot marks a gap for the falling pass below to close.
                        allCells[dong, cot] = null;
                    }
                }
                catch (System.Exception e)
                {
                    // An index outside the grid lands here; the coordinates are logged, and the
                    // remaining cells are still cleared.
                    Debug.LogError(e);
                    Debug.Log(dong);
                    Debug.Log(cot);
                }
            }
        }
        if (IsDamge)
        {
            uiInAttack.PlayAniAttack(IsYourTurn);
        }
        yield return new WaitForSeconds(.3f);
        // Each column is scanned from row 0 upward while counting empty slots, and each cell found
        // moves down by the number of gaps below it. Example: rows 2 and 3 are cleared, so row 4
        // goes to 2, row 5 to 3, and the top two slots stay empty for refills.
        int soFrameBienDiChuyen = 0;
        for (int cot = 0; cot < SO_COT; ++cot)
        {
            for (int dong = 0; dong < SO_DONG; ++dong)
            {
                if (allCells[dong, cot] == null)
                {
                    soFrameBienDiChuyen++;
                }
                else if (soFrameBienDiChuyen > 0)
                {
                    // The cell moves by its own row index; UpdateViTri writes it into its new slot,
                    // and its old slot is cleared.
                    allCells[dong, cot].row -= soFrameBienDiChuyen;
                    allCells[dong, cot].UpdateViTri();
                    // Cleared only after UpdateViTri, which is reached through this slot; the scan
                    // has already passed the emptied slot, so it isn't counted as a gap.
                    allCells[dong, cot] = null;
                }
            }
            soFrameBienDiChuyen = 0;
        }
        yield return new WaitForSeconds(.2f);
        // Each refill creates a fresh cell at its slot, overwriting whatever is there; t picks the
        // prefab in cellPrefabs.
        if (data.HasKey("refillItems"))
        {
            for (int i = 0; i < data["refillItems"].AsArray.Count; ++i)
            {
                var refillCell = data["refillItems"][i];
                int dong = (int)refillCell["r"];
                int cot = (int)refillCell["c"];
                int cellType = (int)refillCell["t"];
                TaoCandy(dong, cot, cellType);
            }
        }

        // Match events leave the queue only here, after refilling.
        eventQueue.RemoveAt(0);
        StartCoroutine(XuLyNewCell(.5f));
    }
    void ShowMoreTurn(int turn)
    {
        // Each call takes an object from the pool and centres it on the board.
        MoreTurn obj = PoolManager.instance.CreateObj("MoreTurn", objMoreTurn, transform).GetComponent<MoreTurn>();
        obj.transform.localPosition = Vector3.zero;
        obj.SetTurn(turn);
    }
    void CreateAniOtherMove(int row1, int col1, int row2, int col2)
    {
        GameObject obj = PoolManager.instance.CreateObj("objAniOtherMove", objAniOtherMove, tfBoardGame);
        obj.transform.localPosition = CreatPosition(row1, col1) ;
        obj.transform.SetAsLastSibling();
        // The angle is Atan2(col2 - col1, row1 - row2): a move one column right gives 90 degrees,
        // and a move one row down (row2 = row1 - 1) gives 0.
        obj.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(col2 - col1, row1 - row2) * Mathf.Rad2Deg);
    }
    private void HideAniOtherMove()
    {
        PoolManager.instance.Hide("objAniOtherMove");
    }
    /// <summary>
    /// Swaps the cells' row and column and their positions; UpdateViTri writes each cell into its
    /// new allCells slot.
    /// </summary>
    private void SwapCellBot(int dong, int cot, int dong2, int cot2)
    {
        // The first cell is saved before the second is written into its slot, since that write
        // replaces the reference held in allCells.
        var saveCell = allCells[dong, cot];

        allCells[dong2, cot2].SetValue(dong, cot); 
        allCells[dong2, cot2].UpdateViTri();

        saveCell.SetValue(dong2, cot2);
        saveCell.UpdateViTri();

    }
    /// <param name="dong">cell row number in allCells</param>
    /// <param name="cot">cell col number in allCells</param>
    GameObject TaoCandy(int dong, int cot, int cellType)
    {
        // The pool key is the cell type's number as text, so each type reuses its own objects;
        // cellType must be a valid index into cellPrefabs.
        var obj = PoolManager.instance.CreateObj(cellType.ToString(), cellPrefabs[cellType], tfBoardGame);

        obj.transform.SetParent(tfBoardGame);

        obj.transform.localPosition = CreatPosition(dong, cot);
        obj.SetActive(true);
        CellBoard cell = obj.GetComponent<CellBoard>();
        cell.SetValue(dong, cot);
        // Overwrites the slot without hiding any cell already there.
        allCells[dong, cot] = cell;

        return obj;
    }
    //tạo vị trí cho candy theo hàng và cột
    public Vector2 CreatPosition(int dong, int cot)
    {
        // Column maps to x and row to y; for example, row 2, column 3 gives (325.5, 217).
        return new Vector2(cot, dong) * cellOffset;
    }

    void OnTimeMatch(SocketIOResponse response)
    {
        // Only TIME_OUT events act; the player flagged inTurn decides whose turn follows.
        var data = JSON.Parse(response.ToString());
        if (data[0]["type"].Value == "TIME_OUT")
        {
            Debug.Log("Time out:" + response.ToString());
            var playerStatus = data[0]["playerStatus"];
            var playerInTurn= playerStatus.Linq.Where(element=>element.Value["inTurn"]==true).First();
            // UI changes are deferred to the main thread, and time-outs bypass eventQueue
            // entirely.
            UnityThread.executeInUpdate(()=>{
                
                    HieuUngManager.instance.CheckRemove(playerStatus);
                    uiInAttack.AddDataHP_MP_Attack(playerStatus);
                    Debug.Log("Time out:" + playerInTurn.Key);
                    IsYourTurn = playerInTurn.Key == playerID;
                    if (playerInTurn.Key != playerID)
                    {
                        uiInAttack.CountTime();
                        SetTurn(BOARD_STATUS.OTHER_TURN);

                    }
                    else
                    {
                        uiInAttack.CountTime();
                        SetTurn(BOARD_STATUS.YOUR_TURN);
                    }
            });
        }
    }
    /// <summary>
    /// Sent for FINISH_TURN events whose actor is the local player, and for those with the BOT
    /// actor.
    /// </summary>
    void EmitFinishTurn()
    {
        var jsonData = new JSONObject();
        jsonData["type"] = "FINISH_TURN";

        SocketManager.socket.EmitStringAsJSON("time-match", jsonData.ToString());
    }
    /// <summary>
    /// Sent for CONTINUE_TURN events whose actor is the local player or BOT.
    /// </summary>
    void EmitCountinueTurn()
    {
        var jsonData = new JSONObject();
        jsonData["type"] = "COUNTINUE_TURN";

        SocketManager.socket.EmitStringAsJSON("time-match", jsonData.ToString());
    }
    /// <summary>
    /// Unregisters play-bot, deactivates the remaining cells and drops queued events.
    /// </summary>
    private void OnDisable()
    {
        SocketManager.socket.Off("play-bot");
        foreach (var allCell in allCells)
        {
            if (allCell != null)
            {
                allCell.gameObject.SetActive(false);
            }
        }
        eventQueue.Clear();
    }
}
