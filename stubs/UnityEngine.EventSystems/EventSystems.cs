// Stand-in for the engine's UI event system (UnityEngine.EventSystems): the current selection, event
// handler interfaces, EventTrigger entries, and host helpers that send a pointer click, hover, submit or move.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(BaseEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(BaseEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerClick, Move, Submit }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        GameObject selected;
        static GameObject hovered;

        public GameObject currentSelectedGameObject { get { return selected; } }
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        // Host helper: a pointer click on go. The press moves the selection (to the Selectable
        // under the pointer, or to nothing), then the nearest click handler up the tree gets it.
        public static void Click(GameObject go)
        {
            var selGo = Handler<Selectable>(go);
            if (current != null && selGo != current.selected) current.selected = null;
            var sel = selGo != null ? selGo.GetComponent<Selectable>() : null;
            if (current != null && sel != null && sel.interactable && sel.navigation.mode != Navigation.Mode.None) current.selected = selGo;
            var target = Handler<IPointerClickHandler>(go);
            if (target != null) Execute<IPointerClickHandler>(target, h => h.OnPointerClick(new BaseEventData(current)));
        }

        // Host helper: the pointer enters go (null: no object), leaving the one it was on; each gets
        // the event at its nearest handler up the tree.
        public static void Hover(GameObject go)
        {
            var left = hovered != null ? Handler<IPointerExitHandler>(hovered) : null;
            hovered = go;
            if (left != null) Execute<IPointerExitHandler>(left, h => h.OnPointerExit(new BaseEventData(current)));
            var entered = go != null ? Handler<IPointerEnterHandler>(go) : null;
            if (entered != null) Execute<IPointerEnterHandler>(entered, h => h.OnPointerEnter(new BaseEventData(current)));
        }

        // Host helper: the submit button pressed while go is selected.
        public static void Submit(GameObject go) { Execute<ISubmitHandler>(go, h => h.OnSubmit(new BaseEventData(current))); }

        // Host helper: a direction pressed while go is selected; navigation leads to 'to' (null: no
        // neighbour that way). The selection moves first, as the Selectable's own move handling does.
        public static void Move(GameObject go, GameObject to)
        {
            var sel = go.GetComponent<Selectable>();
            if (to != null && current != null && sel != null && sel.isActiveAndEnabled && sel.navigation.mode != Navigation.Mode.None)
                current.SetSelectedGameObject(to);
            Execute<IMoveHandler>(go, h => h.OnMove(new BaseEventData(current)));
        }

        // Events come within a frame, as the engine's input module sends them: a scene load they ask for waits for the frame's end.
        static void Execute<T>(GameObject go, Action<T> send) where T : class
        {
            bool inFrame = Engine.inFrame;
            Engine.inFrame = true;
            try
            {
                foreach (var h in go.GetComponents<T>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) send(h);
            }
            finally { Engine.inFrame = inFrame; }
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var h in t.gameObject.GetComponents<T>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
            return null;
        }
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler, ISubmitHandler, IMoveHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Fire(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == id) e.callback.Invoke(data);
        }

        public void OnPointerClick(BaseEventData eventData) { Fire(EventTriggerType.PointerClick, eventData); }
        public void OnSubmit(BaseEventData eventData) { Fire(EventTriggerType.Submit, eventData); }
        public void OnMove(BaseEventData eventData) { Fire(EventTriggerType.Move, eventData); }
        public void OnPointerEnter(BaseEventData eventData) { Fire(EventTriggerType.PointerEnter, eventData); }
        public void OnPointerExit(BaseEventData eventData) { Fire(EventTriggerType.PointerExit, eventData); }
    }
}
