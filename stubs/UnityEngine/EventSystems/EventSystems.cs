// Stand-in for UnityEngine.EventSystems (engine not available here): UIBehaviour, EventSystem, pointer event data and the handler interfaces the project implements.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    // The input stand-in: while the scene holds EventSystems and none of them is active (the project
    // switches the "EventSystem" object off to block input), PointerInput delivers nothing.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_All = new List<EventSystem>();

        public EventSystem() { s_All.Add(this); }
        protected virtual void OnDestroy() { s_All.Remove(this); }

        public static EventSystem current
        {
            get
            {
                s_All.RemoveAll(e => e == null);
                return s_All.Find(e => e.isActiveAndEnabled);
            }
        }

        internal static bool InputBlocked { get { return current == null && s_All.Count > 0; } }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public bool dragging { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
