/*
 * Runs the shared market map. On enable it spawns the local avatar at the start point, hands it to
 * the camera, registers socket handlers and announces joining; on disable it undoes all of that
 * and announces leaving. Socket handlers parse payloads where they are called and queue every
 * avatar and dictionary change through UnityThread onto the main thread. Clicks on the map, or
 * calls from NPCs, go through SetPositionMove, which moves the local avatar at once and sends the
 * target to the server. Remote avatars are spawned, moved and removed by socket id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using SimpleJSON;
using SocketIOClient;
using Cysharp.Threading.Tasks;

public class MapWorldSpace : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; NPCs reach SetPositionMove through it.
    /// </summary>
    public static MapWorldSpace instance;
    /// <summary>
    /// Map bounds handed to the camera in Awake.
    /// </summary>
    [SerializeField] private Transform tfMax, tfMin;
    [SerializeField] private Transform tfPosStart;
    [SerializeField] private GameObject objPlayerInstall;
    /// <summary>
    /// Local avatar, created in OnEnable; null until then, which SetPositionMove checks.
    /// </summary>
    private PlayerBodyWorlSpace player;
    [SerializeField] private GameObject objPointMove;
    /// <summary>
    /// Optional child named NPCKhuVuc; when it is absent, area updates skip it.
    /// </summary>
    private NPCKhuVuc npcKhu;

    /// <summary>
    /// Other players keyed by socket id; only touched on the main thread, inside UnityThread
    /// callbacks and OnDisable.
    /// </summary>
    private readonly Dictionary<string, PlayerBodyWorlSpace> listPlayerOther = new Dictionary<string, PlayerBodyWorlSpace>();
    private GameObject objItemChatInstall;
    public LayerMask interactableLayer;

    private void Awake()
    {
        instance = this;
        // Needs CameraFollowPlayer.instance to exist before this Awake runs.
        CameraFollowPlayer.instance.SetPositionMaxMin(tfMax, tfMin);
        Transform tfKhu = transform.Find("NPCKhuVuc");
        if (tfKhu != null)
        {
            npcKhu = tfKhu.GetComponent<NPCKhuVuc>();
        }
        objItemChatInstall = ScripTableManager.instance.GetObject("ItemChat");
    }
    private void OnEnable()
    {
        // Enters market mode: the bottom panel and global chat are hidden and the close button is
        // shown.
        ShowCloseUIMain(true);
        MapFollowPlayer.instance.SetActive(false);
        CharacterModel character = CharacterManager.instance.GetCharacter();
        player = PoolManager.instance.CreateObj("PlayerBodyWorlSpace", objPlayerInstall, transform)
                .GetComponent<PlayerBodyWorlSpace>();
        // The avatar keeps this client's socket id, which chat and NPC triggers compare against to
        // tell the local player from others.
        player.SetInfo(character.Items, SocketManager.socket.Id);
        player.SetPosition(tfPosStart.position);
        player.SetName(CharacterManager.character_name, character.Level);
        CameraFollowPlayer.instance.SetPlayerTaget(player.transform);
        objPointMove.SetActive(false);
        SocketManager.socket.On("join-market-area", OnJoin_market_area);
        SocketManager.socket.On("leave-market-area", OnLeave_market_area);
        // Area changes arrive in the same shape as joins, so both share one handler.
        SocketManager.socket.On("change-market-area", OnJoin_market_area);
        SocketManager.socket.On("market-move", OnMarket_move);
        SocketManager.socket.On("chat-area", OnChatArea);
        // Sent only after the handlers are registered, so the server's reply cannot arrive before
        // a handler exists.
        SocketManager.socket.Emit("join-market-area");
        // The chat panel is created once and afterwards only shown again.
        if (UIChatWordSpace.instance == null)
        {
            PopupManager.instance.CreateObj("UIChatWordSpace", "Prefabs/MapWordSpace/UI/Chat/");
        }
        else
        {
            UIChatWordSpace.instance.SetActive(true);
        }
    }

    private void OnChatArea(SocketIOResponse obj)
    {
        // Parsed where the socket calls back; only the Unity work below is queued.
        ChatAllModel data = obj.GetValue<ChatAllModel>();
        UnityThread.executeInUpdate(() =>
        {
            PlayerBodyWorlSpace target = null;
            // Own messages appear above the local avatar; messages from ids not in the dictionary
            // are dropped.
            if (data.From.SocketId == player.IDSocket)
            {
                target = player;
            }
            else if (listPlayerOther.ContainsKey(data.From.SocketId))
            {
                target = listPlayerOther[data.From.SocketId];
            }
            if (target == null) return;

            // The bubble is parented to the speaker's canvas, so it moves with that avatar.
            GameObject item = PoolManager.instance.CreateObj("ItemChatWorldSpace", objItemChatInstall, target.tfCanvas);
            item.transform.localPosition = Vector3.zero;
            item.GetComponent<ItemChatWorldSpace>().SetContent(data.Message);
        });
    }

    private void OnJoin_market_area(SocketIOResponse obj)
    {

        Debug.Log(obj.ToString());
        // Index 0 is the first argument carried by the event.
        JSONNode res = JSON.Parse(obj.ToString())[0];
        /// nếu res là 1 mảng. là nhiều người mới vào 
        if (res["type"] == "area")
        {
            // An area snapshot: the NPC learns the area id, the spinner shown by the area picker
            // is hidden, and the old remote avatars are hidden and forgotten.
            UnityThread.executeInUpdate(() =>
            {
                if (npcKhu != null)
                {
                    npcKhu.SetKhu((int)res["areaId"]);
                }
                Spinner.instance.Hide();
                foreach (var other in listPlayerOther)
                {
                    other.Value.SetActive(false);
                }
                listPlayerOther.Clear();
            });
           
            // The list is read here, and each spawn is queued behind the clear above, so the
            // snapshot replaces the previous set.
            foreach (var other in res["players"].AsArray)
            {
                CreatePlayerOther(other.Value["clothes"], other.Value["socketId"], other.Value["name"], other.Value["level"],
                    new Vector2(other.Value["position"]["x"], other.Value["position"]["y"]));
            }
        }
        else
        {
            /// nếu là 1 người thì là người mới vào 
            CreatePlayerOther(res["clothes"], res["socketId"], res["name"], res["level"],
                new Vector2(res["position"]["x"], res["position"]["y"]));
        }
    }
    /// <summary>
    /// Spawns a remote avatar for one player; the local socket id is skipped because that avatar
    /// already exists from OnEnable. Example: a snapshot listing ids A (own) and B spawns only B.
    /// </summary>
    private void CreatePlayerOther(JSONNode clothes, string idsocket, string name, int lv, Vector2 postion)
    {
        if (idsocket != SocketManager.socket.Id)
        {
            UnityThread.executeInUpdate(() =>
            {
                // Checked here on the main thread, after a queued clear or an earlier queued spawn
                // of the same id has run.
                if (listPlayerOther.ContainsKey(idsocket)) return;
                PlayerBodyWorlSpace otherPlayer = PoolManager.instance.CreateObj("PlayerBodyWorlSpace", objPlayerInstall, this.transform)
                .GetComponent<PlayerBodyWorlSpace>();
                // The clothes node is passed to the avatar unparsed.
                otherPlayer.SetInfo(clothes, idsocket, postion);
                otherPlayer.SetName(name, lv);
                listPlayerOther.Add(idsocket, otherPlayer);
            });
        }
    }
    private void OnChange_market_arer(SocketIOResponse obj)
    {
        Debug.Log(obj.ToString());
    }

    private void OnLeave_market_area(SocketIOResponse obj)
    {
        JSONNode res = JSON.Parse(obj.ToString())[0];
        string idsocket = res["socketIdLeave"];
        UnityThread.executeInUpdate(() =>
        {
            // A leave for an id that was never spawned does nothing.
            if (listPlayerOther.ContainsKey(idsocket))
            {
                // The avatar is deactivated rather than destroyed.
                listPlayerOther[idsocket].SetActive(false);
                listPlayerOther.Remove(idsocket);
            }
        });
    }
    private void OnMarket_move(SocketIOResponse obj)
    {
        JSONNode res = JSON.Parse(obj.ToString())[0];
        string idsocket = res["socketId"];
        UnityThread.executeInUpdate(() =>
        {
            if (listPlayerOther.ContainsKey(idsocket))
            {
                // Only remote avatars are moved here; the local one moves in SetPositionMove.
                listPlayerOther[idsocket].Move(new Vector2(res["x"], res["y"]));
            }
        });
    }

    /// <summary>
    /// true hides the bottom panel and global chat and shows the close button; false restores them.
    /// </summary>
    private void ShowCloseUIMain(bool value)
    {
        UIMain.instance.SetActivePanelBottom(!value);
        UIChatAll.instance.SetActive(!value);
        UIMain.instance.ShowButtonClose(value);
    }
    private void OnMouseDown()
    {
        // Ignores clicks on UI and while the market or stall popup is open; a popup with no
        // instance counts as closed.
        if (EventSystem.current.IsPointerOverGameObject() || UIChoTroi.instance?.IsOpen == true || UITreoBanHang.instance?.IsOpen == true)
            return;

        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // A zero direction turns the raycast into a point test at the clicked position.
        RaycastHit2D[] hit = Physics2D.RaycastAll(mouseWorldPos, Vector2.zero);
        if (hit != null)
        {
            // Moves only when the first collider hit is the map itself, not an NPC or other object
            // over it.
            if (hit[0].collider.gameObject == this.gameObject)
            {
                SetPositionMove(mouseWorldPos);
            }
        }
    }

    /// <summary>
    /// Moves the local avatar immediately, shows the target marker and sends the target as
    /// market-move with x and y; does nothing before OnEnable has created the avatar.
    /// </summary>
    public void SetPositionMove(Vector2 position)
    {
        if (player != null)
        {
            player.Move(position);
            objPointMove.transform.position = position;
            objPointMove.SetActive(true);
            SocketManager.socket.EmitStringAsJSON("market-move", new JSONObject()
            {
                ["x"] = position.x,
                ["y"] = position.y,
            }.ToString());
        }
    }
    public void HidePointMove()
    {
        objPointMove.SetActive(false);
    }
    /// <summary>
    /// Undoes OnEnable: disables the parent object, hides every avatar, restores the main UI and
    /// minimap, removes the socket handlers so no later callback touches the emptied map, then
    /// tells the server the player left.
    /// </summary>
    public void OnDisable()
    {
        transform.parent.gameObject.SetActive(false);
        player.SetActive(false);
        ShowCloseUIMain(false);
        MapFollowPlayer.instance.SetActive(true);
        foreach (var other in listPlayerOther)
        {
            other.Value.gameObject.SetActive(false);
        }
        listPlayerOther.Clear();
        // Every event registered in OnEnable is removed here, so the next enable registers each of
        // them once again.
        SocketManager.socket.Off("join-market-area");
        SocketManager.socket.Off("change-market-area");
        SocketManager.socket.Off("leave-market-area");
        SocketManager.socket.Off("market-move");
        SocketManager.socket.Off("chat-area");
        SocketManager.socket.Emit("leave-market-area");
        if (UIChatWordSpace.instance != null)
        {
            UIChatWordSpace.instance.SetActive(false);
        }
    }
}
