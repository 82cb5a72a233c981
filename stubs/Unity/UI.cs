// Stand-in for Unity's UnityEngine.Events and UnityEngine.UI (not Unity): a plain stand-in for
// UnityEvent, Graphic, Image, Text, Selectable, Button, Toggle, InputField, Dropdown, Slider and
// VertexHelper. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time; like Unity, they are not copied by Instantiate.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized]
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        /// <summary>
        /// Only run-time listeners are called in this stub; Unity's UnityEvent also invokes the
        /// persistent listeners set up in the Inspector.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class VertexHelper
    {
        public int currentVertCount { get; private set; }

        public void Clear()
        {
            currentVertCount = 0;
        }
    }

    /// <summary>Base of the visible UI elements; setting color marks the vertices dirty, as in Unity.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color.Equals(value))
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual void SetMaterialDirty()
        {
        }

        /// <summary>
        /// Empty here, as is SetMaterialDirty; in Unity these queue the graphic for a canvas
        /// rebuild, which is when OnPopulateMesh runs, so calling them here rebuilds nothing.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        Sprite m_Sprite;

        [SerializeField]
        float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                SetVerticesDirty();
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        Graphic m_TargetGraphic;

        /// <summary>Falls back to the Graphic on the same object, as Unity's Selectable does on Awake.</summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => m_TargetGraphic = value;
        }
    }

    public class Button : Selectable
    {
    }

    /// <summary>Setting isOn to a new value fires onValueChanged.</summary>
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            // Setting text here only stores it; Unity's InputField.text setter also fires
            // onValueChanged when the text changes.
            set => m_Text = value ?? string.Empty;
        }
    }

    /// <summary>Setting value to a new number fires onValueChanged (no option list, so no clamping).</summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        int m_Value;

        [SerializeField]
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set
            {
                if (m_Value == value)
                {
                    return;
                }
                m_Value = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Value clamped to the slider's range (0..1); a change fires its value-changed event.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        float m_MinValue;

        [SerializeField]
        float m_MaxValue = 1f;

        [SerializeField]
        float m_Value;

        [SerializeField]
        SliderEvent m_OnValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
