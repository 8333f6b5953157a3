/*
 * Shows one slot in the consignment grid, which is either locked or unlocked and either empty or
 * holding a listing. SetLock and SetUnlock choose the base sprite and state. SetInfo fills the
 * slot with a listing's icon and quantity, and Reset empties it again while keeping its locked or
 * unlocked look. AddAction wires the button to pass the stored listing to a callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIItemBan : MonoBehaviour
{
    [SerializeField] private Image avatar;
    [SerializeField] private GameObject soLuongGameObj;
    [SerializeField] private Button btnClick;
    private TextMeshProUGUI soLuong;
    private SellingItemInfoModel item;
    private string ItemId;
    private int Quantity;
    private int LevelNumber;
    private bool isLock;
    private bool isSetted;

    private void Awake()
    {
        // The quantity label is taken as the first child of the quantity object, so that object's
        // child order matters.
        soLuong = soLuongGameObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
    }

    public void SetInfo(SellingItemInfoModel item)
    {
        // IsSetted is set here; the grid reads it to find empty slots and to decide which slots
        // get click handlers.
        isSetted = true;
        soLuongGameObj.SetActive(true);
        ItemId = item.Item.Item_id;
        Quantity = item.Quantity;
        LevelNumber = item.LevelItemInfo.Level_number;
        avatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, item.Item.Type);
        soLuong.text = Quantity.ToString();
        this.item = item;
    }

    public void SetLock()
    {
        avatar.sprite = SpriteManager.instance.sLock;
        isLock = true;
    }
    public void SetUnlock()
    {
        avatar.sprite = SpriteManager.instance.sUnlock;
        isLock = false;
    }

    private void OnClickItem()
    {
        if (isLock)
        {
            return;
        }
    }
    public bool IsLock()
    {
        return isLock;
    }
    public bool IsSetted()
    {
        return isSetted;
    }

    public void Reset()
    {
        isSetted = false;
        item = null;
        ItemId = "";
        Quantity = 0;
        LevelNumber = 0;
        // Reset keeps the locked sprite on a locked slot and puts the unlocked sprite on any other
        // slot, which replaces the listing's icon.
        if (avatar.sprite == SpriteManager.instance.sLock)
        {
            avatar.sprite = SpriteManager.instance.sLock;
        }
        else
        {
            avatar.sprite = SpriteManager.instance.sUnlock;
        }
        soLuongGameObj.SetActive(false);
        // Clearing the listeners makes an emptied slot ignore clicks until AddAction is called
        // again.
        btnClick.onClick.RemoveAllListeners();
    }
    public void AddAction(UnityAction<SellingItemInfoModel> action)
    {
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(() =>
        {
            // The lambda reads the item field when clicked, so it passes the slot's current
            // listing, not the one present when AddAction ran.
            action?.Invoke(item);
        });
    }
}
