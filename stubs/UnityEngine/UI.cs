// Stand-in for Unity's UI, events and event-trigger types (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems); state only, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        Sprite over;
        public Sprite sprite;
        public Sprite overrideSprite { get => over != null ? over : sprite; set => over = value; }
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, Drag = 5 }

    public class BaseEventData { }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerDown;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        // The host's pointer: calls the entries of that type of every enabled EventTrigger on an active object.
        public static void Fire(EventTriggerType type)
        {
            foreach (GameObject go in Object.allGameObjects.ToArray())
                if (go.activeInHierarchy)
                    foreach (EventTrigger t in go.GetComponents<EventTrigger>())
                        if (t.enabled)
                            foreach (Entry e in t.triggers.ToArray())
                                if (e.eventID == type) e.callback.Invoke(new BaseEventData());
        }
    }
}
