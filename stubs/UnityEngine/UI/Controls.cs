// Stand-in for Unity's uGUI controls (UnityEngine.UI.Button, Toggle, Slider, ScrollRect,
// GridLayoutGroup): a button keeps its onClick and interactable flag for the host's clicks; a changed
// toggle raises onValueChanged and fades its graphic; a slider keeps its value; a scroll view moves its
// content with drags and coasts on with decaying velocity after one, as Unity's ScrollRect does.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        // Shown (alpha 1) while on, faded out while off.
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (graphic != null)
                    graphic.CrossFadeAlpha(value ? 1f : 0f, 0.1f, true);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_Value;

        // Kept within the slider's range of 0 to 1.
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        // Unity's default deceleration: the share of the velocity left after one second of coasting.
        const float DecelerationRate = 0.135f;

        [SerializeField] RectTransform m_Content;
        Vector2 m_Velocity;
        Vector2 prevPosition;
        bool dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            m_Velocity = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (dragging && content != null)
                content.anchoredPosition = content.anchoredPosition + eventData.delta;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        // While dragged the velocity follows the content's movement; released, the content coasts on.
        void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (content == null || dt <= 0f)
                return;
            if (dragging)
            {
                Vector2 moved = (content.anchoredPosition - prevPosition) * (1f / dt);
                m_Velocity = m_Velocity + (moved - m_Velocity) * Mathf.Min(1f, dt * 10f);
            }
            else if (m_Velocity.x != 0f || m_Velocity.y != 0f)
            {
                m_Velocity = m_Velocity * (float)Math.Pow(DecelerationRate, dt);
                if (Mathf.Abs(m_Velocity.x) < 1f && Mathf.Abs(m_Velocity.y) < 1f)
                    m_Velocity = Vector2.zero;
                content.anchoredPosition = content.anchoredPosition + m_Velocity * dt;
            }
            prevPosition = content.anchoredPosition;
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField] int m_ConstraintCount = 2;

        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
    }
}
