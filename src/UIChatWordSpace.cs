/*
 * A chat popup whose icon button opens an input panel. Submitting with Enter or the send button
 * sends the text to the chat-area channel and closes the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIChatWordSpace : PopupBasic
{
    public static UIChatWordSpace instance;
    [SerializeField] private Button btnIconChat;
    [SerializeField] private Button btnSend;
    [SerializeField] private GameObject panelChat;
    [SerializeField] private TMP_InputField inputChat;
    
    private void Awake()
    {
        // The most recently awakened popup becomes the static instance.
        instance = this;
        btnIconChat.onClick.AddListener(ClickButtonChat);
        inputChat.onSubmit.AddListener(OnSubmitInputField);
        btnSend.onClick.AddListener(()=> { OnSubmitInputField(inputChat.text); });
    }

    private void OnEnable()
    {
        panelChat.SetActive(false);
        btnIconChat.gameObject.SetActive(true);
        inputChat.text = "";  
    }

    private void ClickButtonChat()
    {
        if (panelChat.activeSelf)
        {
            panelChat.SetActive(false);
            btnIconChat.gameObject.SetActive(true);
            inputChat.text = "";
            return;
        }
        btnIconChat.gameObject.SetActive(false);
        panelChat.SetActive(true);
        inputChat.Select();
    }
    private void OnSubmitInputField(string message)
    {
        if (string.IsNullOrEmpty(message)) return;
        // Text of 50 characters or more is cut to its first 50.
        if (message.Length >= 50)
        {
            message = message.Substring(0, 50);
        }
        ChatService.EmitMessage("chat-area", message);
        // The panel is open at this point, so this call closes it and clears the input. An empty
        // message returns earlier and leaves the panel open.
        ClickButtonChat();
    }
}
