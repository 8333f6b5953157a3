using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A skill's effect on the board: it flies from the caster's avatar to the middle of the cells the
/// skill hits, stays there a moment, then hides and tells SkillManager it is over, which the board
/// waits for before the skill's clears are played.
/// </summary>
public class SkiiBasic : MonoBehaviour
{
    [SerializeField] private float speed = 2000f;
    [SerializeField] private float timeHieuUng = 0.5f;
    private bool IsPlaying;

    /// <param name="matches">groups of cells hit, as the board's matches: [[{"r":..,"c":..}, ...], ...]</param>
    /// <param name="from">socket id of the caster</param>
    public void SetMatches(JSONNode matches, string from)
    {
        bool IsPlayer = from == BoardGame.instance.playerID;
        Transform tfCaster = IsPlayer ? CircularExplosion.instance.avatarPlayer : CircularExplosion.instance.avatarEnemy;
        Transform tfTarget = IsPlayer ? CircularExplosion.instance.avatarEnemy : CircularExplosion.instance.avatarPlayer;
        transform.position = tfCaster.position;
        IsPlaying = true;
        StartCoroutine(PlaySkill(GetPosTarget(matches, tfTarget.position)));
    }

    private Vector3 GetPosTarget(JSONNode matches, Vector3 posDefault)
    {
        Vector3 sum = Vector3.zero;
        int count = 0;
        if (matches != null && matches.IsArray)
        {
            for (int i = 0; i < matches.AsArray.Count; i++)
            {
                for (int j = 0; j < matches[i].AsArray.Count; j++)
                {
                    CellBoard cell = BoardGame.instance.allCells[(int)matches[i][j]["r"], (int)matches[i][j]["c"]];
                    if (cell != null)
                    {
                        sum += cell.transform.position;
                        count++;
                    }
                }
            }
        }
        return count > 0 ? sum / count : posDefault;
    }

    private IEnumerator PlaySkill(Vector3 posTarget)
    {
        while (Vector3.Distance(transform.position, posTarget) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, posTarget, speed * Time.deltaTime);
            yield return null;
        }
        yield return new WaitForSeconds(timeHieuUng);
        StopSkill();
        gameObject.SetActive(false);
    }

    private void StopSkill()
    {
        if (IsPlaying)
        {
            IsPlaying = false;
            SkillManager.StopSkill();
        }
    }

    /// <summary>
    /// Hidden before its end (the match closed), the skill still lets the board go on.
    /// </summary>
    private void OnDisable()
    {
        StopSkill();
    }
}
