// Stand-in for the Unity engine (UnityEngine.EventSystems): UIBehaviour, EventSystem, event data, handler interfaces, ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        private readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left is defined here. Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button = InputButton.Left;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem currentSystem;
        private GameObject selected;

        /// <summary>Host side: what IsPointerOverGameObject answers.</summary>
        public static bool PointerOverGameObject;

        /// <summary>The active event system; one is made on first use if the scene has none.</summary>
        public static EventSystem current
        {
            // If no event system is enabled, Unity's getter gives null. This one searches the
            // scene instead, and if that finds none it builds a new EventSystem object.
            get
            {
                if (currentSystem == null) currentSystem = FindObjectOfType<EventSystem>();
                if (currentSystem == null) currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentSystem;
            }
            set { currentSystem = value; }
        }

        internal static void ClearCurrent() { currentSystem = null; PointerOverGameObject = false; }
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject go) { SetSelectedGameObject(go, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject go, BaseEventData eventData)
        {
            // A nested call made from a select or deselect handler returns silently here. Unity
            // logs an error for it before returning.
            if (alreadySelecting || go == selected) return;
            alreadySelecting = true;
            try
            {
                if (selected != null) ExecuteEvents.Execute(selected, eventData, ExecuteEvents.deselectHandler);
                selected = go;
                if (go != null) ExecuteEvents.Execute(go, eventData, ExecuteEvents.selectHandler);
            }
            finally { alreadySelecting = false; }
        }

        /// <summary>
        /// This answers the host-set flag, whatever the pointer. Unity instead asks the current
        /// input module whether the pointer is over an object.
        /// </summary>
        public bool IsPointerOverGameObject() { return PointerOverGameObject; }

        protected override void OnEnable()
        {
            if (currentSystem == null) currentSystem = this;
        }

        protected override void OnDisable()
        {
            if (currentSystem == this) currentSystem = null;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T t)) throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
            return t;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            if (target == null) return new List<T>();
            return target.GetComponents<Component>()
                .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
                .Cast<T>().ToList();
        }

        /// <summary>Calls the function on every active component of the object that implements T; true if there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }
}
