/*
 * Shows the three newest all-chat messages in fixed slots and adds new ones as ChatService queues
 * them. OnEnable starts listening, fills the slots from the displayed history and starts a loop
 * that takes at most one queued message per second. OnDisable stops that loop through a flag. One
 * button switches between the full panel and a compact one; another hides this panel while a
 * full-screen chat is open.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Concurrent;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIChatAll : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so this points to the most recently woken instance.
    /// </summary>
    public static UIChatAll instance;

    [SerializeField] private UIMessage uIMessage1;
    [SerializeField] private UIMessage uIMessage2;
    [SerializeField] private UIMessage uIMessage3;
    [SerializeField] private GameObject chatContainer;
    [SerializeField] private UnityEngine.UI.Button iconChat;
    [SerializeField] private Button scaleInOutChat;

    private bool isPauseUpdateMessage;
    /// <summary>
    /// Counts the polling loops started; only the latest keeps running, so a restart never leaves
    /// two loops.
    /// </summary>
    private int updateMessageLoop;
    private bool isScaleIn;
    private float originalHeightChatContent;
    private RectTransform chatRectTransform;
    void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        iconChat.onClick.AddListener(OpenChatFullScreen);
        scaleInOutChat.onClick.AddListener(OnscaleInOutChatContent);
        chatRectTransform = chatContainer.GetComponent<RectTransform>();
        originalHeightChatContent = chatRectTransform.rect.height;
        isScaleIn = false;
        // isScaleIn starts false and this toggle flips it, so the panel opens compact: a container
        // 300 high shrinks to 100 and the top two slots are hidden.
        OnscaleInOutChatContent();
    }
    public void OnEnable()
    {
        ChatService.StartListening();
        Init();
        isPauseUpdateMessage = false;
        UpdateMessage();
    }
    private async UniTaskVoid UpdateMessage()
    {
        int loop = ++updateMessageLoop;
        while (!isPauseUpdateMessage && loop == updateMessageLoop)
        {
            if (ChatService.messageRecieved.Count > 0)
            {
                ChatAllModel message = ChatService.messageRecieved.Dequeue();
                ChatService.AddDisplayedMessage(message);
                // Shifting in this order moves slot 2 into slot 1 before slot 2 is overwritten, so
                // the oldest message drops off and the new one lands in slot 3.
                uIMessage1.SetMessage(uIMessage2.GetMessage());
                uIMessage2.SetMessage(uIMessage3.GetMessage());
                uIMessage3.SetMessage(message);
            }
            await UniTask.Delay(1000);
        }
    }
    public void OnSubmitInputField(string message)
    {
        // Starts a fresh loop, which makes any running one exit on its next check.
        isPauseUpdateMessage = false;
        UpdateMessage();
        ChatService.EmitMessage("chat-all", message);
    }
    private void OpenChatFullScreen()
    {
        gameObject.SetActive(false);
        (PopupManager.instance.CreateObj("UIChatAllFullScreen", "Prefabs/UI/Chat/", false) as UIChatAllFullScreen).SetCallbackClose(() => gameObject.SetActive(true));
    }
    private void OnscaleInOutChatContent()
    {
        isScaleIn = !isScaleIn;
        float newHeight = isScaleIn ? originalHeightChatContent / 3f : originalHeightChatContent;
        Vector2 currentSize = chatRectTransform.sizeDelta;
        currentSize.y = newHeight;
        chatRectTransform.sizeDelta = currentSize;
        uIMessage1.gameObject.SetActive(!isScaleIn);
        uIMessage2.gameObject.SetActive(!isScaleIn);
    }
    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
    private void Init()
    {
        ChatAllModel[] lastMessages = GetLast3MessagesWithNulls();
        for (int i = 0; i < lastMessages.Length; i++)
        {
            var message = lastMessages[i];
            if (i == 0)
            {
                uIMessage1.SetMessage(message);
            }
            else if (i == 1)
            {
                uIMessage2.SetMessage(message);
            }
            else
            {
                uIMessage3.SetMessage(message);
            }
        }
    }
    private ChatAllModel[] GetLast3MessagesWithNulls()
    {
        var last3 = ChatService.messageDisplayed.TakeLast(3).ToArray();
        ChatAllModel[] result = new ChatAllModel[3];
        // Pads the front with nulls so the newest message always sits in slot 3. With one
        // displayed message the offset is 2, giving null, null, message.
        int offset = 3 - last3.Length;
        for (int i = 0; i < last3.Length; i++)
        {
            result[offset + i] = last3[i];
        }
        return result;
    }
    private void OnDisable()
    {
        isPauseUpdateMessage = true;
    }
}
