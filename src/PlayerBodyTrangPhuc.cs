/*
 * Builds a character's look from sprite atlases loaded from Resources at
 * SpriteAtlas/ThoiTrangs/{id}, one atlas per piece, and animates it frame by frame. Each Set
 * method sorts an atlas's sprites by name and files them into per-layer dictionaries. The key is
 * the text before the first underscore, and the last underscore segment picks the layer.
 * UpdateSprite takes frameIndex modulo each list's length for currentAnimation and assigns that
 * frame to the matching SpriteRenderer. SetAvatar resets to SetDefault before applying items.
 * Changing the hat reloads hair through the remembered idToc.
 */
using UnityEngine;
using UnityEngine.U2D;
using System.Linq;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class PlayerBodyTrangPhuc : MonoBehaviour
{
    /// <summary>
    /// UpdateSprite gives bodyParts[i] the frames of dicOutFits list i: 0 for dau, 1 for quanao and
    /// 2 for any other suffix. This array must therefore hold at most three renderers.
    /// </summary>
    [SerializeField] private SpriteRenderer[] bodyParts;
    [SerializeField] private SpriteRenderer sTocTruoc;
    [SerializeField] private SpriteRenderer sTocSau;
    [SerializeField] private SpriteRenderer sMu;
    [SerializeField] private SpriteRenderer sMuSau;
    [SerializeField] private SpriteRenderer sEge;
    [SerializeField] private SpriteRenderer sVuKhi;
    [SerializeField] private SpriteRenderer sAoChoang;
    [SerializeField] private SpriteRenderer sAoChoangTruoc;

    /// <summary>
    /// The last hair atlas id passed to SetToc. SetMu reloads the hair from it whenever the hat
    /// changes.
    /// </summary>
    private string idToc = "";
    /// <summary>
    /// The animation key whose frames UpdateSprite shows. Maps built by GetSprites hold only the
    /// keys stand1 and walk1.
    /// </summary>
    public string currentAnimation = "stand1";
    private bool IsHasMu;

    /// <summary>
    /// Maps an animation key to three frame lists, one per body-part slot. Only SetQuanAo fills it.
    /// </summary>
    public Dictionary<string, List<List<Sprite>>> dicOutFits = new Dictionary<string, List<List<Sprite>>>();
    public Dictionary<string, List<Sprite>> dicVuKhi = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicMus = new Dictionary<string, List<Sprite>>();
    /// <summary>
    /// dicMus holds front hat frames (suffix mu), and dicMuDuois holds every other hat frame.
    /// </summary>
    public Dictionary<string, List<Sprite>> dicMuDuois = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicMat = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicToc = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicTocDuoi = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicAoChoang = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicAoChoangTruoc = new Dictionary<string, List<Sprite>>();
    internal void SetEye(string idEye)
    {
        Debug.Log(idEye);
        // GetSprites returns an empty map when no atlas exists for the id, so an unknown eye id
        // leaves no eye frames.
        dicMat = GetSprites(idEye);
    }
    internal void SetQuanAo(string id)
    {
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{id}");
        // An id with no atlas keeps the outfit as it was.
        if (atlas == null) return;
        dicOutFits.Clear();
        Sprite[] spritesO = new Sprite[atlas.spriteCount];
        atlas.GetSprites(spritesO);
        // Sorting by name fixes the frame order. The order is by string, so a frame numbered 10
        // comes before one numbered 2.
        var sprites = spritesO.OrderBy(x => x.name).ToArray();
        foreach (var item in sprites)
        {
            // The animation key is the text before the first underscore. A sprite name without an
            // underscore makes Substring throw.
            string key = item.name.Substring(0, item.name.IndexOf('_'));
            if (!dicOutFits.ContainsKey(key))
            {
                // Each new key gets all three slot lists at once, so indexing 0 to 2 below always
                // succeeds.
                dicOutFits.Add(key, new List<List<Sprite>> {
                    new List<Sprite>(),
                    new List<Sprite>(),
                    new List<Sprite>(),
                });

            }
            // The layer is the last underscore segment with (Clone) removed. For example,
            // walk1_3_quanao(Clone) gives quanao.
            string typeItem = item.name.Split('_')[item.name.Split('_').Length-1].Replace("(Clone)","");
            if (typeItem == "dau")
            {
                dicOutFits[key][0].Add(item);
            }
            else if (typeItem == "quanao")
            {
                dicOutFits[key][1].Add(item);
            }
            else
            {
                dicOutFits[key][2].Add(item);
            }
        }
    }

    internal void SetToc(string id)
    {
        // Both maps are cleared before loading, so an id without an atlas leaves no hair frames at
        // all.
        dicTocDuoi.Clear();
        dicToc.Clear();
        var data = GetSprites(id);
        foreach (var item in data)
        {
            string key = item.Key;
            foreach (var sprite in item.Value)
            {
                // Frames ending in tocsau are back hair. Every other stand1 or walk1 frame is
                // front hair.
                if("tocsau" == sprite.name.Split('_')[sprite.name.Split('_').Length-1].Replace("(Clone)",""))
                {
                    if(!dicTocDuoi.ContainsKey(key))
                    {
                        dicTocDuoi.Add(key,new List<Sprite>());
                    }
                    dicTocDuoi[key].Add(sprite);
                }
                else{
                    if(!dicToc.ContainsKey(key))
                    {
                        dicToc.Add(key,new List<Sprite>());
                    }
                    dicToc[key].Add(sprite);
                }
            }
        }
        // The id is stored even when its atlas is missing, so a later SetMu reloads this same id.
        idToc = id;
        // Back hair is shown only when "tocsau" sprites were found.
        sTocSau.gameObject.SetActive(dicTocDuoi.Values.Count != 0);
    }

    /// <summary>
    /// An empty id removes the hat. Any other id replaces both hat layers from its atlas, provided
    /// one exists.
    /// </summary>
    public void SetMu(string id = "")
    {
        if (string.IsNullOrEmpty(id))
        {
            IsHasMu = false;
            sMuSau.gameObject.SetActive(false);
            sMu.gameObject.SetActive(false);
            // The hair is rebuilt from idToc whenever the hat changes, both here and after a new
            // hat loads.
            SetToc(idToc);
            return;
        }
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{id}");
        // An id with no atlas keeps the hat as it was.
        if (atlas == null) return;
        IsHasMu = true;
        dicMus.Clear();
        dicMuDuois.Clear();
        Sprite[] spritesO = new Sprite[atlas.spriteCount];
        atlas.GetSprites(spritesO);
        var sprites = spritesO.OrderBy(x => x.name).ToArray();
        foreach (var item in sprites)
        {
            string key = item.name.Substring(0, item.name.IndexOf('_'));
            // Unlike GetSprites, this keeps every animation key, not only stand1 and walk1.
            if ("mu" == item.name.Split('_')[item.name.Split('_').Length-1].Replace("(Clone)",""))
            {
                if (!dicMus.ContainsKey(key))
                {
                    dicMus.Add(key, new List<Sprite>());
                }
                dicMus[key].Add(item);
            }
            else
            {
                if (!dicMuDuois.ContainsKey(key))
                {
                    dicMuDuois.Add(key, new List<Sprite>());
                }
                dicMuDuois[key].Add(item);
            }
        }
        SetToc(idToc);
        // Each hat layer is shown only when its map received at least one frame.
        sMu.gameObject.SetActive(dicMus.Count != 0);
        sMuSau.gameObject.SetActive(dicMuDuois.Count != 0);
    }
    public void SetVuKhi(string id = "")
    {
        
        // The first frame of currentAnimation shows at once when the atlas has one.
        dicVuKhi = GetSprites(id);
        // Index 0 is always valid, because a key is added only together with its first sprite.
        if (dicVuKhi.ContainsKey(currentAnimation)) sVuKhi.sprite = dicVuKhi[currentAnimation][0];
    }

    public void SetAoChoang(string id = "")
    {
        // Clearing comes first, so an empty id and a missing atlas both leave the cape removed and
        // both cape renderers hidden.
        dicAoChoang.Clear();
        dicAoChoangTruoc.Clear();
        if (string.IsNullOrEmpty(id))
        {
            sAoChoang.gameObject.SetActive(false);
            sAoChoangTruoc.gameObject.SetActive(false);
            return;
        }
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{id}");
        if (atlas != null)
        {
            Sprite[] spritesO = new Sprite[atlas.spriteCount];
            atlas.GetSprites(spritesO);
            var sprites = spritesO.OrderBy(x => x.name).ToArray();

            foreach (var item in sprites)
            {
                string key = item.name.Substring(0, item.name.IndexOf('_'));
                // Frames ending in aokhoacsau form the back cape. All others go to the front cape.
                if ("aokhoacsau" == item.name.Split('_')[item.name.Split('_').Length-1].Replace("(Clone)",""))
                {
                    if (!dicAoChoang.ContainsKey(key))
                    {
                        dicAoChoang.Add(key, new List<Sprite>());
                    }
                    dicAoChoang[key].Add(item);
                }
                else
                {
                    if (!dicAoChoangTruoc.ContainsKey(key))
                    {
                        dicAoChoangTruoc.Add(key, new List<Sprite>());
                    }
                    dicAoChoangTruoc[key].Add(item);
                }
            }
        }
        sAoChoang.gameObject.SetActive(dicAoChoang.Count != 0);
        sAoChoangTruoc.gameObject.SetActive(dicAoChoangTruoc.Count != 0);
    }
    /// <summary>
    /// Only "stand1" and "walk1" sprites are kept; other animation keys are dropped. An id with no
    /// atlas gives an empty map.
    /// </summary>
    private Dictionary<string, List<Sprite>> GetSprites(string id)
    {
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{id}");
        if(atlas == null)
        {
            return new Dictionary<string, List<Sprite>>();
        }
        Dictionary<string, List<Sprite>> result = new Dictionary<string, List<Sprite>>();
        Sprite[] spritesO = new Sprite[atlas.spriteCount];
        atlas.GetSprites(spritesO);
        var sprites = spritesO.OrderBy(x => x.name).ToArray();
        foreach (var item in sprites)
        {
            string key = item.name.Substring(0, item.name.IndexOf('_'));
            // Every other key is skipped. So if currentAnimation is anything else, it finds no
            // frames in the eye, hair or weapon maps.
            if (key == "stand1" || key == "walk1")
            {
                if (!result.ContainsKey(key))
                {
                    result.Add(key, new List<Sprite>());
                }
                result[key].Add(item);
            }
        }

        return result;
    }
    /// <summary>
    /// Loads fixed base atlases for eyes, hair, outfit and weapon, and removes the hat and cape.
    /// SetMu runs after SetToc, so it reloads the hair just set.
    /// </summary>
    public void SetDefault()
    {
        SetEye("50004");
        SetToc("48750");
        SetMu();
        SetQuanAo("1060091-1040103-1082010-1072133");
        SetAoChoang();
        SetVuKhi("1300000");
    }
    /// <summary>
    /// Each key of items names an item type, and its value is the atlas id. Keys that match no type
    /// are ignored.
    /// </summary>
    public void SetAvatar(JSONNode items)
    {
        // Starting from the defaults means any slot not listed keeps the base look.
        SetDefault();
        // An exception stops the loop but keeps the pieces already applied. The exception is only
        // logged.
        try
        {
            foreach (string key in items.Keys)
            {
                if (ITEM_TYPE.TRANG_BI_VU_KHIS.Contains(key))
                {
                    SetVuKhi((string)items[key]);
                }
                else if (key == ITEM_TYPE.THOI_TRANG_MAT)
                {
                    SetEye((string)items[key]);
                }
                else if (key == ITEM_TYPE.THOI_TRANG_TOC)
                {
                    SetToc((string)items[key]);
                }
                else if (key == ITEM_TYPE.THOI_TRANG_MU)
                {
                    SetMu((string)items[key]);
                }
                else if (key == ITEM_TYPE.THOI_TRANG_QUAN_AO)
                {
                    SetQuanAo((string)items[key]);
                }
                else if (key == ITEM_TYPE.THOI_TRANG_AO_CHOANG)
                {
                    SetAoChoang((string)items[key]);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// Uses the same dispatch as the JSON overload. It takes the type from Item.Type and the atlas
    /// id from LevelItemInfo.Avatar.
    /// </summary>
    public void SetAvatar(List<ItemInfoModel> items)
    {
        SetDefault();
        try
        {
            foreach (var it in items)
            {
                if (ITEM_TYPE.TRANG_BI_VU_KHIS.Contains(it.Item.Type))
                {
                    SetVuKhi(it.LevelItemInfo.Avatar);
                }
                else if (it.Item.Type == ITEM_TYPE.THOI_TRANG_MAT)
                {
                    SetEye(it.LevelItemInfo.Avatar);
                }
                else if (it.Item.Type == ITEM_TYPE.THOI_TRANG_TOC)
                {
                    SetToc(it.LevelItemInfo.Avatar);
                }
                else if (it.Item.Type == ITEM_TYPE.THOI_TRANG_MU)
                {
                    SetMu(it.LevelItemInfo.Avatar);
                }
                else if (it.Item.Type == ITEM_TYPE.THOI_TRANG_QUAN_AO)
                {
                    SetQuanAo(it.LevelItemInfo.Avatar);
                }
                else if (it.Item.Type == ITEM_TYPE.THOI_TRANG_AO_CHOANG)
                {
                    SetAoChoang(it.LevelItemInfo.Avatar);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// frameIndex wraps separately for each layer, so layers of different lengths loop on their
    /// own. For example, frameIndex 7 shows frame 3 of a 4-frame list and frame 1 of a 3-frame
    /// list. frameIndex must be non-negative, because a negative remainder would index before the
    /// start of the list.
    /// </summary>
    public void UpdateSprite(int frameIndex)
    {
        // If the outfit has no key for currentAnimation, every body part keeps its last sprite.
        if (dicOutFits.ContainsKey(currentAnimation))
        {
            for (int i = 0; i < bodyParts.Length; i++)
            {
                var partSprites = dicOutFits[currentAnimation][i];
                // An empty body-part list skips only that part, which keeps its last sprite.
                if (partSprites.Count == 0) continue;
                bodyParts[i].sprite = partSprites[frameIndex % partSprites.Count];
            }
        }
        if (dicVuKhi.ContainsKey(currentAnimation))
        {
            sVuKhi.sprite = dicVuKhi[currentAnimation][frameIndex % dicVuKhi[currentAnimation].Count];
        }
        // These checks read each renderer's enabled flag, not the GameObject active state that the
        // Set methods toggle. A hidden layer therefore still has its sprite updated.
        if (sMu.enabled)
        {
            if (dicMus.ContainsKey(currentAnimation))
            {
                sMu.sprite = dicMus[currentAnimation][frameIndex % dicMus[currentAnimation].Count];
            }
            if (dicMuDuois.ContainsKey(currentAnimation))
            {
                sMuSau.sprite = dicMuDuois[currentAnimation][frameIndex % dicMuDuois[currentAnimation].Count];
            }
        }
        if (sEge.enabled)
        {
            if (dicMat.ContainsKey(currentAnimation))
            {
                sEge.sprite = dicMat[currentAnimation][frameIndex % dicMat[currentAnimation].Count];
            }
        }
        if (sTocTruoc.enabled)
        {
            if (dicToc.ContainsKey(currentAnimation))
            {
                sTocTruoc.sprite = dicToc[currentAnimation][frameIndex % dicToc[currentAnimation].Count];
            }
            // Back hair is updated only while the front hair renderer is also enabled.
            if (sTocSau.enabled)
            {
                if (dicTocDuoi.ContainsKey(currentAnimation))
                {
                    sTocSau.sprite = dicTocDuoi[currentAnimation][frameIndex % dicTocDuoi[currentAnimation].Count];
                }
            }
        }
        if (sAoChoang.enabled)
        {
            if (dicAoChoang.ContainsKey(currentAnimation))
            {
                sAoChoang.sprite = dicAoChoang[currentAnimation][frameIndex % dicAoChoang[currentAnimation].Count];
            }
            if (dicAoChoangTruoc.ContainsKey(currentAnimation))
            {
                // The front cape's GameObject is toggled every frame, so it appears only in
                // animations that have front cape frames.
                sAoChoangTruoc.gameObject.SetActive(true);
                sAoChoangTruoc.sprite = dicAoChoangTruoc[currentAnimation][frameIndex % dicAoChoangTruoc[currentAnimation].Count];
            }else sAoChoangTruoc.gameObject.SetActive(false);
        }
    }
}
