using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// On/off switch of the menus. SwitchRecolour paints graphic with PanelColor[0] while on and
    /// PanelColor[1] while off. Every change of isOn is passed on to onValueChanged.
    /// </summary>
    public class Switch : MonoBehaviour
    {
        [System.Serializable]
        public class SwitchEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;
        public Color[] PanelColor;
        public SwitchEvent onValueChanged = new SwitchEvent();

        [SerializeField]
        private bool m_IsOn;

        /// <summary>
        /// Setting the value it already has raises nothing, so a listener that sets it back does not
        /// loop.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
