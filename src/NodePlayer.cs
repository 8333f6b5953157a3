/*
 * Moves the player marker between map nodes along the waypoint lists that MapFollowPlayer builds,
 * and ties each move to the server. A direction button picks an active neighbour, the path is
 * built and a "move-map" socket message is sent. Update walks the marker but holds it at the
 * path's midpoint until the reply arrives, then either walks on or opens a battle there. On
 * arrival, a /story/info request decides between a dialogue, a battle or simply showing the
 * buttons again. SetNextMove resumes after a pause, while SetPrevMove_ThuaTran and SetHuyTran walk
 * the marker back to the node it came from.
 */
using System.Collections.Generic;
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using SocketIOClient;
using UnityEngine;
using UnityEngine.Events;

public class NodePlayer : MonoBehaviour
{
    public NodeThanh nodeThanh, nodeNext;
    public float Speed = 10;
    [HideInInspector]
    public RectTransform rect;
    public bool IsMove, IsPause;
    [SerializeField]
    private GameObject btnTop, btnBottom, btnLeft, btnRight;
    /// <summary>
    /// Seconds the marker may wait at the path midpoint for the "move-map" reply before the
    /// disconnect popup is raised.
    /// </summary>
    private readonly float MaxTimeOutPostMove = 20f;
    /// <summary>
    /// True from sending "move-map" until OnMoveMap receives the reply; while it is set, Update
    /// holds the marker at the midpoint.
    /// </summary>
    public bool PostMove;
    private float timeWaitPostMove;
    /// <summary>
    /// Reused scale vector; only its x is switched between -1 and 1 to turn the avatar toward the
    /// next waypoint.
    /// </summary>
    private Vector3 posScaleFaceAvatar = Vector3.one;
    [SerializeField]
    private Transform tfAvatar;
    /// <summary>
    /// Payload of the last "move-map" reply, kept so the battle opened at the midpoint can be
    /// filled from it.
    /// </summary>
    private JSONNode dataAttack;
    [SerializeField]
    private int indexMove;
    /// <summary>
    /// ID of the node the marker last set out from; it is empty until the first move, so PrevMove
    /// does nothing before then.
    /// </summary>
    private string NodePre = "";
    /// <summary>
    /// Set when the reply carries botInfo; Update then pauses at the midpoint and opens a battle,
    /// clearing the flag so the battle opens only once.
    /// </summary>
    private bool IsHasAttackMove;
    /// <summary>
    /// Waypoints of the current walk, always ending with the target node's transform.
    /// </summary>
    private readonly List<Transform> listMove = new List<Transform>();
    private void Awake()
    {
        rect = GetComponent<RectTransform>();

    }

    /// <summary>
    /// Snaps the marker onto a node and re-registers the socket handler; calling Off before On
    /// keeps repeated SetNode calls from stacking duplicate handlers.
    /// </summary>
    internal void SetNode(NodeThanh node)
    {
        nodeThanh = node;
        rect.position = nodeThanh.rect.position;
        ShowButtonControl();
        SocketManager.socket.Off("move-map");
        SocketManager.socket.On("move-map", OnMoveMap);

    }
    /// <summary>
    /// Handles the reply to PostEmitMove, whose payload is element 0 of the response. Clearing
    /// PostMove releases the midpoint hold in Update. SetNextMove is queued through
    /// UnityThread.executeInUpdate so it runs in Unity's update and not inside the socket callback.
    /// </summary>
    private void OnMoveMap(SocketIOResponse response)
    {
        dataAttack = JSON.Parse(response.ToString())[0];
        PostMove = false;

        if (dataAttack["botInfo"] == null)
        {
             UnityThread.executeInUpdate(() => {
                SetNextMove();
            });
            return;
        }
        // A battle is due, and Update opens it once the marker reaches the midpoint.
        IsHasAttackMove = true;
    }

    /// <summary>
    /// Each of the four direction handlers ignores input while paused, before a node is set, while
    /// already moving, or when that neighbour is missing or inactive; otherwise it targets the
    /// neighbour and starts the walk.
    /// </summary>
    public void ClickTop()
    {
        if (IsPause || nodeThanh == null)
        {
            return;
        }
        if (IsMove == false && nodeThanh.mainNodeTren != null && nodeThanh.mainNodeTren.IsActive())
        {
            nodeNext = nodeThanh.mainNodeTren;
            IsMove = true;
            HiddenAllControl();
            TinhKhoanCach2Node();
        }
    }

    public void ClickBottom()
    {
        if (IsPause || nodeThanh == null)
        {
            return;
        }
        if (IsMove == false && nodeThanh.mainNodeDuoi != null && nodeThanh.mainNodeDuoi.IsActive())
        {
            nodeNext = nodeThanh.mainNodeDuoi;
            IsMove = true;
            HiddenAllControl();
            TinhKhoanCach2Node();
        }
    }

    public void ClickRight()
    {
        if (IsPause || nodeThanh == null)
        {
            return;
        }
        if (IsMove == false && nodeThanh.mainNodePhai != null && nodeThanh.mainNodePhai.IsActive())
        {
            nodeNext = nodeThanh.mainNodePhai;
            IsMove = true;
            HiddenAllControl();
            TinhKhoanCach2Node();
        }
    }

    public void ClickLeft()
    {
        if (IsPause || nodeThanh == null)
        {
            return;
        }
        if (IsMove == false && nodeThanh.mainNodeTrai != null && nodeThanh.mainNodeTrai.IsActive())
        {
            nodeNext = nodeThanh.mainNodeTrai;
            IsMove = true;
            HiddenAllControl();
            TinhKhoanCach2Node();
        }
    }
    /// <summary>
    /// Builds listMove from the (from, to) waypoints in order, then the (to, from) waypoints in
    /// reverse, then the target node. A forward path p0, p1, p2 gives [p0, p1, p2, target]. With no
    /// stored path the list is just [target], so the midpoint is index 0 and the marker waits in
    /// place for the reply.
    /// </summary>
    private void TinhKhoanCach2Node()
    {
        indexMove = 0;
        listMove.Clear();
        if (MapFollowPlayer.listBezierPath.TryGetValue((nodeThanh.ID, nodeNext.ID), out List<Transform> forwardPath))
        {
            listMove.AddRange(forwardPath);
        }
        if (MapFollowPlayer.listBezierPath.TryGetValue((nodeNext.ID, nodeThanh.ID), out List<Transform> reversePath))
        {
            for (int i = reversePath.Count - 1; i >= 0; i--)
            {
                listMove.Add(reversePath[i]);
            }
        }
        listMove.Add(nodeNext.transform);
        IsHasAttackMove = false;
        PostEmitMove();
    }

    private void Update()
    {
        if (IsPause)
        {
            return;
        }
        if (IsMove == false || nodeNext == null)
        {
            return;
        }
        // indexMove reaches listMove.Count / 2 once the first half of the waypoints are reached.
        // With 4 entries that happens after p0 and p1, so the marker waits before heading to p2
        // until OnMoveMap clears PostMove.
        if (PostMove && indexMove == listMove.Count / 2)
        {
            timeWaitPostMove += Time.deltaTime;
            if (timeWaitPostMove >= MaxTimeOutPostMove)
            {
                // Closing this popup logs out. Without an answer, it shows again after another wait.
                PopupManager.instance.CreateThongBao("Mat ket noi", "Thông báo").AddActionClose(() => { UISetting.LogOut(); });
                timeWaitPostMove = 0;
            }
            return;
        }
        if (indexMove < listMove.Count)
        {
            // Faces the avatar by horizontal direction: x scale is -1 when the waypoint lies to
            // the right, 1 otherwise.
            posScaleFaceAvatar.x = rect.position.x < listMove[indexMove].position.x ? -1 : 1;
            tfAvatar.localScale = posScaleFaceAvatar;
            // A waypoint counts as reached within 0.1 units; MoveTowards advances at most
            // Time.deltaTime * Speed per frame and does not overshoot.
            if (Vector2.Distance(rect.position, listMove[indexMove].position) > 0.1f)
            {
                rect.position = Vector3.MoveTowards(rect.position, listMove[indexMove].position, Time.deltaTime * Speed);
            }
            else
            {
                indexMove++;
            }
            // Checked after the step, so the battle opens in the same frame the midpoint index is
            // reached. The pause keeps the marker still until something clears IsPause, such as
            // SetNextMove or PrevMove.
            if (IsHasAttackMove && indexMove == listMove.Count / 2)
            {
                IsHasAttackMove = false;
                IsPause = true;
                UIBeginAttack ui = PopupManager.instance.CreateObj<UIBeginAttack>("UIBeginAttack", "Prefabs/InAttack/");
                ui.IsBotStory = false;
                ui.SetInfo(dataAttack);
            }
        }
        else
        {
            // Equal IDs mean a retreat from the midpoint. PrevMove targeted NodePre, which
            // PostEmitMove set to the start node, and nodeThanh was never advanced, so the marker
            // is back where it began and only the buttons return.
            if (nodeThanh.ID == nodeNext.ID)
            {
                ShowButtonControl();
                IsMove = false;
                return;
            }
            // On a full arrival, the node left becomes NodePre so a later retreat can walk back to
            // it, and the marker snaps exactly onto the target.
            NodePre = nodeThanh.ID;
            rect.position = nodeNext.rect.position;
            nodeThanh = nodeNext;
            IsMove = false;
            nodeNext = null;
            // CheckHasNoiChuyen clears IsNoiChuyen, so the next arrival at this node goes to
            // CheckHasAttack.
            if (nodeThanh.IsNoiChuyen)
            {
                CheckHasNoiChuyen();
            }
            else
            {
                CheckHasAttack();
            }
        }
    }

    /// <summary>
    /// Asks /story/info about this node. When its status is "active", the side-quest opening
    /// dialogue is shown. On continue, a rewards array is claimed through
    /// CotTruyenManager.PostReward before the buttons return. Other statuses and request errors
    /// show the buttons straight away.
    /// </summary>
    private void CheckHasNoiChuyen()
    {

        CustomRequestHelper helper = new CustomRequestHelper("/story/info")
        {
            EnableAuthorizationHeader = true,
            Params = new Dictionary<string, string>() { { "node_name", nodeThanh.ID } }
        };
        RestClient.Get(helper).Then(res =>
        {
            JSONNode json = JSONNode.Parse(res.Text);
            Debug.Log(json);
            if (json["character_map_story"]["status"].Value == "active")
            {
                UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", "Prefabs/UI/HoiThoai/");
                ui.SetHoiThoai(CotTruyen.Map.HoiThoai_NhiemVuPhu_Start[nodeThanh.IndexHoiThoaiPhu]);
                ui.SetActionOnTiepTuc(() =>
                {
                    if (json["rewards"].IsArray)
                    {
                        CotTruyenManager.PostReward(() =>
                        {
                            ShowButtonControl();
                            nodeThanh.IsNoiChuyen = false;
                        });
                    }
                    else
                    {
                        ShowButtonControl();
                        nodeThanh.IsNoiChuyen = false;
                    }
                    ui.SetActive(false);
                });
            }
            else
            {
                nodeThanh.IsNoiChuyen = false;
                ShowButtonControl();
            }
        }).Catch(err =>
        {
            ShowButtonControl();
            if (err is RequestException reqE)
            {
                PopupManager.instance.ShowReqExMessage(reqE);
            }
            else { Debug.Log(err); }
        });
    }

    /// <summary>
    /// Sends the same /story/info request but decides on a battle. On an "active" attack node a
    /// battle opens, preceded by the side-quest opening dialogue or the node's notice dialogue when
    /// those apply. The buttons then stay hidden until SetNextMove runs or a retreat reaches its
    /// node. In every other case CheckNextCotTruyen runs and the buttons return.
    /// </summary>
    private void CheckHasAttack()
    {
        CustomRequestHelper helper = new CustomRequestHelper("/story/info")
        {
            EnableAuthorizationHeader = true,
            Params = new Dictionary<string, string>() { { "node_name", nodeThanh.ID } }
        };
        RestClient.Get(helper).Then(res =>
        {
            JSONNode json = JSONNode.Parse(res.Text);
            string stt = json["character_map_story"]["status"].Value;
            string expand_reward_status = json["character_map_story"]["expand_reward_status"].Value;
            Debug.Log(expand_reward_status);
            Debug.Log(json);
            Debug.Log(stt + "   IsHasReward:" + json["rewards"].IsArray + " expand_reward_status:" + expand_reward_status);

            // A rewards array with status "active" sets IsHasRewarded to true; with status
            // "rewarded" it is false.
            CotTruyenManager.IsHasRewarded = json["rewards"].IsArray && stt != "rewarded";
            CotTruyenManager.IsHasExpand_Rewards = json["expand_rewards"].IsArray && !string.IsNullOrEmpty(expand_reward_status);

            if (stt == "active")
            {
                if (nodeThanh.IsAttack)
                {
                    if (nodeThanh.IsHasNhiemVuPhu())
                    {
                        string[][] hoithoai = CotTruyen.Map.HoiThoai_NhiemVuPhu_Start[nodeThanh.IndexHoiThoaiPhu];
                        // A side quest with no opening dialogue goes straight to the battle.
                        if (hoithoai == null)
                        {
                            if (nodeThanh.IsAttack)
                            {
                                UIBeginAttack ui = PopupManager.instance.CreateObj<UIBeginAttack>("UIBeginAttack", "Prefabs/InAttack/");
                                ui.IsBotStory = true;
                                ui.SetInfo(json);
                            }
                            else
                            {
                                ShowButtonControl();
                            }
                        }
                        else
                        {
                            UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", "Prefabs/UI/HoiThoai/");
                            ui.SetHoiThoai(hoithoai);
                            ui.SetActionOnTiepTuc(() =>
                            {
                                ui.SetActive(false);
                                if (nodeThanh.IsAttack)
                                {
                                    UIBeginAttack uiAttack = PopupManager.instance.CreateObj<UIBeginAttack>("UIBeginAttack", "Prefabs/InAttack/");
                                    uiAttack.IsBotStory = true;
                                    uiAttack.SetInfo(json);
                                    ui.ResetToMain();
                                }
                                else
                                {
                                    ShowButtonControl();
                                }
                            });
                        }
                    }
                    else if (nodeThanh.IsHienThongBaoTruocKhiDanh)
                    {
                        UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", "Prefabs/UI/HoiThoai/");
                        ui.SetHoiThoai(CotTruyenManager.node.CotTruyen);
                        ui.SetActionOnTiepTuc(() =>
                        {
                            UIBeginAttack uiAttack = PopupManager.instance.CreateObj<UIBeginAttack>("UIBeginAttack", "Prefabs/InAttack/");
                            uiAttack.IsBotStory = true;
                            uiAttack.SetInfo(json);
                            ui.ResetToMain();
                        });
                    }
                    else
                    {
                        UIBeginAttack ui = PopupManager.instance.CreateObj<UIBeginAttack>("UIBeginAttack", "Prefabs/InAttack/");
                        ui.IsBotStory = true;
                        ui.SetInfo(json);
                    }
                }
                else
                {
                    CheckNextCotTruyen();
                    ShowButtonControl();
                }
            }
            else
            {

                ShowButtonControl();
                CheckNextCotTruyen();
            }
        }).Catch(err =>
        {
            ShowButtonControl();
            Debug.Log(err is RequestException reqE ? reqE.Response : err.ToString());
        });
    }

    private void CheckNextCotTruyen()
    {
        CotTruyenManager.CheckMoveToTarget(nodeThanh.ID, true);
    }

    /// <summary>
    /// When the current attack node has a defeat dialogue (IndexHoiThoaiPrev is not -1), the
    /// dialogue plays first; otherwise the marker turns back at once.
    /// </summary>
    public void SetPrevMove_ThuaTran()
    {
        if (nodeThanh.IsAttack && nodeThanh.IndexHoiThoaiPrev != -1)
        {
            ShowHoiThoiPrev();
        }
        else
        {
            PrevMove();
        }
    }

    public void SetHuyTran()
    {
        PrevMove();
    }

    /// <summary>
    /// Turns the walk around toward NodePre, keeping only the waypoints already reached and sending
    /// nothing to the server. After a battle on arrival, indexMove equals the count, so the whole
    /// path is reversed. That walk ends as a full arrival at the previous node, which runs its
    /// arrival checks again.
    /// </summary>
    private void PrevMove()
    {
        if (!string.IsNullOrEmpty(NodePre))
        {
            nodeNext = MapFollowPlayer.listNodeThanh[NodePre];
            // Back over the waypoints reached so far, then to the node left.
            listMove.RemoveRange(indexMove, listMove.Count - indexMove);
            // With four entries and a stop at index 2, [p0, p1, p2, target] is cut to [p0, p1],
            // reversed to [p1, p0], and then the node left is appended.
            listMove.Reverse();
            listMove.Add(nodeNext.transform);
            indexMove = 0;
            IsPause = false;
            IsMove = true;
        }
    }

    /// <summary>
    /// The marker retreats only when this defeat dialogue is continued.
    /// </summary>
    private void ShowHoiThoiPrev()
    {
        UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", "Prefabs/UI/HoiThoai/");
        ui.SetActionOnTiepTuc(() =>
        {
            ui.SetActive(false);
            ui.ResetToMain();
            PrevMove();
        });
        ui.SetHoiThoai(CotTruyen.Map.HoiThoai_Thua_CotTruyen[nodeThanh.IndexHoiThoaiPrev]);
    }

    /// <summary>
    /// When the marker is stopped on a node, this closes any side quest with its end dialogue,
    /// claiming the reward if CheckHasAttack recorded one as unclaimed. It also clears the node's
    /// attack flag, so a later arrival there takes the non-battle branch, and calls
    /// CheckMoveToTarget with false where arrival passes true.
    /// </summary>
    public void SetNextMove()
    {
        IsPause = false;
        // Halfway (a reply without a battle, or a battle won there) the marker only walks on.
        if (IsMove)
        {
            return;
        }
        if (nodeThanh.IsHasNhiemVuPhu())
        {
            UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", "Prefabs/UI/HoiThoai/");
            ui.SetActionOnTiepTuc(() =>
            {
                if (CotTruyenManager.IsHasRewarded)
                {
                    CotTruyenManager.PostReward(null);
                }
                ui.SetActive(false);
                ui.ResetToMain();
            });
            ui.SetHoiThoai(CotTruyen.Map.HoiThoai_NhiemVuPhu_End[nodeThanh.IndexHoiThoaiPhu]);
            nodeThanh.RemoveNhiemVuPhu();
        }
        if (nodeThanh.IsAttack)
        {
            nodeThanh.IsAttack = false;
            CotTruyenManager.CheckMoveToTarget(nodeThanh.ID, false);
        }

        // The buttons are shown without waiting for the end dialogue to be continued.
        ShowButtonControl();
    }

    /// <summary>
    /// The buttons update three frames later and read nodeThanh at that time; each one shows only
    /// when its neighbour exists and is active, matching the guards in the Click handlers.
    /// </summary>
    public void ShowButtonControl()
    {
        UniTask.DelayFrame(3).ContinueWith(() =>
        {
            btnTop.SetActive(nodeThanh.mainNodeTren != null && nodeThanh.mainNodeTren.IsActive());
            btnBottom.SetActive(nodeThanh.mainNodeDuoi != null && nodeThanh.mainNodeDuoi.IsActive());
            btnLeft.SetActive(nodeThanh.mainNodeTrai != null && nodeThanh.mainNodeTrai.IsActive());
            btnRight.SetActive(nodeThanh.mainNodePhai != null && nodeThanh.mainNodePhai.IsActive());
        });
    }

    /// <summary>
    /// Delayed by the same three frames as ShowButtonControl; clicks made in between are still
    /// rejected by the IsMove guard.
    /// </summary>
    private void HiddenAllControl()
    {
        UniTask.DelayFrame(3).ContinueWith(() =>
        {
            btnTop.SetActive(false);
            btnBottom.SetActive(false);
            btnLeft.SetActive(false);
            btnRight.SetActive(false);
        });
    }
    /// <summary>
    /// Starts the midpoint hold, resets its timer and records the start node as NodePre before the
    /// server is told of the move.
    /// </summary>
    private void PostEmitMove()
    {
        PostMove = true;
        timeWaitPostMove = 0;
        IsHasAttackMove = false;
        NodePre = nodeThanh.ID;
        JSONObject json = new JSONObject
        {
            ["from"] = nodeThanh.ID,
            ["to"] = nodeNext.ID,
        };
        // The server's reply comes back as "move-map" and is handled by OnMoveMap.
        SocketManager.socket.EmitStringAsJSON("move-map", json.ToString());
    }

}
