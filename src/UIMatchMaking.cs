/*
 * Matchmaking popup driving a socket flow: PostFindMatch emits find-match, match-found shows Skip
 * and Join, join-match carries the lobby countdown, select-support-item shares both players' buff
 * items, and start-match goes on to the battle screen. Handlers queue their UI changes through
 * UnityThread to run in Update or LateUpdate. Room id, opponent id and match info from match-found
 * are kept in fields and read later for joining, cancelling and building the battle UI. Support
 * items can be picked from inventory until the countdown reaches 5, when choices are locked and
 * sent and the battle screen opens 4.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Cysharp.Threading.Tasks;
using TMPro;
using System;
using System.Linq;
using Proyecto26;
using Common;
using RSG;
using SocketIOClient;

public class UIMatchMaking : PopupBasic
{
    public static UIMatchMaking instance;
    [SerializeField] UIAvatarPlayer avatarPlayer;
    [SerializeField] UIAvatarPlayer avatarPlayerEnemy;
    [SerializeField] UIAvatar avatarEnemy;

    [SerializeField] Button btnSkip;
    [SerializeField] Button btnJoin;
    [SerializeField] GameObject _btnStartMatch;
    [SerializeField] TextMeshProUGUI _txtTime;

    [SerializeField] private ItemBuffInMatchs _playerBuffItems;
    [SerializeField] private ItemBuffInMatchs _opponentBuffItems;
    [SerializeField] ScrollRect scrollKhoItem;
    [SerializeField] GameObject _objItemKhoBuffMatchInstall;

    /// <summary>
    /// Stays empty until a match is found, which EmitCancelMatch checks before cancelling.
    /// </summary>
    string _roomId;
    string _opponentPlayerId; // playerIds [index] != playerId ==> opponentPlayerId
    /// <summary>
    /// Set when the countdown reaches 5; from then on, inventory clicks no longer add buffs.
    /// </summary>
    bool blockedAddItemBuff;

    /// <summary>
    /// Match info from the latest match-found event; its mode decides bot or human, and
    /// CreateUIInAttack reads both players' health and mana from it.
    /// </summary>
    public JSONNode _data_matchInfo;
    /// <summary>
    /// Avatar shown for a bot opponent, replaced by botInfo.avatar when a bot match is found.
    /// </summary>
    private string _avatarBot = "Ech";
    private string _opponentName = "";

    private void Awake()
    {
        instance = this;
        // Button listeners are added once here, while the socket handlers are registered on every
        // enable.
        btnSkip.onClick.AddListener(OnClickSkip);
        btnSkip.gameObject.SetActive(false);
        btnJoin.onClick.AddListener(OnClickJoin);
        btnJoin.gameObject.SetActive(false);
    }

    void CallNextCotTruyen()
    {
        MapFollowPlayer.instance.SetNextMove();
    }

    protected void OnEnable()
    {
        // Registered on each enable so the popup receives the matchmaking events while it is
        // shown.
        SocketManager.socket.On("match-found", OnMatchFound);
        SocketManager.socket.On("join-match", OnJoinMatch);
        SocketManager.socket.On("select-support-item", OnSelectSupportItem);
        SocketManager.socket.On("cancel-join-match", OnCancelMatchFound);
        SocketManager.socket.On("start-match", OnStartMatch);

        HideOpponentItems();
        SetAvatar();
        LoadItemKho();
        _btnStartMatch.SetActive(false);
        _txtTime.text = "";
        // Reset so a reopened popup accepts item picks again.
        blockedAddItemBuff = false;

        btnClose.gameObject.SetActive(true);
    }

    public void PostFindMatch()
    {
        SocketManager.socket.EmitStringAsJSON("find-match", new JSONObject() {
            ["characterId"] = CharacterManager.instance.GetCharacter().CharacterId,
        }.ToString());
        // After emit end
        // Set client machine to find match
        SetAvatarEnemy();
    }


    /// <summary>
    /// Each support item becomes a pooled button; a click hides it and puts the item in the first
    /// empty player slot, and is ignored once choices are locked or all slots are full.
    /// </summary>
    public void AddItemKhoBuff(string id, string avatar, int soluong)
    {
        ItemKhoBuffMatch item = PoolManager.instance.CreateObj("ItemKhoBuffMatch", _objItemKhoBuffMatchInstall, scrollKhoItem.content).GetComponent<ItemKhoBuffMatch>();
        item.SetInfo(avatar,soluong); 
        item.Show();
        item.AddActionClick(() =>
        {
            if (blockedAddItemBuff || _playerBuffItems.IsFull()) return;
            item.Hide();
            _playerBuffItems.AddItem(id, avatar,-1, soluong);
        });
    }
    private void LoadItemKho()
    {
        // Old entries are only hidden, and new ones come from PoolManager.CreateObj for each
        // support item in the fetched inventory.
        foreach (Transform item in scrollKhoItem.content) item.gameObject.SetActive(false);

       IPromise rs= RestClient.Get(new CustomRequestHelper("/inventory/items") { EnableAuthorizationHeader = true })
            .Then(response =>
            {
                var inventoryResponse = JSON.Parse(response.Text);
                var list = inventoryResponse["items"];
                foreach (var pair in list)
                {
                    // Only entries whose item type equals ITEM_TYPE.ITEM_SUPPORT are listed, with
                    // quantity cast to int.
                    if ((string)pair.Value["item"]["type"] == ITEM_TYPE.ITEM_SUPPORT)
                    {
                        AddItemKhoBuff(pair.Value["item_id"], pair.Value["level_item_info"]["avatar"], (int)pair.Value["quantity"]);
                    }

                }
            });
        // Request failures are only logged, leaving the inventory list with its entries hidden.
        rs.Catch(err =>
        {
            Debug.Log(err);
        });
    }

    /// <summary>
    /// Opponent slots stay hidden until select-support-item reveals them.
    /// </summary>
    private void HideOpponentItems()
    {
        foreach (var item in _opponentBuffItems._listItemBuff)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Locks the player's slots and stops further picks from the inventory.
    /// </summary>
    private void BlockedItem()
    {
        _playerBuffItems.BlockedItem();
        blockedAddItemBuff = true;

    }

    #region set avatar

    void SetAvatar()
    {
        avatarPlayer.SetAvatar(CharacterManager.instance.GetCharacter().Items);
        avatarPlayer.SetName(CharacterManager.character_name);

    }

    /// <summary>
    /// Shows the single-image avatar and hides the item-based one, for the searching state and for
    /// bot opponents.
    /// </summary>
    public void SetAvatarEnemy( string avatar= "Search")
    {
        avatarEnemy.SetActive(true);
        avatarPlayerEnemy.SetActive(false);
        avatarEnemy.SetAvatar( avatar);
    }

    /// <summary>
    /// Shows an item-based avatar for a human opponent, hiding the single-image one.
    /// </summary>
    public void SetAvatarEnemy(List<ItemInfoModel> listItem)
    {
        avatarEnemy.SetActive(false);
        avatarPlayerEnemy.SetActive(true);
        avatarPlayerEnemy.SetAvatar(listItem);
    }
    #endregion

    #region Handle socket event
    private void OnMatchFound(SocketIOResponse response)
    {
        UnityThread.executeInUpdate(()=>
        {
            // Skip and Join appear only here; join, skip and cancel hide them again.
            btnSkip.gameObject.SetActive(true);
            btnJoin.gameObject.SetActive(true);
            AudioManager.instance.Play("Vs");
        });
        MatchFound(response);
    }

    public void MatchFound(SocketIOResponse response)
    {
        UnityThread.executeInLateUpdate(() =>
        {
            btnClose.gameObject.SetActive(false);

        });
        // The response parses to an array whose first element holds roomId and matchInfo.
        JSONNode matchFoundResponse = JSON.Parse(response.ToString())[0];

        Debug.Log("Match found: " + matchFoundResponse.ToString());

        _data_matchInfo = matchFoundResponse["matchInfo"];
        _roomId = matchFoundResponse["roomId"].Value;

        // Players are keyed by socket id, so the first key differing from this client's id is the
        // opponent, or null if there is none.
        var players = matchFoundResponse["matchInfo"]["players"];

        // Get opponent player id
        _opponentPlayerId = players.Linq
            .Where(x => x.Key != SocketManager.socket.Id)
            .Select(x => x.Key)
            .FirstOrDefault();

        UnityThread.executeInLateUpdate(()=>
        {
            // Modes bot, map and boss take the avatar from botInfo; otherwise the opponent's
            // extraInfo gives the name as JSON and the equipped items through JsonUtility.
            if (IsPlayWithBot((string)_data_matchInfo["mode"]))
            {
                _avatarBot= _data_matchInfo["botInfo"]["avatar"];
                SetAvatarEnemy( _avatarBot);
            }
            else
            {
                // lấy avatar đối thủ
                _opponentName = (string) players[_opponentPlayerId]["extraInfo"]["name"];
                var listitems=UnityEngine.JsonUtility.FromJson<InventoryItemArrayWrapper>(players[_opponentPlayerId]["extraInfo"].ToString()).items.ToList();
                SetAvatarEnemy(listitems);
                avatarPlayerEnemy.SetName(_opponentName);
            }
        });
    }


    /// <summary>
    /// Joins without waiting for a click, hiding Skip and Join first.
    /// </summary>
    public void TuDongVaoTranKhiCotTruyen()
    {
        btnSkip.gameObject.SetActive(false);
        btnJoin.gameObject.SetActive(false);
        EmitJoinMatch();
    }

    void EmitJoinMatch()
    {
        // Uses the roomId from the last match-found event.
        SocketManager.socket.EmitStringAsJSON("join-match", new JSONObject() { ["roomId"] = _roomId }.ToString());
    }
    private void OnJoinMatch(SocketIOResponse response)
    {
        JSONNode join_match_response = JSON.Parse(response.ToString())[0];

        // MATCH_INFO shows the start button; COUNT_DOWN updates the timer, and its value is
        // compared as a string with exactly "5" and "0".
        string countDownType = join_match_response["data"]["Type"].Value;
        switch (countDownType)
        {
            case "MATCH_INFO":
                // Allow to srart match
                UnityThread.executeInUpdate(()=>
                {
                    _btnStartMatch.SetActive(true);
                });
                break;
            case "COUNT_DOWN":
                string countDownVal = join_match_response["data"]["value"].Value;
                UnityThread.executeInUpdate(()=>
                {
                    _txtTime.text = countDownVal;
                });
                if (countDownVal == "5")
                {
                    UnityThread.executeInUpdate(()=>
                    {
                        // opponent may slow if waiting for choices, wait before enter match
                        BlockedItem();
                        // send user match choices
                        SendPlayerBuffItems();
                        // Unity stops coroutines when their GameObject is deactivated, so the
                        // popup must stay active for the 4.5 seconds for the battle screen to
                        // appear.
                        StartCoroutine(CreateUIInAttack(4.5f));
                    });
                }
                else if (countDownVal == "0")
                {
                    UnityThread.executeInUpdate(()=>
                    {
                        _txtTime.text = "Start match";
                    });
                }
                break;
        }
    }


    void OnStartMatch(SocketIOResponse response)
    {
        Debug.Log("OnStartMatch "+response.ToString());
        // Depends on UIInAttack.instance, which CreateUIInAttack sets up by creating the battle
        // screen.
        UIInAttack.instance.OnStartMatch(response);
    }
    IEnumerator CreateUIInAttack(float timedelay)
    {
        // After the delay, builds the battle screen from _data_matchInfo using this client's
        // socket id and _opponentPlayerId; the popup closes only if every step succeeds, and an
        // exception is just logged.
        yield return new WaitForSeconds(timedelay);

        try
        {
            UIInAttack uiInAttack = PopupManager.instance.CreateObj<UIInAttack>("UIInAttack", "Prefabs/InAttack/");
            Debug.Log(_data_matchInfo);
            var players = _data_matchInfo["players"];
            JSONNode player = players[SocketManager.socket.Id];
            bool inTurn = player["inTurn"];
            int hp = player["health"];
            int mp = player["mana"];
            int maxHp = player["maxHealth"];
            int maxMp = player["maxMana"];
            uiInAttack.Set_HP_MP_Player(hp, mp, maxHp, maxMp);
            uiInAttack.SetTurn(inTurn);

            string mode = _data_matchInfo["mode"];
            JSONNode opponent = players[_opponentPlayerId];
            int HpOpponent = opponent["health"]; int MpOpponent = opponent["mana"]; int maxHpOpponent = opponent["maxHealth"]; int maxMpOpponent = opponent["maxMana"];
            uiInAttack.opponentPlayerId = _opponentPlayerId;
            uiInAttack.Set_HP_MP_Enemy(HpOpponent, MpOpponent, maxHpOpponent, maxMpOpponent);
            if (IsPlayWithBot(mode))
            {
                uiInAttack.SetAvatarEnemy(_avatarBot);
            }
            else
            {
                uiInAttack.SetAvatarEnemy(avatarPlayerEnemy.GetItems(),_opponentName);
            }

            // base.Close is called directly, skipping this class's Close override, so no
            // cancel-join-match is emitted for the room being played.
            base.Close();
        }
        catch(Exception ex)
        {
            Debug.Log(ex);
        }
    }


    void SendPlayerBuffItems()
    {
        // Only filled slots are sent, so slots [A, empty, B] send [{itemId: A}, {itemId: B}] and
        // positions are not kept.
        JSONArray items = new JSONArray();
        _playerBuffItems._listItemBuff.ForEach((item) =>
        {
            if (item.IsHasData)
                items.Add(new JSONObject() { ["itemId"] = item.ID });
        });
        SocketManager.socket.EmitStringAsJSON("select-support-item", new JSONObject()
        {
            ["items"] = items
        }.ToString());
    }
    private void OnSelectSupportItem(SocketIOResponse response)
    {
        // Both players' item lists arrive together: opponent slots are cleared, locked and
        // refilled, and player slots are overwritten, each at the indexes given.
        var selectSupportItemResponse = JSON.Parse(response.ToString())[0];

        var players = selectSupportItemResponse["players"];
        var opponent = players[_opponentPlayerId];
        Debug.Log("Select support item: " + _opponentPlayerId);

        // Pairs each item with its array position so AddItem writes to that slot rather than the
        // first empty one.
        var buffItems = opponent["itemSupports"].Linq.Select((item, index) => (item.Value, index)).ToList();

        UnityThread.executeInUpdate(() =>
        {
            foreach (var item in _opponentBuffItems._listItemBuff)
            {
                item.BlockButton();
                item.SetActive(true);
                item.SetNull();
            }
            buffItems.ForEach(element =>
            {
                _opponentBuffItems.AddItem(element.Value["itemId"], element.Value["avatar"], element.index, element.Value["remaningQuantity"]);
            });
        });

        // update player buff items
        var player = players[SocketManager.socket.Id];
        var buffItemsPlayer = player["itemSupports"].Linq.Select((item, index) => (item.Value, index)).ToList();
        UnityThread.executeInUpdate(() =>
        {
            buffItemsPlayer.ForEach(element =>
            {
                _playerBuffItems.AddItem(element.Value["itemId"], element.Value["avatar"], element.index, element.Value["remaningQuantity"]);
            });
        });
    }
    void EmitCancelMatch()
    {
        // Does nothing before a match is found, since no room id is known then.
        if (string.IsNullOrEmpty( _roomId)) return;
        
        SocketManager.socket.EmitStringAsJSON("cancel-join-match", new JSONObject() { ["roomId"] = _roomId }.ToString());
    }

    private void OnCancelMatchFound(SocketIOResponse response)
    {
        // A cancelled match returns the popup to searching and emits find-match again right away.
        UnityThread.executeInUpdate(() =>
        {
            btnSkip.gameObject.SetActive(false);
            btnJoin.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(true);
            SetAvatarEnemy( "Search");
        });

        SocketManager.socket.EmitStringAsJSON("find-match", new JSONObject() { 
            ["characterId"] = CharacterManager.instance.GetCharacter().CharacterId, 
        }.ToString());
    }
    #endregion

    #region Button listener
    void OnClickSkip()
    {
        // Resets the UI to searching before cancelling the room.
        btnSkip.gameObject.SetActive(false);
        btnJoin.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(true);
        SetAvatarEnemy("Search");
        EmitCancelMatch();
    }

    void OnClickJoin()
    {
        EmitJoinMatch();
        btnSkip.gameObject.SetActive(false);
        btnJoin.gameObject.SetActive(false);
    }

    bool IsPlayWithBot(string mode)
    {
        // These modes have no human opponent; any other mode, null included, reads the opponent
        // from the players data.
        return mode == "bot" || mode == "map" || mode == "boss";
    }
    #endregion

    #region Handle destroy
    public override void Close()
    {
        base.Close();
        // Closing also cancels any found room after the base close.
        EmitCancelMatch();
    }

    private void OnDisable()
    {
        // Event handlers are removed by event name when the popup is disabled.
        SocketManager.socket.Off("find-match");
        SocketManager.socket.Off("match-found");
        SocketManager.socket.Off("join-match");
        SocketManager.socket.Off("select-support-item");
        SocketManager.socket.Off("cancel-join-match");
    }
    #endregion
}
