/*
 * A labelled button: SetName sets its text and OnClick adds a click action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class ItemSetting : MonoBehaviour
{
    [SerializeField] Button btnItem;
    [SerializeField] TextMeshProUGUI txtName;

    public void SetName(string name)
    {
        txtName.text = name;
    }

    public void OnClick(UnityAction action)
    {
        // Earlier actions stay, and each call adds another.
        btnItem.onClick.AddListener(action);
    }
}
