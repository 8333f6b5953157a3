/*
 * Main screen showing the character's level, HP, experience, gold, diamonds and resurrection
 * turns, with buttons that open other popups. Start fills the UI, subscribes to the global gold,
 * experience and level-up events, and resumes the story; OnDestroy unsubscribes. It also opens the
 * daily attendance popup when this character's flag for today is zero or unset. Searching for a
 * match is refused when no resurrection times are left.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.EventSystems;
using Cysharp.Threading.Tasks;

public class UIMain : PopupBasic
{
    public static UIMain instance;
    [SerializeField] UIAvatarPlayer avatarIcon;
    [SerializeField] UISlider sliderHP;
    [SerializeField] UISlider sliderEXP;
    [SerializeField] TextMeshProUGUI txtLv;
    [SerializeField] UICoin dianomdUI;
    [SerializeField] UICoin goldUI;
    public HeartTurn turn;
    [SerializeField] private GameObject objPanelBottom;
    private void Awake()
    {
        // Each Awake overwrites the static instance, so it points at the most recently awakened
        // UIMain.
        instance = this;
    }
    protected override void Start()
    {
        base.Start();

        ReStart();
        var character=CharacterManager.instance.GetCharacter();
        // The key joins the fixed word, the character id and today's date as yyyyMMdd with literal
        // "_$" separators, so the flag is per character per day; GetInt returns 0 for a key never
        // set, which opens the popup.
        var diemDanhTodayFlag = PlayerPrefs.GetInt(string.Format("{0}_${1}_${2:yyyyMMdd}","Attendance",character.CharacterId, DateTime.Now));
        if(diemDanhTodayFlag == 0)
        {
            OpenDiemDanh();
        }
    }
    /// <summary>
    /// Every call adds the gold, exp and level-up handlers again and only OnDestroy removes them, so
    /// calling it twice makes each event update the UI twice.
    /// </summary>
    internal void ReStart()
    {
        SetUI();
        Action_Game.ChangGold += ChangeGold;
        Action_Game.ChangExp += ChangeExp;
        Action_Game.LvUp += LvUp;
        CharacterModel character = CharacterManager.instance.GetCharacter();
        Debug.Log( character.CurrentPosition);
        Debug.Log( character.Index_story);
        // Story progression resumes from the character's saved story index and position.
        CotTruyenManager.StartCotTruyen( character.Index_story, character.CurrentPosition);
    }

    private void OnDestroy()
    {
        Action_Game.ChangGold -= ChangeGold;
        Action_Game.ChangExp -= ChangeExp;
        Action_Game.LvUp -= LvUp;
    }

	private void OnEnable()
	{
        Spinner.instance.Hide();
        ShowButtonClose(false);
        AudioManager.instance.Play("Intro");
	}
    public void ShowButtonClose(bool value)
    {
        btnClose.gameObject.SetActive(value);
	}
    public void SetUI()
    {
        var characterModel = CharacterManager.instance.GetCharacter();
        setUICharacterStat(characterModel);
        avatarIcon.SetAvatar(characterModel.Items);
    }

    public void ResetCharacterStat()
    {
        // Fetches fresh character data and updates only the stat widgets when it arrives, whereas
        // SetUI uses the cached character and also redraws the avatar.
        CharacterManager.instance.RefreshCharacter().ContinueWith(character=>{
			setUICharacterStat(character);
		});
    }

    private void setUICharacterStat(CharacterModel character)
    {
        sliderEXP.SetValue(character.Experience, character.LevelClassInfo.MaxExperience);
        sliderHP.SetValue(character.Hp, character.MaxHp);
        txtLv.text = string.Format("Lv.{0}", character.Level);
        dianomdUI.SetInfo(character.Diamond);
        goldUI.SetInfo(character.Gold);
        turn.SetInfo(character.ResurrectionTimes, character.TimeResurrection);
    }

    private void ChangeGold(int value)
    {
        goldUI.SetInfo(value);
    }
    private void ChangeExp(float value)
    {
        // Here the slider gets one value, while setUICharacterStat passes current and max; LvUp
        // sends a ratio through this path.
        sliderEXP.SetValue(value);
    }
    private async void LvUp()
    {
        var character = await CharacterManager.instance.RefreshCharacter();
        // If both values are integers, the 1f keeps the division from truncating, so 150 of 600
        // gives 0.25 rather than 0.
        ChangeExp(character.Experience * 1f / character.LevelClassInfo.MaxExperience);
        txtLv.text = "Lv." + character.Level;
    }
    public void ClickKho()
    {
        // Each navigation button calls ClickLocalPositon on the map before opening its popup from
        // the given prefab folder.
        MapFollowPlayer.instance.ClickLocalPositon();
        PopupManager.instance.CreateObj("UIKho", "Prefabs/UI/Kho/");
    }
	public void ClickKhuVuc()
	{
        MapFollowPlayer.instance.ClickLocalPositon();
        PopupManager.instance.CreateObj("UIKhuVuc", "Prefabs/UI/KhuVuc/");
    }
	public void ClickShop()
	{
        MapFollowPlayer.instance.ClickLocalPositon();
        PopupManager.instance.CreateObj("UIShop", "Prefabs/UI/Shop/");
    }
	public void ClickTimTran()
	{
        // Only exactly zero blocks the search; otherwise the popup is created and immediately
        // starts looking for a match.
        if(CharacterManager.instance.GetCharacter().ResurrectionTimes == 0)
        {
            PopupManager.instance.CreateThongBao("Bạn đã hết mạng để đánh tiếp. Chờ hồi phục đã nhé!", "Thông báo");
            return;
        }
        var uiMatch = PopupManager.instance.CreateObj<UIMatchMaking>("UIMatchMaking", "Prefabs/UI/MatchMaking/");
        uiMatch.PostFindMatch();
    }
    public void OpenDiemDanh()
    {
        PopupManager.instance.CreateObj("UIDiemDanh", "Prefabs/UI/UIDiemDanh/", true);
    }
    public void ClickAvatar()
    {
        PopupManager.instance.CreateObj("UISetting", "Prefabs/UI/Setting/");
    }

    public void SetActivePanelBottom(bool value)
    {
        objPanelBottom.SetActive(value);
    }


    public override void Close()
    {
        // The override does not call base.Close, so the main screen stays open and only the world
        // map, if present, gets OnDisable.
        if(MapWorldSpace.instance != null)
        {
            MapWorldSpace.instance.OnDisable();
        }
    }

    private void OnDisable()
    {
        // Stops the intro music that OnEnable started.
        AudioManager.instance?.Stop("Intro");
    }

}
