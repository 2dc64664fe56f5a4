// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI and TMP_Dropdown (TMPro API), no rendering.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";

        public virtual string text
        {
            get => m_text;
            set
            {
                if (m_text == value) return;
                m_text = value;
                // Marks only the vertices dirty; TextMeshPro's setter also marks the layout dirty
                // and flags the text to be parsed again.
                SetVerticesDirty();
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // Choosing an option (value) shows its text in captionText and fires onValueChanged.
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] int m_Value;
        List<OptionData> m_Options;
        DropdownEvent m_OnValueChanged;

        public TMP_Text captionText
        {
            get => m_CaptionText;
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public List<OptionData> options
        {
            get => m_Options ?? (m_Options = new List<OptionData>());
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent());
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set
            {
                if (options.Count == 0) return;
                int v = System.Math.Min(System.Math.Max(value, 0), options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var text in options) this.options.Add(new OptionData(text));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null) return;
            m_CaptionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
        }
    }
}
