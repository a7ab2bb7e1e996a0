// Stand-in for the engine's UI toolkit (UnityEngine.UI): the widgets src/ reads and sets (text, colour,
// buttons, toggles in groups, sliders, navigation); nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }
        public Mode mode;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };

        protected bool Usable() { return isActiveAndEnabled && interactable; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();


        public void OnPointerClick(BaseEventData eventData) { if (Usable()) onClick.Invoke(); }
        public void OnSubmit(BaseEventData eventData) { if (Usable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;


        // In a group, turning one on turns the others off, and the last one on stays on.
        public bool isOn
        {
            get { return on; }
            set
            {
                // Unity forces a toggle back on only when its group's allowSwitchOff is false and
                // the group is active; this stub always acts that way.
                if (group != null && !value && !group.ActiveToggles().Any(t => t != this)) value = true;
                if (value == on) return;
                on = value;
                if (on && group != null)
                    foreach (var t in group.ActiveToggles().Where(t => t != this).ToList()) t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(BaseEventData eventData) { if (Usable()) isOn = !isOn; }
        public void OnSubmit(BaseEventData eventData) { if (Usable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        // The toggles of this group on active objects that are on.
        public IEnumerable<Toggle> ActiveToggles()
        {
            return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled && t.isOn);
        }
    }

    public class Slider : Selectable
    {
        [System.Serializable] public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        float current;


        public float value
        {
            get { return current; }
            set
            {
                // The range is fixed at 0 to 1, while Unity's Slider clamps to its minValue and
                // maxValue, which default to 0 and 1.
                value = Mathf.Clamp01(value);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }
}
