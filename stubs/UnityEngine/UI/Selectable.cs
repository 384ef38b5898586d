// Stand-in for UnityEngine.UI Button, Toggle, Dropdown, Slider (Unity UI): Unity's value rules, no visuals.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour, ISubmitHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick => m_OnClick;
        /// <summary>
        /// Only needs active and enabled; Unity's Button must also be interactable before it
        /// clicks.
        /// </summary>
        public void OnSubmit(BaseEventData eventData) { if (isActiveAndEnabled) m_OnClick.Invoke(); }
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        // Invokes onValueChanged only when the state changes.
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData(string text, Sprite image = null) { m_Text = text; m_Image = image; }
            public string text => m_Text;
            public Sprite image => m_Image;
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public UnityEvent<int> onValueChanged => m_OnValueChanged;
        // Clamped to the options; invokes onValueChanged only on a change, and never with no options.
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged => m_OnValueChanged;
        // Changing a limit re-clamps the value, as Unity does.
        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        void Set(float input)
        {
            // There is no wholeNumbers option, so the value is never rounded, unlike Unity's
            // Slider with wholeNumbers on.
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}
