// Stand-in for the Unity engine (not the engine): TextMeshPro's dropdown and input field; their events fire when the value really changes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        int current;
        PerComponent<DropdownEvent> changed;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        // With a placeholder, -1 means nothing is chosen yet.
        public Graphic placeholder { get; set; }
        public DropdownEvent onValueChanged => changed.For(this);
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = Mathf.Clamp(value, placeholder != null ? -1 : 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
    }
}
