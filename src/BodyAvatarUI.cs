/*
 * Builds a layered character portrait from sprite atlases, loaded through Resources under
 * SpriteAtlas/ThoiTrangs/, with one atlas per equipped item. Each Set method reloads one layer: it
 * sorts the sprites by name, groups them by the text before the first underscore (the animation
 * name), and enables the layer's Image only when something loaded. UpdateSprite is called with a
 * running frame index. For each layer it shows the sprite of currentAnimation at that index modulo
 * the list length, so frames wrap. Grouping follows name order, so frame numbers sort as text: a
 * frame named Run_10 comes before Run_2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class BodyAvatarUI : MonoBehaviour
{
    /// <summary>
    /// Entry i is filled from list i of the current animation in dicOutFits, so the order must be
    /// head (0), clothes (1), then other parts (2).
    /// </summary>
    [SerializeField] UnityEngine.UI.Image[] bodyParts;  // Các image của nhân vật
    [SerializeField] Image imgVuKhi;
    [SerializeField] Image imgMu;
    [SerializeField] Image imgMat;
    [SerializeField] Image imgToc;
    [SerializeField] Image imgTocDuoi;
    [SerializeField] Image imgAoChoang;
    [SerializeField] Image imgAoChoangTruoc;
    private Animator animator;
    /// <summary>
    /// UpdateSprite uses this as the key in every layer dictionary, so it must match a sprite-name
    /// prefix exactly, including case.
    /// </summary>
    public string currentAnimation = "Idel";
    [Header("Atlas")]
    public string pathAtlasOutFits;
    public string pathAtlasMat;
    public string pathAtlasMu;
    public string pathAtlasVuKhi;
    /// <summary>
    /// Each value always holds exactly three lists, created together the first time an animation is
    /// seen.
    /// </summary>
    public Dictionary<string, List<List<Sprite>>> dicOutFits = new Dictionary<string, List<List<Sprite>>>(); // Key là animation,, value là dic các sprite tương ứng với từng animation Frame index sẽ là index của phần body
    public Dictionary<string, List<Sprite>> dicVuKhi = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicMus = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicMat = new Dictionary<string, List<Sprite>>();
    /// <summary>
    /// LoadBodyToc fills this and dicTocDuoi together, so both get a key for every animation in the
    /// hair atlas, even when its list stays empty.
    /// </summary>
    public Dictionary<string, List<Sprite>> dicToc = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicTocDuoi = new Dictionary<string, List<Sprite>>();
    /// <summary>
    /// Unlike the hair dictionaries, the cape dictionaries get a key only when a sprite of that
    /// layer exists, so they never hold empty lists.
    /// </summary>
    public Dictionary<string, List<Sprite>> dicAoChoang = new Dictionary<string, List<Sprite>>();
    public Dictionary<string, List<Sprite>> dicAoChoangTruoc = new Dictionary<string, List<Sprite>>();
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }
    public void SetEye(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            LoadBody(path, dicMat);
            // LoadBody has already cleared the dictionary, so a path with no atlas leaves the eyes
            // hidden instead of showing the previous item.
            imgMat.enabled = dicMat.Count != 0;
        }
        else
            imgMat.enabled = false;
    }
    public void SetQuanAo(string path)
    {
        // Outfit parts have no enable flag: a missing atlas keeps the previous outfit, and a
        // loaded one changes the images only when UpdateSprite next runs.
        LoadOutFit(path);
    }
    public void SetAoChoang(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            // LoadBodyAoChoang only adds, so without this clear the previous cape's sprites would
            // mix into the new one. An empty path skips the clear and just disables both images.
            dicAoChoang.Clear();
            dicAoChoangTruoc.Clear();
            LoadBodyAoChoang(path);
            imgAoChoang.enabled = dicAoChoang.Count != 0;
            imgAoChoangTruoc.enabled = dicAoChoangTruoc.Count != 0;
        }
        else
        {
            imgAoChoang.enabled = false;
            imgAoChoangTruoc.enabled = false;
        }
    }
    public void SetToc(string path)
    {
        // Cleared even for an empty path, so a path with no atlas leaves both hair layers empty
        // and disabled.
        dicToc.Clear(); dicTocDuoi.Clear();
        LoadBodyToc(path);
        imgToc.enabled = dicToc.Count != 0;
        imgTocDuoi.enabled = dicTocDuoi.Count != 0;
    }
    public void SetMu(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            LoadBody(path, dicMus);
            imgMu.enabled = dicMus.Count != 0;
        }
        else
            imgMu.enabled = false;
    }
    public void SetVuKhi(string path)
    {
        // No empty-path check is needed here: LoadBody clears first, so any path without an atlas
        // ends with an empty dictionary and a disabled weapon image.
        LoadBody(path, dicVuKhi);
        imgVuKhi.enabled = dicVuKhi.Count != 0;
    }
    private void LoadOutFit(string path)
    {
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{path}");
        // A path with no atlas keeps the outfit as it was.
        if (atlas == null)
            return;
        // Cleared only after the atlas is found, which is why a bad path leaves the old outfit in
        // place.
        dicOutFits.Clear();
        Sprite[] sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        sprites = sprites.OrderBy(x => x.name).ToArray();
        foreach (Sprite sprite in sprites)
        {
            // A name with no underscore makes IndexOf return -1 and Substring throw, which stops
            // the load partway through.
            string animationName = sprite.name.Substring(0, sprite.name.IndexOf('_'));
            if (!dicOutFits.ContainsKey(animationName))
            {
                dicOutFits.Add(animationName, new List<List<Sprite>>()
                {
                    new List<Sprite>(),new List<Sprite>(),new List<Sprite>()
                });
            }
            string[] parts = sprite.name.Split('_');
            // Uses the last underscore-separated token with "(Clone)" stripped. For example,
            // "Attack_03_quanao(Clone)" gives animation Attack and tag quanao, so it goes to list
            // 1.
            string partTag = parts[^1].Replace("(Clone)", "");
            if (partTag == "dau")
            {
                dicOutFits[animationName][0].Add(sprite);
            }
            else if (partTag == "quanao")
            {
                dicOutFits[animationName][1].Add(sprite);
            }
            else
            {
                dicOutFits[animationName][2].Add(sprite);
            }
        }
    }
    private void LoadBodyToc(string path)
    {
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{path}");
        if (atlas == null)
            return;
        Sprite[] sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        sprites = sprites.OrderBy(x => x.name).ToArray();
        foreach (Sprite sprite in sprites)
        {
            string animationName = sprite.name.Substring(0, sprite.name.IndexOf('_'));
            if (!dicToc.ContainsKey(animationName))
            {
                dicToc.Add(animationName, new List<Sprite>());
            }
            if (!dicTocDuoi.ContainsKey(animationName))
            {
                dicTocDuoi.Add(animationName, new List<Sprite>());
            }
            // Only the tag tocsau goes to the lower-hair layer; every other tag counts as upper
            // hair.
            string lowerHairTag = "tocsau";
            string[] parts = sprite.name.Split('_');
            if (lowerHairTag == parts[^1].Replace("(Clone)", ""))
            {
                dicTocDuoi[animationName].Add(sprite);
            }
            else
            {
                dicToc[animationName].Add(sprite);
            }
        }
    }
    private void LoadBodyAoChoang(string path)
    {
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{path}");
        if (atlas == null)
            return;
        Sprite[] sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        sprites = sprites.OrderBy(x => x.name).ToArray();
        foreach (Sprite sprite in sprites)
        {
            string animationName = sprite.name.Substring(0, sprite.name.IndexOf('_'));
            string[] parts = sprite.name.Split('_');
            string partTag = parts[^1].Replace("(Clone)", "");
            // Only aokhoacsau feeds the back cape; any other tag lands in the front cape.
            if ("aokhoacsau" == partTag)
            {
                if (!dicAoChoang.ContainsKey(animationName))
                {
                    dicAoChoang.Add(animationName, new List<Sprite>());
                }
                dicAoChoang[animationName].Add(sprite);
            }
            else
            {
                if (!dicAoChoangTruoc.ContainsKey(animationName))
                {
                    dicAoChoangTruoc.Add(animationName, new List<Sprite>());
                }
                dicAoChoangTruoc[animationName].Add(sprite);
            }
        }
    }

    private void LoadBody(string path, Dictionary<string, List<Sprite>> layerSprites)
    {
        // Cleared before the atlas check, so the caller sees an empty layer when loading fails.
        layerSprites.Clear();
        SpriteAtlas atlas = Resources.Load<SpriteAtlas>($"SpriteAtlas/ThoiTrangs/{path}");
        if (atlas == null)
        {
            Debug.Log("Path null" + path);
            return;
        }
        Sprite[] sprites = new Sprite[atlas.spriteCount];
        atlas.GetSprites(sprites);
        sprites = sprites.OrderBy(x => x.name).ToArray();
        foreach (Sprite sprite in sprites)
        {
            string animationName = sprite.name.Substring(0, sprite.name.IndexOf('_'));
            if (!layerSprites.ContainsKey(animationName))
            {
                layerSprites.Add(animationName, new List<Sprite>());
            }
            layerSprites[animationName].Add(sprite);
        }
    }
    public void UpdateSprite(int frameIndex)
    {
        if (dicOutFits.ContainsKey(currentAnimation))
            for (int i = 0; i < bodyParts.Length; i++)
            {
                List<Sprite> partList = dicOutFits[currentAnimation][i];
                if (partList.Count == 0)
                {
                    // Skips only this part, which keeps its old sprite for this frame.
                    continue;
                }
                // Each list wraps on its own length: with frameIndex 7 and three sprites, sprite 7
                // % 3 = 1 is shown.
                bodyParts[i].sprite = partList[frameIndex % partList.Count];
            }
        if (dicVuKhi.ContainsKey(currentAnimation))
        {
            // Not gated on imgVuKhi.enabled, but a failed load leaves the dictionary empty, so
            // this branch is skipped then.
            imgVuKhi.sprite = dicVuKhi[currentAnimation][frameIndex % dicVuKhi[currentAnimation].Count];
        }
        // Hat and eyes update only while enabled, so a disabled layer keeps its last sprite.
        if (imgMu.enabled && dicMus.ContainsKey(currentAnimation))
        {
            imgMu.sprite = dicMus[currentAnimation][frameIndex % dicMus[currentAnimation].Count];
        }
        if (imgMat.enabled && dicMat.ContainsKey(currentAnimation))
        {
            imgMat.sprite = dicMat[currentAnimation][frameIndex % dicMat[currentAnimation].Count];
        }
        // The upper hair list may be empty too; that animation then keeps the last sprite.
        if (imgToc.enabled && dicToc.ContainsKey(currentAnimation) && dicToc[currentAnimation].Count != 0)
        {
            imgToc.sprite = dicToc[currentAnimation][frameIndex % dicToc[currentAnimation].Count];
        }
        // dicTocDuoi can hold an empty list for an animation. The modulo then divides by zero, and
        // the catch hides the layer's object until an animation with lower hair shows it again.
        try
        {
            if (imgTocDuoi.enabled && dicTocDuoi.ContainsKey(currentAnimation))
            {
                imgTocDuoi.sprite = dicTocDuoi[currentAnimation][frameIndex % dicTocDuoi[currentAnimation].Count];
                imgTocDuoi.gameObject.SetActive(true);
            }
        }
        catch
        {
            imgTocDuoi.gameObject.SetActive(false);
        }
        if (imgAoChoang.enabled)
        {
            // Hidden by its object, so that the next animation with back-cape frames shows it again.
            if (dicAoChoang.ContainsKey(currentAnimation))
            {
                imgAoChoang.sprite = dicAoChoang[currentAnimation][frameIndex % dicAoChoang[currentAnimation].Count];
                imgAoChoang.gameObject.SetActive(true);
            }
            else
            {
                imgAoChoang.gameObject.SetActive(false);
            }
        }
        // When currentAnimation has no front-cape key, the image stays enabled and keeps showing
        // its previous sprite.
        if (imgAoChoangTruoc.enabled)
        {
            try
            {
                if (dicAoChoangTruoc.ContainsKey(currentAnimation))
                {
                    imgAoChoangTruoc.sprite = dicAoChoangTruoc[currentAnimation][frameIndex % dicAoChoangTruoc[currentAnimation].Count];
                }
            }
            catch
            {
                imgAoChoangTruoc.enabled = false;
            }
        }
    }
}
