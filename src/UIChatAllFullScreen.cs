/*
 * Full-screen chat popup. Each time it is enabled it hides the old rows, rebuilds rows from
 * ChatService.messageDisplayed and starts a polling loop. Every 300 ms the loop moves one message
 * from messageRecieved into the history and into a pooled UIMessage row, and shows at most 50
 * rows. Sending reads the input, cuts it to 50 characters and emits it through ChatService. The
 * message area's height is computed in Start and shrinks by the native keyboard height. OnDisable
 * stops the loop.
 */
using AdvancedInputFieldPlugin;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIChatAllFullScreen : PopupBasic
{
    [SerializeField]
    private Transform messageContents;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject messagePrefab;
    [SerializeField]
    private AdvancedInputField inputMessage;
    [SerializeField]
    private Button btnSend;
    private bool isPauseUpdateMessage = false;
    // Counts the polling loops started; only the latest keeps running.
    private int updateMessageLoop;
    /// <summary>
    /// Holds the active rows oldest-first, in the same order as their siblings under
    /// messageContents.
    /// </summary>
    private Queue<UIMessage> messageUIQueue = new Queue<UIMessage>();
    private UnityAction callbackClose;
    private float originalHeightChatContent;
    [SerializeField] private Transform tfBG;
    private VerticalLayoutGroup verticallLayoutBG;
    [SerializeField]
    private RectTransform messageContentRectTransform;
    protected override void Start()
    {
        base.Start();
        verticallLayoutBG = tfBG.GetComponent<VerticalLayoutGroup>();
        btnSend.onClick.AddListener(() => OnSubmitInputField());
        NativeKeyboardManager.AddKeyboardHeightChangedListener(OnKeyboardHeightChanged);
        // Runs before the measurement, so the message area has zero height while tfBG's children
        // are measured.
        ChangeHeight(0);
        // Available height is the screen height minus each tfBG child's height. For example, 1920
        // minus children of 200 and 120 gives 1600.
        originalHeightChatContent = Screen.height;
        foreach (Transform child in tfBG)
        {
            originalHeightChatContent -= child.GetComponent<RectTransform>().rect.height;
        }
        ChangeHeight(originalHeightChatContent);
    }



    private void OnEnable()
    {
        ClearUIMessage();
        LoadDisplayedMessage();
        isPauseUpdateMessage = false;
        UpdateMessage();
        inputMessage.SetText(string.Empty, false);
        ScrollToBottom();
    }

    private void OnKeyboardHeightChanged(int keyboardHeight)
    {
        // With the 1600 example, a 600-pixel keyboard leaves 1000 for messages. A height of 0
        // restores 1600.
        ChangeHeight(originalHeightChatContent - keyboardHeight);
    }

    private void ChangeHeight(float height)
    {

        var sizeDelta = messageContentRectTransform.sizeDelta;
        sizeDelta.y = height;
        messageContentRectTransform.sizeDelta = sizeDelta;
        // Changing the alignment away and back makes the layout group lay out its children again.
        // The final value is still UpperLeft.
        verticallLayoutBG.childAlignment = TextAnchor.UpperRight;
        verticallLayoutBG.childAlignment = TextAnchor.UpperLeft;
        ScrollToBottom();
    }
    private void LoadDisplayedMessage()
    {
        foreach (var message in ChatService.messageDisplayed)
        {
            var obj = PoolManager.instance.CreateObj("messagePrefab", messagePrefab, messageContents);
            var uiMessage = obj.GetComponent<UIMessage>();
            uiMessage.SetMessage(message);
            // Appending each row in turn keeps the rows in history order.
            uiMessage.transform.SetAsLastSibling();
            messageUIQueue.Enqueue(uiMessage);
        }
    }
    private async UniTaskVoid UpdateMessage()
    {
        // Each call takes a new number, so an older loop exits after its next delay. Re-enabling
        // within 300 ms therefore never leaves two loops running.
        int loop = ++updateMessageLoop;
        while (!isPauseUpdateMessage && loop == updateMessageLoop)
        {
            // Only one message is handled per tick, so a burst of 10 takes about 3 seconds to
            // appear.
            if (ChatService.messageRecieved.Count > 0)
            {
                var message = ChatService.messageRecieved.Dequeue();
                // Recording it in the history lets the next OnEnable rebuild this row.
                ChatService.AddDisplayedMessage(message);
                var obj = PoolManager.instance.CreateObj("messagePrefab", messagePrefab, messageContents);
                var uiMessage = obj.GetComponent<UIMessage>();
                uiMessage.SetMessage(message);
                AddMessageToUI(uiMessage);
                ScrollToBottom();
            }
            await UniTask.Delay(300);
        }
    }
    private void AddMessageToUI(UIMessage uiMessage)
    {
        // At 50 rows the oldest is hidden and moved to the end, so the 51st message hides the
        // first.
        if (messageUIQueue.Count >= 50)
        {
            UIMessage dequeuedUIMessage = messageUIQueue.Dequeue();
            dequeuedUIMessage.gameObject.SetActive(false);
            dequeuedUIMessage.transform.SetAsLastSibling();
        }

        uiMessage.transform.SetAsLastSibling();
        messageUIQueue.Enqueue(uiMessage);
    }
    private void OnSubmitInputField()
    {
        var message = inputMessage.GetText();
        if (string.IsNullOrEmpty(message))
            return;
        // A 60-character message becomes its first 50 characters. A 50-character one is unchanged.
        if (message.Length >= 50)
            message = message.Substring(0, 50);

        // The sent text is not added here. Rows come only from messageRecieved.
        ChatService.EmitMessage("chat-all", message);
        inputMessage.SetText(string.Empty, false);
        ScrollToBottom();
    }
    private void ScrollToBottom()
    {
        // Scroll to bottom at the end of the frame (ensure the layout is updated)
        UniTask.WaitForEndOfFrame(this).ContinueWith(() =>
        {
            Canvas.ForceUpdateCanvases();
            // A vertical position of 0 is the bottom. The canvases are updated before it so new
            // rows are measured.
            scrollRect.verticalNormalizedPosition = 0;
            Canvas.ForceUpdateCanvases();
        });
    }

    public void SetCallbackClose(UnityAction callback)
    {
        callbackClose = callback;
    }

    public override void Close()
    {
        base.Close();
        // The caller's callback runs after the base close logic.
        callbackClose?.Invoke();
    }

    private void ClearUIMessage()
    {
        foreach (var uimessage in messageUIQueue)
        {
            uimessage.gameObject.SetActive(false);
        }
        // Rows are only hidden, so their objects stay under messageContents.
        messageUIQueue.Clear();
    }

    private void OnDisable()
    {
        // The loop sees this on its next check, after the current delay ends.
        isPauseUpdateMessage = true;
    }

    private void OnDestroy()
    {
        // The keyboard listener is registered statically, so it is removed here to stop calls into
        // a destroyed popup.
        NativeKeyboardManager.RemoveKeyboardHeightChangedListener(OnKeyboardHeightChanged);
    }
}
