using System.Collections.Generic;
using System.Linq;
using Common;
using Common.dto;
using CotTruyen;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The story campaign over CotTruyen.Map: the current step, the nodes it shows, its battle, its
/// dialogue once the marker stands on its target, and the step's progress and rewards on the
/// server.
/// </summary>
public static class CotTruyenManager
{
    private const string PathMap = "Prefabs/CotTruyen/";
    private const string PathHoiThoai = "Prefabs/UI/HoiThoai/";
    private const string PathRewardStory = "Prefabs/UI/RewardStory/";

    public static int indexCotTruyen;
    /// <summary>
    /// Set from /story/info: the node has rewards not taken yet, and an expanded reward to offer.
    /// </summary>
    public static bool IsHasRewarded;
    public static bool IsHasExpand_Rewards;
    /// <summary>
    /// Set while the current step's dialogue plays; NextCotTruyen moves the story only then, so
    /// another dialogue ending on UIHopThoai2's default action does not.
    /// </summary>
    private static bool IsChoNextCotTruyen;
    private static MapFollowPlayer mapCotTruyen;
    /// <summary>Counts the starts, so a start still waiting for its map gives way to a later one.</summary>
    private static int soLanBatDau;

    public static TestNodeCotTruyen node
    {
        get
        {
            List<TestNodeCotTruyen> steps = CotTruyen.Map.testNodeCotTruyens;
            return indexCotTruyen >= 0 && indexCotTruyen < steps.Count ? steps[indexCotTruyen] : null;
        }
    }

    /// <summary>
    /// The last step is the end of the story: nothing to reach and nothing to say.
    /// </summary>
    private static bool IsKetThuc
    {
        get { return indexCotTruyen >= CotTruyen.Map.testNodeCotTruyens.Count - 1; }
    }

    public static bool IsTargetCoHoiThoai(string nodeID)
    {
        return node != null && node.NameNode == nodeID && node.CotTruyen != null;
    }

    /// <summary>
    /// Builds the story map when there is none, shows the nodes of the steps reached, puts the
    /// marker on the character's node and the mark on the step's target. A character at the first
    /// step sees the opening narration first.
    /// </summary>
    public static void StartCotTruyen(int indexStory, string currentPosition)
    {
        indexCotTruyen = Mathf.Clamp(indexStory, 0, CotTruyen.Map.testNodeCotTruyens.Count - 1);
        IsChoNextCotTruyen = false;
        IsHasRewarded = false;
        IsHasExpand_Rewards = false;
        if (MapFollowPlayer.instance == null && mapCotTruyen == null)
        {
            Transform canvas = GameObject.FindGameObjectWithTag("CanvasMain").transform;
            mapCotTruyen = Object.Instantiate(Resources.Load<GameObject>(PathMap + "MapCotTruyen"), canvas).GetComponent<MapFollowPlayer>();
        }
        int lanNay = ++soLanBatDau;
        // MapFollowPlayer builds its node lookups in Start and only then sets instance.
        UniTask.WaitUntil(() => MapFollowPlayer.instance != null).ContinueWith(() =>
        {
            if (lanNay != soLanBatDau)
            {
                return;
            }
            for (int i = 0; i <= indexCotTruyen; i++)
            {
                MoNode(i);
            }
            // A battle set by the step before for this step's target is still to be fought.
            TestNodeCotTruyen truoc = indexCotTruyen > 0 ? CotTruyen.Map.testNodeCotTruyens[indexCotTruyen - 1] : null;
            if (truoc != null && truoc.NodeAttack != null && truoc.NodeAttack.NameNode == node.NameNode)
            {
                DatTanCong(indexCotTruyen - 1);
            }
            DatTanCong(indexCotTruyen);

            string viTri = currentPosition;
            if (string.IsNullOrEmpty(viTri) || !MapFollowPlayer.listNodeThanh.ContainsKey(viTri))
            {
                viTri = CotTruyen.Map.testNodeCotTruyens[0].NameNode;
            }
            MapFollowPlayer.listNodeThanh[viTri].SetActive(true);
            MapFollowPlayer.instance.SetPositionNode(viTri);
            ShowChamThan();
            if (indexCotTruyen == 0)
            {
                ShowMoDau();
            }
            else
            {
                CheckTaiCho();
            }
        });
    }

    /// <summary>
    /// Called when the marker stands on nodeID: after arriving (IsDenNoi) or after winning a battle
    /// there. At the step's target it plays the step's dialogue, then NextCotTruyen; when the
    /// dialogue was played before the battle, the story moves on at once.
    /// </summary>
    public static void CheckMoveToTarget(string nodeID, bool IsDenNoi)
    {
        TestNodeCotTruyen step = node;
        if (IsKetThuc || step == null || step.NameNode != nodeID)
        {
            return;
        }
        if (!IsDenNoi && MapFollowPlayer.listNodeThanh.TryGetValue(nodeID, out NodeThanh nodeThanh) && nodeThanh.IsHienThongBaoTruocKhiDanh)
        {
            IsChoNextCotTruyen = true;
            NextCotTruyen();
            return;
        }
        PlayHoiThoai();
    }

    /// <summary>
    /// Ends the current step: the server records the next step, the step's rewards are posted and
    /// shown, the expanded reward offered, then the next step opens its nodes and takes the mark.
    /// </summary>
    public static void NextCotTruyen()
    {
        if (!IsChoNextCotTruyen)
        {
            return;
        }
        IsChoNextCotTruyen = false;
        string nodeName = MapFollowPlayer.instance.playerTarget.nodeThanh.ID;
        int indexNext = indexCotTruyen + 1;
        RestClient.Post(new CustomRequestHelper("/story/nextStory")
        {
            EnableAuthorizationHeader = true,
            BodyString = new JSONObject
            {
                ["index_story"] = indexNext,
                ["node_name"] = nodeName,
            }.ToString()
        }).Then(res =>
        {
            JSONNode json = JSON.Parse(res.Text);
            indexCotTruyen = json.HasKey("index_story") ? (int)json["index_story"] : indexNext;
            CharacterModel character = CharacterManager.instance.GetCharacter();
            character.Index_story = indexCotTruyen;
            character.CurrentPosition = nodeName;
            if (IsHasRewarded)
            {
                PostReward(DenBuocTiepTheo);
            }
            else
            {
                ShowExpand_Rewards(DenBuocTiepTheo);
            }
        }).Catch(ShowLoi);
    }

    /// <summary>
    /// Takes the rewards of the marker's node and shows them; closing them offers the expanded
    /// reward, then runs actionDone.
    /// </summary>
    public static void PostReward(UnityAction actionDone)
    {
        IsHasRewarded = false;
        RestClient.Post<StoryReward>(new CustomRequestHelper("/story/postReward")
        {
            EnableAuthorizationHeader = true,
            BodyString = new JSONObject
            {
                ["node_name"] = MapFollowPlayer.instance.playerTarget.nodeThanh.ID
            }.ToString()
        }).Then(storyReward =>
        {
            UIRewardStory ui = PopupManager.instance.CreateObj<UIRewardStory>("UIRewardStory", PathRewardStory, false);
            ui.SetContent("Chúc mừng bạn nhận được");
            if (storyReward?.Rewards != null)
            {
                ui.SetContent(storyReward);
            }
            ui.AddActionClose(() =>
            {
                ui.AddActionClose(null);
                ShowExpand_Rewards(actionDone);
            });
        }).Catch(err =>
        {
            ShowLoi(err);
            actionDone?.Invoke();
        });
    }

    /// <summary>
    /// The popup's own requests run on its buttons; whichever way it closes, the story goes on.
    /// </summary>
    private static void ShowExpand_Rewards(UnityAction actionDone)
    {
        if (!IsHasExpand_Rewards)
        {
            actionDone?.Invoke();
            return;
        }
        IsHasExpand_Rewards = false;
        UIExpand_RewardsStory ui = PopupManager.instance.CreateObj<UIExpand_RewardsStory>("UIExpand_RewardsStory", PathRewardStory, false);
        ui.SetContent("Xem quảng cáo để nhận thêm phần thưởng?");
        ui.AddActionXemQC(null);
        ui.AddActionSkip(null);
        ui.AddActionClose(() =>
        {
            ui.AddActionClose(null);
            actionDone?.Invoke();
        });
    }

    private static void DenBuocTiepTheo()
    {
        MoNode(indexCotTruyen);
        DatTanCong(indexCotTruyen);
        MapFollowPlayer.instance.playerTarget.ShowButtonControl();
        if (IsKetThuc)
        {
            MapFollowPlayer.instance.HiddenChamThan();
            ShowKetThuc();
            return;
        }
        ShowChamThan();
        CheckTaiCho();
    }

    /// <summary>
    /// A step without a target, or whose target is the marker's node, plays where the marker
    /// stands: its battle when the node attacks, else its dialogue.
    /// </summary>
    private static void CheckTaiCho()
    {
        TestNodeCotTruyen step = node;
        if (IsKetThuc || step == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(step.NameNode))
        {
            PlayHoiThoai();
            return;
        }
        NodeThanh nodeThanh = MapFollowPlayer.instance.playerTarget.nodeThanh;
        if (nodeThanh == null || nodeThanh.ID != step.NameNode)
        {
            return;
        }
        RestClient.Get(new CustomRequestHelper("/story/info")
        {
            EnableAuthorizationHeader = true,
            Params = new Dictionary<string, string>() { { "node_name", nodeThanh.ID } }
        }).Then(res =>
        {
            JSONNode json = JSON.Parse(res.Text);
            string stt = json["character_map_story"]["status"].Value;
            IsHasRewarded = json["rewards"].IsArray && stt != "rewarded";
            IsHasExpand_Rewards = json["expand_rewards"].IsArray && !string.IsNullOrEmpty(json["character_map_story"]["expand_reward_status"].Value);
            if (stt == "active" && nodeThanh.IsAttack)
            {
                ShowTanCong(nodeThanh, json);
            }
            else
            {
                CheckMoveToTarget(nodeThanh.ID, true);
            }
        }).Catch(ShowLoi);
    }

    private static void ShowTanCong(NodeThanh nodeThanh, JSONNode json)
    {
        if (!nodeThanh.IsHienThongBaoTruocKhiDanh)
        {
            ShowBeginAttack(json);
            return;
        }
        UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", PathHoiThoai);
        ui.SetActionOnTiepTuc(() => ShowBeginAttack(json));
        ui.SetHoiThoai(node.CotTruyen);
    }

    private static void ShowBeginAttack(JSONNode json)
    {
        UIBeginAttack ui = PopupManager.instance.CreateObj<UIBeginAttack>("UIBeginAttack", "Prefabs/InAttack/");
        ui.IsBotStory = true;
        ui.SetInfo(json);
    }

    private static void PlayHoiThoai()
    {
        IsChoNextCotTruyen = true;
        string[][] hoiThoai = node.CotTruyen;
        if (hoiThoai == null)
        {
            NextCotTruyen();
            return;
        }
        UIHopThoai2 ui = PopupManager.instance.CreateObj<UIHopThoai2>("UIHopThoai2", PathHoiThoai);
        ui.SetActionOnTiepTuc(NextCotTruyen);
        ui.SetHoiThoai(hoiThoai);
    }

    private static void ShowMoDau()
    {
        UICotTruyenMoDau ui = PopupManager.instance.CreateObj<UICotTruyenMoDau>("UICotTruyenMoDau", PathHoiThoai);
        ui.SetNoiDung(CotTruyen.Map.MoDau);
        ui.AddActionClose(CheckTaiCho);
        ui.Play();
    }

    private static void ShowKetThuc()
    {
        UICotTruyenMoDau ui = PopupManager.instance.CreateObj<UICotTruyenMoDau>("UICotTruyenMoDau", PathHoiThoai);
        ui.SetNoiDung(CotTruyen.Map.KET_THUC.Select(line => line.Replace("{s}", CharacterManager.character_name)).ToArray());
        ui.AddActionClose(MapFollowPlayer.instance.HiddenChamThan);
        ui.Play();
    }

    private static void ShowChamThan()
    {
        TestNodeCotTruyen step = node;
        if (step == null || string.IsNullOrEmpty(step.NameNode) || !MapFollowPlayer.listNodeThanh.ContainsKey(step.NameNode))
        {
            MapFollowPlayer.instance.HiddenChamThan();
            return;
        }
        MapFollowPlayer.instance.SetNextChamThanCotTruyen(step.NameNode);
    }

    private static void MoNode(int index)
    {
        foreach (string name in CotTruyen.Map.testNodeCotTruyens[index].ListNodeMo)
        {
            if (MapFollowPlayer.listNodeThanh.TryGetValue(name, out NodeThanh nodeThanh))
            {
                nodeThanh.SetActive(true);
            }
        }
    }

    private static void DatTanCong(int index)
    {
        if (index < 0 || index >= CotTruyen.Map.testNodeCotTruyens.Count)
        {
            return;
        }
        NodeAttack nodeAttack = CotTruyen.Map.testNodeCotTruyens[index].NodeAttack;
        if (nodeAttack != null && MapFollowPlayer.listNodeThanh.TryGetValue(nodeAttack.NameNode, out NodeThanh nodeThanh))
        {
            nodeThanh.IsAttack = true;
            nodeThanh.IsHienThongBaoTruocKhiDanh = nodeAttack.IsHienThongBaoTruocKhiDanh;
        }
    }

    private static void ShowLoi(System.Exception err)
    {
        if (err is RequestException reqE)
        {
            PopupManager.instance.ShowReqExMessage(reqE);
        }
        else
        {
            Debug.Log(err);
        }
    }
}
