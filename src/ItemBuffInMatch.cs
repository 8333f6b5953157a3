/*
 * Drives one slot of an in-match buff bar. SetItem fills the slot with an id, an icon and a count.
 * Click passes a filled slot's ID, icon and count to UIMatchMaking.instance.AddItemKhoBuff, then
 * empties the slot and leaves only the add animation showing. IsHasData, ID, iconAvatar and
 * soluong hold the state Click reads, so SetItem must run before a click for anything to be passed
 * on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemBuffInMatch : MonoBehaviour
{

    [SerializeField] Image avatar;

    [SerializeField] GameObject objBoxSelected;

    [SerializeField] GameObject objAniAdd;
    public Button btnClick;
    [SerializeField]
    GameObject objSoLuong;
    [SerializeField]
    TextMeshProUGUI txtSoLuong;
    public bool IsHasData;
    public string ID = "";
    public int Index;
    public string iconAvatar = "";
    public int soluong;
    public void SetItem(int index,string id, string idIcon,int soluong)
    {
        this.Index = index;
        this.ID = id;
        this.iconAvatar = idIcon;
        this.IsHasData = true;
        objAniAdd.SetActive(false);
      
        // An empty icon id stops here with IsHasData already true, so the avatar, count text and
        // soluong keep their earlier values.
        if (string.IsNullOrEmpty(idIcon))
            return;
        avatar.gameObject.SetActive(true);
        avatar.sprite = SpriteManager.instance.GetSprite(idIcon, "");
        this.soluong = soluong;
        objSoLuong.SetActive(true);
        this.txtSoLuong.text = soluong.ToString();

    }
    public void ShowAniAdd()
    {
        avatar.gameObject.SetActive(false);
        objBoxSelected.SetActive(false);
        objSoLuong.SetActive(false);
        objAniAdd.SetActive(true);
    }
    public void SetNull()
    {
        avatar.gameObject.SetActive(false);
        objBoxSelected.SetActive(false);
        objAniAdd.SetActive(false);
        objSoLuong.SetActive(false);
        this.IsHasData = false;
        this.ID = "";
        iconAvatar = "";
    }
    public void SetActive(bool value)
    {
        this.gameObject.SetActive(value);
    }
    public void BlockButton()
    {
        btnClick.interactable = false;
    }
    public void Click()
    {
        if (IsHasData)
        {
            UIMatchMaking.instance.AddItemKhoBuff(ID, iconAvatar,soluong);
        }
        // SetNull runs before ShowAniAdd, so the slot always ends empty with only the add
        // animation visible, whether or not it held data.
        SetNull();
        ShowAniAdd();
    }
    public void UnClick()
    {
        // The add animation shows only when the slot is empty.
        objAniAdd.SetActive(!IsHasData);
        objBoxSelected.SetActive(false);
    }
}
