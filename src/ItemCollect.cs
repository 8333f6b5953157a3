/*
 * Fills one reward slot: the sprite is looked up by avatar name with an empty second argument, and
 * the level and quantity are shown as text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class ItemCollect : MonoBehaviour
{
    [SerializeField] Image avatar;
    [SerializeField] TextMeshProUGUI txtLevel, txtSL;

    public void SetInfo(string avatarName, int level, int sl)
    {
        avatar.sprite = SpriteManager.instance.GetSprite(avatarName, "");
        txtLevel.text = level.ToString();
        txtSL.text = sl.ToString();
    }
}
