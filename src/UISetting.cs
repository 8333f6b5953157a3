/*
 * Runs the settings popup, which shows the character's stats fetched from the server and lets the
 * player spend or take back stat points one at a time. Each time it opens, OnEnable loads the
 * stats through GetStats and fills the texts. The plus and minus handlers post a one-point change
 * and redraw the stats from the returned character with RefreshIndex. The handlers' guards read
 * the displayed texts, so those texts act as the client-side state. It also toggles sound through
 * the "SoundEnabled" PlayerPrefs key, opens the email and DiemDanh popups, and logs out back to
 * character selection.
 */
using System;
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using RSG;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISetting : PopupBasic
{
    [SerializeField] private Sprite soundOnSprite;
    [SerializeField] private Sprite soundOffSprite;

    [SerializeField] private ItemSetting settingEmail;
    [SerializeField] private ItemSetting logoutButton;
    [SerializeField] private ItemSetting btnDiemDanh;
    [SerializeField] private TextMeshProUGUI characterNameText;
    [SerializeField] private TextMeshProUGUI classLevelText;
    [SerializeField] private TextMeshProUGUI damageText;
    [SerializeField] private TextMeshProUGUI armorText;
    [SerializeField] private TextMeshProUGUI healthText;
    [SerializeField] private TextMeshProUGUI manaText;
    [SerializeField] private TextMeshProUGUI strengthText;
    [SerializeField] private TextMeshProUGUI agilityText;
    [SerializeField] private TextMeshProUGUI intelligenceText;
    [SerializeField] private Text remainingPointsText;
    [SerializeField] private UIAvatarPlayer avatar;
    [SerializeField] private Button btnSound;
    [SerializeField] private Image btnSoundImage;

    /// <summary>
    /// Mirrors the "SoundEnabled" pref: LoadSettings sets it and OnToggleBtnSound flips it.
    /// </summary>
    private bool isSoundOn;

    protected override void Start()
    {
        base.Start();
        // Loads the sound state before wiring the button, so the icon already matches the stored
        // value.
        LoadSettings();
        settingEmail.OnClick(OnTouchEmail);
        logoutButton.OnClick(OnLogOut);
        btnDiemDanh.OnClick(OpenDiemDanh);
        btnSound.onClick.RemoveAllListeners();
        btnSound.onClick.AddListener(OnToggleBtnSound);
        // Replaces any earlier close listeners, so closing always goes through SettingClose and
        // also resets UIMain's stats.
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(SettingClose);
    }

    protected void OnEnable()
    {
        // Runs on every enable, so reopening the popup always fetches fresh stats. Forget discards
        // the task, and the texts are written only when GetStats produces a character.
        GetStats()
         .ContinueWith(character =>
         {
            
             // The name comes from CharacterManager and the experience from the fetched stats. The
             // avatar uses the items of CharacterManager's current character, not the fetched
             // model.
             characterNameText.text = $"{CharacterManager.character_name} ({character.Experience})";
             avatar.SetAvatar(CharacterManager.instance.GetCharacter().Items);
             // setup màn hình chỉ số
             classLevelText.text = $"class: {character.Class.ToLower()}, lv: {character.Level}";
             damageText.text = $"{character.Damage}";
             armorText.text = $"{character.Armor}";
             healthText.text = $"{character.MaxHp}";
             manaText.text = $"{character.MaxMp}";
             remainingPointsText.text = $"{character.RemainingStatPoints}";
             strengthText.text = $"{character.Strength}";
             agilityText.text = $"{character.Agility}";
             intelligenceText.text = $"{character.Intelligence}";
         }).Forget();
    }

    public void SettingClose()
    {
        Close();
        UIMain.instance.ResetCharacterStat();
    }

    /// <summary>
    /// Refreshes the user before opening the email popup, so SetData gets the current email and
    /// verified state.
    /// </summary>
    private void OnTouchEmail()
    {
        CharacterManager.instance.RefeshUserInfo().ContinueWith(user =>
            PopupManager.instance.CreateObj<UISettingEmail>("UISettingEmail", "Prefabs/UI/Setting/").SetData(user));
    }

    private void OnLogOut()
    {
        Close();
        LogOut();
    }

    /// <summary>
    /// Static, so it can be called without an open settings popup. The socket is disconnected first
    /// so no more messages arrive while the scene is being torn down.
    /// </summary>
    public static void LogOut()
    {
        // Ngắt kết nối và ngừng nhận tin nhắn
        SocketManager.socket.Disconnect();
        if (MapFollowPlayer.instance)
        {
            // Destroy only takes effect at the end of the frame. Nulling the static reference
            // right away keeps later code in this frame from using the dying instance.
            Destroy(MapFollowPlayer.instance.gameObject);
            MapFollowPlayer.instance = null;
        }

        // Both pools are cleared before the character selection popup is created.
        PopupManager.ClearListPool();
        PoolManager.ClearListPool();
        PopupManager.instance.CreateObj("UIChonNhanVat", "Prefabs/UI/NhanVat/", false);
    }
    
    // Hàm getStats với UniTask
    private UniTask<CharacterModel> GetStats()
    {
        var tcs = new UniTaskCompletionSource<CharacterModel>(); // Tạo nguồn UniTask

        // Xử lý logic thành công
        var promise = RestClient.Get<CharacterModel>(new CustomRequestHelper("/character/getStats")
        {
            EnableAuthorizationHeader = true,
        }).Then(character =>
        {
            tcs.TrySetResult(character); // Gọi TrySetResult khi thành công
        });

        // Xử lý lỗi
        promise.Catch(err =>
        {
            // RequestExceptions are shown to the player through PopupManager; any other error is
            // only logged.
            if (err is RequestException)
            {
                PopupManager.instance.ShowReqExMessage(err as RequestException);
                return;
            }

            Debug.Log(err.ToString());
        });

        return tcs.Task;
    }
    
    /// <summary>
    /// Posts all three deltas as a JSON body, e.g. strength: 1 sends
    /// {"strength":1,"intelligence":0,"agility":0}. It resolves with the character from the
    /// response. On failure it shows a RequestException's message and faults the task, so the
    /// caller's catch block runs.
    /// </summary>
    private UniTask<CharacterModel> AddStatsPoint(int strength = 0, int intelligence = 0, int agility = 0)
    {
        var tcs = new UniTaskCompletionSource<CharacterModel>(); // Nguồn UniTask

        RestClient.Post<ResponseChangeStatPoint>(new CustomRequestHelper("/character/addStatsPoint")
            {
                EnableAuthorizationHeader = true,
                BodyString = (new JSONObject
                {
                    ["strength"] = strength,
                    ["intelligence"] = intelligence,
                    ["agility"] = agility,
                }).ToString()
            })
            .Then(response => { tcs.TrySetResult(response.Character); })
            .Catch(err =>
            {
                if (err is RequestException)
                {
                    PopupManager.instance.ShowReqExMessage(err as RequestException);
                }

                tcs.TrySetException(err); // Nếu xảy ra lỗi
            });

        return tcs.Task; // Trả về nhiệm vụ
    }

    /// <summary>
    /// Same request shape as AddStatsPoint, sent to the minus endpoint; callers pass 1 for the stat
    /// being lowered.
    /// </summary>
    private UniTask<CharacterModel> MinusStatsPoint(int strength = 0, int intelligence = 0, int agility = 0)
    {
        var tcs = new UniTaskCompletionSource<CharacterModel>(); // Nguồn UniTask

        RestClient.Post<ResponseChangeStatPoint>(new CustomRequestHelper("/character/minusStatsPoint")
            {
                EnableAuthorizationHeader = true,
                BodyString = (new JSONObject
                {
                    ["strength"] = strength,
                    ["intelligence"] = intelligence,
                    ["agility"] = agility,
                }).ToString()
            })
            .Then(response => { tcs.TrySetResult(response.Character); })
            .Catch(err =>
            {
                if (err is RequestException)
                {
                    PopupManager.instance.ShowReqExMessage(err as RequestException);
                }

                tcs.TrySetException(err); // Nếu xảy ra lỗi
            });

        return tcs.Task; // Trả về nhiệm vụ
    }

    /// <summary>
    /// Public and takes the pressed Button so it can be bound to a UI button with that button as
    /// argument. Nothing is sent while the shown remaining points read "0". The button stays
    /// disabled during the request to block repeated taps, and finally re-enables it even when the
    /// request fails.
    /// </summary>
    public async void AddStrength(Button btn)
    {
        if (remainingPointsText.text == "0")
        {
            return;
        }

        btn.interactable = false;
        try
        {
            // Đợi kết quả từ API
            var character = await AddStatsPoint(strength: 1);
            RefreshIndex(character);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error adding strength: " + ex.Message);
        }
        finally
        {
            btn.interactable = true;
        }
    }
    
    /// <summary>
    /// Refuses when the shown strength is "0", so no request ever tries to take strength below
    /// zero.
    /// </summary>
    public async void MinusStrength(Button btn)
    {
        if (strengthText.text == "0")
        {
            return;
        }
        
        btn.interactable = false;
        try
        {
            // Đợi kết quả từ API
            var character = await MinusStatsPoint(strength: 1);
            RefreshIndex(character);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error subtracting strength: " + ex.Message);
        }
        finally
        {
            btn.interactable = true;
        }
    }

    /// <summary>
    /// Same flow as AddStrength, adding one agility point.
    /// </summary>
    public async void AddAgility(Button btn)
    {
        if (remainingPointsText.text == "0")
        {
            return;
        }
        
        btn.interactable = false;
        try
        {
            // Đợi kết quả từ API
            var character = await AddStatsPoint(agility: 1);
            RefreshIndex(character);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error adding agility: " + ex.Message);
        }
        finally
        {
            btn.interactable = true;
        }
    }
    
    /// <summary>
    /// Same flow as MinusStrength, guarded by the shown agility value.
    /// </summary>
    public async void MinusAgility(Button btn)
    {
        if (agilityText.text == "0")
        {
            return;
        }
        btn.interactable = false;
        try
        {
            // Đợi kết quả từ API
            var character = await MinusStatsPoint(agility: 1);
            RefreshIndex(character);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error subtracting agility: " + ex.Message);
        }
        finally
        {
            btn.interactable = true;
        }
    }

    /// <summary>
    /// Same flow as AddStrength, adding one intelligence point.
    /// </summary>
    public async void AddIntelligence(Button btn)
    {
        if (remainingPointsText.text == "0")
        {
            return;
        }
        btn.interactable = false;
        try
        {
            // Đợi kết quả từ API
            var character = await AddStatsPoint(intelligence: 1);
            RefreshIndex(character);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error adding intelligence: " + ex.Message);
        }
        finally
        {
            btn.interactable = true;
        }
    }
    
    /// <summary>
    /// Same flow as MinusStrength, guarded by the shown intelligence value.
    /// </summary>
    public async void MinusIntelligence(Button btn)
    {
        if (intelligenceText.text == "0")
        {
            return;
        }
        
        btn.interactable = false;
        try
        {
            // Đợi kết quả từ API
            var character = await MinusStatsPoint(intelligence: 1);
            RefreshIndex(character);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error subtracting intelligence: " + ex.Message);
        }
        finally
        {
            btn.interactable = true;
        }
    }

    /// <summary>
    /// Rewrites the same stat texts as OnEnable but leaves the name, class line and avatar alone.
    /// Updating remainingPointsText here is what keeps the add and minus guards accurate after each
    /// change.
    /// </summary>
    private void RefreshIndex(CharacterModel character)
    {
        // Cập nhật giao diện với dữ liệu nhân vật
        damageText.text = $"{character.Damage}";
        armorText.text = $"{character.Armor}";
        healthText.text = $"{character.MaxHp}";
        manaText.text = $"{character.MaxMp}";
        remainingPointsText.text = $"{character.RemainingStatPoints}";
        strengthText.text = $"{character.Strength}";
        agilityText.text = $"{character.Agility}";
        intelligenceText.text = $"{character.Intelligence}";
    }
    
    private void LoadSettings()
    {
        // Load cài đặt bật/tắt âm thanh
        if (PlayerPrefs.GetInt("SoundEnabled", 1) != 0)
        {
            btnSoundImage.sprite = soundOnSprite;
            isSoundOn = true;
        }
        else
        {
            btnSoundImage.sprite = soundOffSprite;
            isSoundOn = false;
        }
    }

    private void OnToggleBtnSound()
    {
        isSoundOn = !isSoundOn;
        if (isSoundOn)
        {
            // The pref is stored before ReloadSoundSettings is called in both branches, so the
            // reload runs after the new value is saved.
            PlayerPrefs.SetInt("SoundEnabled", 1);
            AudioManager.instance.ReloadSoundSettings();
            AudioManager.instance.Play("Intro");
            btnSoundImage.sprite = soundOnSprite;
        }
        else
        {
            PlayerPrefs.SetInt("SoundEnabled", 0);
            AudioManager.instance.ReloadSoundSettings();
            AudioManager.instance.Stop("Intro");
            btnSoundImage.sprite = soundOffSprite;
        }
    }

    private void OpenDiemDanh()
    {
        PopupManager.instance.CreateObj("UIDiemDanh", "Prefabs/UI/UIDiemDanh/", false);
    }
} 

/// <summary>
/// The private fields carry SerializeField, so Unity's serializer can fill message and character
/// when the stat-change response is deserialized.
/// </summary>
[Serializable]
internal class ResponseChangeStatPoint
{
    [SerializeField] private string message;
    [SerializeField] private CharacterModel character;

    public string Message
    {
        get => message;
        set => message = value;
    }

    public CharacterModel Character
    {
        get => character;
        set => character = value;
    }
}
