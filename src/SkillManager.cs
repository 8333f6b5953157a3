/*
 * Loads the character's skills from the server, kept in the order given by SKILL_NAME_CLASS, and
 * spawns skill effect objects from tableSkill. The static IsEndAniSkill flag is cleared by
 * CreateSkill and set by StopSkill.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    public static SkillManager instance;
    public ScripTableSkill tableSkill;

    private void Awake() => instance = this;

    private List<SkillInfoModel> skillInfos;

    public static bool IsEndAniSkill;

    public List<SkillInfoModel> GetSkillInfos()
    {
        return skillInfos;
    }

    public SkillInfoModel GetSkill(int index)
    {
        return skillInfos[index];
    }

    /// <summary>
    /// skillInfos is replaced with an empty list at once and filled only when the response arrives,
    /// so reads before then see fewer entries. A name with no match in the response adds null,
    /// which keeps each index aligned with GetNameSkill.
    /// </summary>
    public void GetSkill(string classSkill)
    {
        var list = skillInfos = new List<SkillInfoModel>();
        RestClient.GetArray<SkillInfoModel>(new CustomRequestHelper("/skill/character-skill/")
        {
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            foreach (string nameSkill in SKILL_NAME_CLASS.GetListSkill(classSkill))
            {
                SkillInfoModel skillInfoModel = response.FirstOrDefault(x => x.Skill.Name == nameSkill);
                list.Add(skillInfoModel);
            }
        });
    }

    public void CreateSkill(string skillName, JSONNode matches, string from)
    {
        IsEndAniSkill = false;
        // The prefab is looked up in tableSkill by skill name, so the table's entry names must
        // match these skill names.
        PoolManager.instance.CreateObj(skillName, tableSkill.GetObj(skillName), CircularExplosion.instance.tfCanvas)
            .GetComponent<SkiiBasic>().SetMatches(matches, from);
    }

    public static void StopSkill()
    {
        IsEndAniSkill = true;
    }
}
