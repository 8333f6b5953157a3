// Stand-in for TextMesh Pro (package not available here): TMP texts hold their string and settings
// as plain values, the input field and dropdown their value and events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
    }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string shown = "";

        public float fontSize { get; set; } = 36f;
        public TMP_SpriteAsset spriteAsset { get; set; }

        public string text
        {
            get { return shown; }
            set { shown = value ?? ""; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        // No font metrics here: a glyph is taken as half the font size wide, a line as 1.2 high.
        public Vector2 GetPreferredValues()
        {
            string[] lines = shown.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * fontSize * 0.5f, lines.Length * fontSize * 1.2f);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string typed = "";
        [SerializeField] private int limit;

        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return typed; }
            set
            {
                string v = value ?? "";
                if (limit > 0 && v.Length > limit) v = v.Substring(0, limit);
                if (v == typed) return;
                typed = v;
                onValueChanged.Invoke(v);
            }
        }

        // 0 means no limit.
        public int characterLimit
        {
            get { return limit; }
            set
            {
                limit = value;
                text = typed;
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int selected;

        public TMP_Text captionText;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // -1 shows that nothing is chosen.
        public int value
        {
            get { return selected; }
            set
            {
                // The floor is always -1 here; TMP_Dropdown allows -1 only with a placeholder and
                // ignores any set while options is empty.
                int v = Mathf.Clamp(value, -1, options.Count - 1);
                if (v == selected) return;
                selected = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options.Select(o => new OptionData(o)));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText == null) return;
            captionText.text = selected >= 0 && selected < options.Count ? options[selected].text : "";
        }
    }
}
