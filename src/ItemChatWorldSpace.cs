/*
 * Shows one chat message in a bubble. It sizes the background to the text and hides the bubble
 * three seconds after the last SetContent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemChatWorldSpace : MonoBehaviour
{
    private TextMeshProUGUI txtContent;
    private float timeShow = 0;
    [SerializeField] private RectTransform rectBG;
    LayoutElement layout;
    float preferredWidthMax;
    float preferredHeightMax;
    private void Awake()
    {
        txtContent = GetComponentInChildren<TextMeshProUGUI>();
        layout = GetComponentInChildren<LayoutElement>();
        // The layout's preferred sizes, read at Awake, act as upper bounds for the bubble.
        preferredWidthMax = layout.preferredWidth;
        preferredHeightMax = layout.preferredHeight;
    }
    internal void SetContent(string message)
    {
        txtContent.text = message;
        timeShow = 0;
        var preferredSize = txtContent.GetPreferredValues();
        // Each axis is clamped between the layout minimum and that bound. For example, with a
        // minimum of 40 and a bound of 300, text 500 wide gives a width of 300.
        rectBG.sizeDelta = new Vector2(Mathf.Min(preferredWidthMax,Mathf.Max(layout.minWidth, preferredSize.x)),Mathf.Min(preferredHeightMax, Mathf.Max(layout.minHeight, preferredSize.y)));
    }

    // Update is called once per frame
    private void Update()
    {
        timeShow += Time.deltaTime;
        if (timeShow >= 3)
        {
            gameObject.SetActive(false);
        }
    }
}
