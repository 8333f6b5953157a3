/*
 * Turns a button into the entry point for one character event. SetInfo stores the event and shows
 * its avatar sprite, and a click opens a popup chosen by the event's EventType. Each branch
 * creates its popup from Prefabs/UI/SuKien/ through PopupManager, then calls SetInfo with the
 * stored event before LoadDetail, so SetInfo on this button has to run before any click.
 */
using UnityEngine;
using Proyecto26;
using SimpleJSON;
using Cysharp.Threading.Tasks;
using UnityEngine.UI;
using Common;

public class BtnSuKien : MonoBehaviour
{
    [SerializeField] Image image;
    Button btnSuKien;
    CharacterEvent characterEvent;

    void Start()
    {
        btnSuKien = GetComponent<Button>();
        // The listener is added once in Start, and the popup reads characterEvent only at click
        // time, so a later SetInfo call changes what the next click opens.
        btnSuKien.onClick.AddListener(() =>
        {
            OpenSuKienPopUp();
        });
    }

    public void SetInfo(CharacterEvent characterEvent)
    {
        this.characterEvent = characterEvent;
        image.sprite = SpriteManager.instance.GetEventSprite(characterEvent.Event.Avatar);
    }

    void OpenSuKienPopUp()
    {
        switch (characterEvent.Event.EventType)
        {
            case "world_boss":
                UISuKienDanhBoss suKienDanhBoss = PopupManager.instance.CreateObj<UISuKienDanhBoss>("UISuKienDanhBoss", "Prefabs/UI/SuKien/", true);
                suKienDanhBoss.SetInfo(characterEvent);
                suKienDanhBoss.LoadDetail();
                break;
            case "collect":
                UISuKienThuThap collect = PopupManager.instance.CreateObj<UISuKienThuThap>("UISuKienThuThap", "Prefabs/UI/SuKien/", true);
                collect.SetInfo(characterEvent);
                collect.LoadDetail();
                break;
            case "rank":
                UISuKienRanking rank = PopupManager.instance.CreateObj<UISuKienRanking>("UISuKienRanking", "Prefabs/UI/SuKien/", true);
                rank.SetInfo(characterEvent);
                rank.LoadDetail();
                break;
            default:
                UISuKien uISuKien = PopupManager.instance.CreateObj<UISuKien>("UISuKien", "Prefabs/UI/SuKien/", true);
                uISuKien.SetInfo(characterEvent);
                uISuKien.LoadDetail();
                break;
        }
    }
}
