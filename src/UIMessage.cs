/*
 * Shows one chat message as a coloured user name followed by the message text, and keeps the model
 * so it can be read back.
 */
using TMPro;
using UnityEngine;

public class UIMessage : MonoBehaviour
{
    private ChatAllModel message;

    [SerializeField]
    private TextMeshProUGUI messageText;

    public void SetMessage(ChatAllModel message) {
        // A null message is ignored, and the previous text and model stay as they were.
        if (message == null) {
            return;
        }
        this.message = message;
        messageText.text = GenFormattedMessage(message);
    }
    public ChatAllModel GetMessage() {
        return message;
    }

    private string GenFormattedMessage(ChatAllModel message) {
        // For user name "user1" and message "hi", the result is "<color=#57f542>user1@</color>:
        // hi".
        string userNameColored = "<color=#57f542>"+ message.From.UserName + "@" + "</color>";
        return userNameColored + ": " + message.Message;
    }
}
