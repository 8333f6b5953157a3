using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A skill's button in battle: its icon and mana cost; it can be pressed only while the player's
/// mana covers the cost.
/// </summary>
public class ItemSkill : MonoBehaviour
{
    [SerializeField] private Image avatar;
    [SerializeField] private TextMeshProUGUI txtMana;
    [SerializeField] private Button btnClick;

    public void SetInfo(LevelSkillInfo levelSkillInfo)
    {
        avatar.sprite = SpriteManager.instance.GetSkill(levelSkillInfo.Avatar);
        txtMana.text = levelSkillInfo.Stat.Mana_usage.ToString();
    }

    /// <summary>
    /// Replaces the earlier action, so enabling the panel again does not stack them.
    /// </summary>
    public void AddAction(UnityAction action)
    {
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
    }

    public void SetEnabled(bool value)
    {
        btnClick.interactable = value;
    }
}
