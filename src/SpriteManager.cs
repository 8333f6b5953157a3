/*
 * Scene singleton holding sprites, sprite atlases and colors set in the Inspector, with lookups by
 * id, rarity or chest type. Most lookups read one atlas by id, and the static color methods map
 * rarity strings to a Color or to a rich-text color tag.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SpriteManager : MonoBehaviour
{
    public static SpriteManager instance;

    public Sprite sHeartOn;

    public Sprite sHeartOff;
    public Sprite sLock;
    public Sprite sUnlock;
    public Sprite sGold;
    public Sprite SKimCuong;
    public Sprite sMoney;
    public Sprite sRuongDong;
    public Sprite sRuongBac;
    public Sprite sRuongVang;

    [Header("Thoi Trang")] public SpriteAtlas sCanh;

    public SpriteAtlas sGif;
    public SpriteAtlas sHair;

    public SpriteAtlas sHuyHieu;
    public SpriteAtlas sMat;
    public SpriteAtlas sMu;
    public SpriteAtlas sQuanAo;
    public SpriteAtlas sSkill;

    public SpriteAtlas sItems;
    public SpriteAtlas sEvent;

    public Sprite sBGItem;
    public Sprite sBGIsManh;

    public Color sBGMenuKhoClick;
    public Color sGBMenuKhoUnclick;

    public SpriteAtlas sMapKhuVuc;

    private void Awake() => instance = this;

    /// <summary>
    /// Matching is exact and case-sensitive; the first case is spelled RATE, and any other string,
    /// including null, gives gray.
    /// </summary>
    public static Color GetColor(string rate)
    {
        switch (rate)
        {
            case "RATE":
                return Color.green;
            case "EPIC":
                return new Color(1, 0f, 1);
            case "LEGENDARY":
                return new Color(1, 0.6666667f, 0f);
            case "ULTIMATE":
                return Color.red;
        }

        return Color.gray;
    }

    /// <summary>
    /// Returns only the opening color tag, so the caller must close it. The colors match GetColor
    /// for each rarity.
    /// </summary>
    public static string GetStringColor(string rate)
    {
        string colorRes;

        switch (rate)
        {
            case "RATE":
                colorRes = Color.green.ToHex(); //Green
                break;
            case "EPIC":
                colorRes = new Color(1, 0f, 1).ToHex(); //Pink
                break;
            case "LEGENDARY":
                colorRes = new Color(1, 0.6666667f, 0f).ToHex(); //Orange
                break;
            case "ULTIMATE":
                colorRes = Color.red.ToHex(); //Red
                break;
            default:
                colorRes = Color.gray.ToHex(); //Gray
                break;
        }

        return "<color=" + colorRes + ">";
    }

    public Sprite Get_BG_Rate(bool IsManhGhep = false)
    {
        if (!IsManhGhep)
            return sBGItem;
        else
            return sBGIsManh;
    }

    /// <summary>
    /// TypeItem is not read; every id is looked up in sItems, and GetThoiTrang below does the same.
    /// </summary>
    public Sprite GetSprite(string ID, string TypeItem = "") => sItems.GetSprite(ID);

    /// <summary>
    /// Unknown chest types return null, so callers must handle a missing sprite.
    /// </summary>
    public Sprite GetSpriteTrunk(string type)
    {
        switch (type)
        {
            case "ruong_dong":
                return sRuongDong;
            case "ruong_bac":
                return sRuongBac;
            case "ruong_vang":
                return sRuongVang;
        }

        return null;
    }

    /// <summary>
    /// Get_Shop below also returns null for every avatar.
    /// </summary>
    internal Sprite GetSpriteNull()
    {
        return null;
    }

    internal Sprite Get_IconKhuVuc(string ID) => sMapKhuVuc.GetSprite(ID);

    internal Sprite Get_Shop(string avatar)
    {
        return null;
    }

    public Sprite GetThoiTrang(string ID, string TypeThoiTrang) => sItems.GetSprite(ID);

    public Sprite GetSkill(string ID) => sSkill.GetSprite(ID);

    public Sprite GetEventSprite(string ID) => sEvent.GetSprite(ID);
}
