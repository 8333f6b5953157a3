/*
 * Binds the battle skill buttons to SkillManager entries by index and sends skill use over the
 * socket. OnEnable sets each button's info and click action and enables the button only when the
 * character's Mp covers the skill's Mana_usage; ReCheckMana repeats that check with mana from
 * battle updates. A click emits only when it is the player's turn and the board is READY. The
 * board then switches to WAIT_TURN, so further clicks are refused until the status changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UISkillInAttack : MonoBehaviour
{

    [SerializeField] private UISlider sliderMP_Player;
    [SerializeField] private BoardGame boardGame;

    [SerializeField] private List<ItemSkill> listSkill;
    public static UISkillInAttack instance;

    private void Awake()
    {
        instance = this;
    }
    public void OnEnable()
    {
        for (int i = 0; i < listSkill.Count; i++)
        {
            // j copies i so that each click closure keeps its own index rather than the loop's
            // final value.
            int j = i;
            SkillInfoModel skillInfo = SkillManager.instance.GetSkill(j);
            listSkill[j].SetInfo(skillInfo.LevelSkillInfo);
            listSkill[j].AddAction(new UnityAction(() =>
            {
                if (boardGame.IsYourTurn && boardGame.statusTurn == BOARD_STATUS.READY)
                {
                    PostEmitSkill(skillInfo.Skill.Skill_id, skillInfo.Skill.Name);
                }
                else
                {
                    ShowThongBao();
                }
            }));
            Debug.Log("Mana_usage: " + skillInfo.LevelSkillInfo.Stat.Mana_usage.ToString() + " - PlayerMp: " + CharacterManager.instance.GetCharacter().Mp.ToString());
            listSkill[i].SetEnabled(CharacterManager.instance.GetCharacter().Mp >= skillInfo.LevelSkillInfo.Stat.Mana_usage);
        }
    }

    public void ReCheckMana(int playerMana)
    {
        for (int i = 0; i < listSkill.Count; i++)
        {
            if (SkillManager.instance.GetSkill(i).LevelSkillInfo.Stat.Mana_usage <= playerMana)
            {
                listSkill[i].SetEnabled(true);
            }
            else
            {
                listSkill[i].SetEnabled(false);
            }
        }
    }

    void ShowThongBao(string value = "Không thể dùng kỹ năng")
    {
        ObjThongBaoDungVatPham.instance.SetContent(value);
    }

    private void PostEmitSkill(string id, string nameskill)
    {
        ShowThongBao(nameskill);
        boardGame.SetTurn(BOARD_STATUS.WAIT_TURN);
        SocketManager.socket.EmitStringAsJSON("play-bot", new SimpleJSON.JSONObject() { ["skill"] = new SimpleJSON.JSONObject() { ["id"] = id, ["name"] = nameskill } }.ToString());
    }
}
