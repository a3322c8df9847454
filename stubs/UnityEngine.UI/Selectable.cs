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
        void Set(float input, bool notify)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (current == clamped) return;
            current = clamped;
            if (notify) onValueChanged.Invoke(current);
        }
    }

    // Typing is the host's part: it sets text.
    [RequireComponent(typeof(RectTransform))]
    public class InputField : Selectable
    {
        string content = "";
        public string text { get => content; set => content = value ?? ""; }
    }
}
