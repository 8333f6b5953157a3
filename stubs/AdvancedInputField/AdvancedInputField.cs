// Stand-in for the AdvancedInputField plugin (package not available here): an input field holding
// its text, and a native keyboard manager whose keyboard never opens, so no height change is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedInputFieldPlugin
{
    public class AdvancedInputField : MonoBehaviour
    {
        public string Text { get; private set; } = "";

        public string GetText()
        {
            return Text;
        }

        // Nothing subscribes to text changes here, so the notify flag has no listener to reach.
        public void SetText(string text, bool invokeTextChangeEvent)
        {
            Text = text ?? "";
        }
    }

    public static class NativeKeyboardManager
    {
        private static readonly List<Action<int>> heightListeners = new List<Action<int>>();

        public static void AddKeyboardHeightChangedListener(Action<int> listener)
        {
            heightListeners.Add(listener);
        }

        public static void RemoveKeyboardHeightChangedListener(Action<int> listener)
        {
            heightListeners.Remove(listener);
        }
    }
}
