/*
 * Fills one character-selection slot in one of two states: empty, with the level text cleared, the
 * avatar hidden and every child of tfListItem turned off, or filled with a character's level,
 * class name and worn items on the avatar.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemChonNhanVat : MonoBehaviour
{
    [SerializeField] private Transform tfListItem;
    [SerializeField] private TextMeshProUGUI txtLv;
    [SerializeField] private UIAvatarPlayer avatarPlayer;
    [SerializeField] private Button btnClick;

    public void SetInfoNull(UnityAction action)
    {
        foreach (Transform item in tfListItem)
        {
            item.gameObject.SetActive(false);
        }
        txtLv.text = "";
        avatarPlayer.SetActive(false);
        // Clearing first keeps a single click action when the slot is refilled.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
    }

    internal void SetInfo(CharacterModel character, UnityAction action)
    {
        txtLv.text = $"Cấp: {character.Level} - {PLAYER_CLASS.GetClass(character.Class)}";
        avatarPlayer.SetActive(true);
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
        avatarPlayer.SetAvatar(character.Items);
    }
}
