// Stand-in for Unity's engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): UI components that hold state, and UnityEvents.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<Delegate> calls = new List<Delegate>();

        internal void Call(params object[] args)
        {
            foreach (var c in calls.ToArray())
            {
                try { c.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Engine.Report(e.InnerException, c.Method.DeclaringType?.Name, c.Method.Name); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => Call(); // host: what a press does
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => Call(arg0); // host: what a press does
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData() { } // host: the example's presses
    }

    /// <summary>
    /// Only two trigger types exist in this stub, while Unity's enum has many more, such as
    /// PointerClick and Drag.
    /// </summary>
    public enum EventTriggerType { PointerDown, PointerUp }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerDown;
            public TriggerEvent callback = new TriggerEvent();
        }

        /// <summary>
        /// Entries are only stored: unlike Unity's EventTrigger, this class itself handles no
        /// pointer events and invokes no callbacks.
        /// </summary>
        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        [SerializeField] Image m_Image;
        public Image image { get => m_Image != null ? m_Image : GetComponent<Image>(); set => m_Image = value; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [field: SerializeField] public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain value: unlike Unity's Slider, setting it neither clamps it to the slider's range
        /// nor raises onValueChanged.
        /// </summary>
        [field: SerializeField] public float value { get; set; }
    }

    public class Scrollbar : Selectable
    {
        [field: SerializeField] public float value { get; set; }
    }

    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public Vector2 normalizedPosition { get; set; }
    }
}
