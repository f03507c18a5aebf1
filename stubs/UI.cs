// Stand-in for Unity's UI and event system (part of the host engine, not rebuilt): the widgets'
// state, which the game's scripts set and a test reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_lsListeners = new List<UnityAction>();

        public void AddListener(UnityAction p_oAction) { m_lsListeners.Add(p_oAction); }
        public void RemoveAllListeners() { m_lsListeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction oAction in m_lsListeners.ToArray()) oAction();
        }
    }

    public delegate void UnityAction<T0>(T0 p_oArg);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_lsListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> p_oAction) { m_lsListeners.Add(p_oAction); }

        public void Invoke(T0 p_oArg)
        {
            foreach (UnityAction<T0> oAction in m_lsListeners.ToArray()) oAction(p_oArg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it resizes the image's RectTransform to
        /// the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void OnCloned() { onClick = new ButtonClickedEvent(); }
    }

    /// <summary>Its value is kept within 0 to 1; a change of value, from a script too, sends onValueChanged.</summary>
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : Events.UnityEvent<float> { }

        [SerializeField] private float m_fValue;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_fValue; }
            set
            {
                // The range is fixed at 0 to 1 here, whereas Unity clamps to minValue and
                // maxValue, which default to 0 and 1.
                float fValue = System.Math.Clamp(value, 0f, 1f);
                if (fValue == m_fValue) return;
                m_fValue = fValue;
                onValueChanged.Invoke(fValue);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }
}
