// Stand-in for the TextMeshPro package (TMPro): texts keep their string and colour; the dropdown keeps options and value.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>
    /// A dropdown without its pop-up list: options, the chosen index and the caption showing it.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }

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

        private int _value;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>
        /// Shows the chosen option's text, when set.
        /// </summary>
        public TMP_Text captionText { get; set; }

        /// <summary>
        /// Setting it to another index (clamped to the options) raises onValueChanged; the same
        /// index, or any index while there are no options, changes nothing.
        /// </summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0)
                {
                    return;
                }
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        /// <summary>
        /// Empties the list and puts the index back to 0 without raising onValueChanged.
        /// </summary>
        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = _value < options.Count ? options[_value].text : "";
            }
        }
    }
}
