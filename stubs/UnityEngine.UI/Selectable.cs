// Stand-in for the Unity engine (not the engine): UI controls; their events fire when the value really changes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    // Clicks come from the host: it calls onClick.Invoke().
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        PerComponent<ButtonClickedEvent> click;
        public ButtonClickedEvent onClick => click.For(this);
    }

    [RequireComponent(typeof(RectTransform))]
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        PerComponent<ToggleEvent> changed;
        public ToggleEvent onValueChanged => changed.For(this);
        public bool isOn { get => on; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (on == value) return;
            on = value;
            if (notify) onValueChanged.Invoke(on);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float min, max = 1f, current;
        PerComponent<SliderEvent> changed;
        public SliderEvent onValueChanged => changed.For(this);
        // Changing a bound re-clamps the value (and reports it if that changes it).
        public float minValue { get => min; set { if (min == value) return; min = value; Set(current, true); } }
        public float maxValue { get => max; set { if (max == value) return; max = value; Set(current, true); } }
        public float value { get => current; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool notify)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (current == clamped) return;
            current = clamped;
            if (notify) onValueChanged.Invoke(current);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : Selectable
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
        public DropdownEvent onValueChanged => changed.For(this);
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
        public void ClearOptions() { options.Clear(); current = 0; }
    }

    // Typing and leaving the field are the host's part: it sets text and invokes onEndEdit.
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        string content = "";
        PerComponent<OnChangeEvent> changed;
        PerComponent<SubmitEvent> endEdit;
        public OnChangeEvent onValueChanged => changed.For(this);
        public SubmitEvent onEndEdit => endEdit.For(this);
        public string text
        {
            get => content;
            set
            {
                if (content == (value ?? "")) return;
                content = value ?? "";
                onValueChanged.Invoke(content);
            }
        }
    }
}
