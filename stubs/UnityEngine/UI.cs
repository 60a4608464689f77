// Stand-in for the Unity engine: UnityEngine.UI components (state only, nothing is drawn) and TextAnchor.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter,
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private const float LineHeight = 20f;

        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        // 20 per line; a line wraps when its characters (10 wide each) pass the rect's width.
        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(line.Length * 10f / width)) : 1;
                }
                return lines * LineHeight;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }

        // Placeholder sprites have no size, so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        // A click selects the button (as the press would), then runs onClick if active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event's button is not checked, so any click counts, whereas Unity's Button
            // reacts only to the left button.
            if (!IsActive() || !interactable)
            {
                return;
            }
            EventSystem.current.currentSelectedGameObject = gameObject;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MinValue = 0f;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            // Setting the value only clamps it. There is no onValueChanged event and no
            // whole-number rounding, both of which Unity's Slider has.
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        private string m_Text = "";

        // The child Text that shows what was typed
        public Text textComponent;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
            }
        }
    }
}
