// Stand-in for the Unity engine: UI controls (Selectable, Button, Toggle, Slider, InputField, Dropdown) keeping their state.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable = true;
        public virtual bool IsInteractable() => interactable;
        /// <summary>
        /// Empty here, where Unity's Selectable selects the object and shows the pressed state on a
        /// left-button press.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] Text m_CaptionText;
        public Text captionText
        {
            get
            {
                // Creates a child Label with a Text when none is set, where Unity's getter returns
                // null.
                if (m_CaptionText == null) { var label = new GameObject("Label"); label.transform.SetParent(transform, false); m_CaptionText = label.AddComponent<Text>(); }
                return m_CaptionText;
            }
            set => m_CaptionText = value;
        }
        [SerializeField] int m_Value;
        public int value
        {
            get => m_Value;
            set
            {
                if (options.Count == 0) return;
                m_Value = System.Math.Clamp(value, 0, options.Count - 1);
                captionText.text = options[m_Value].text;
            }
        }
    }
}
