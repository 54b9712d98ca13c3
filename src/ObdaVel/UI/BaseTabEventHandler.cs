/*
 * Forwards pointer down, up, enter and exit events on its GameObject to public delegate fields.
 * Down and up pass the pointer data, enter and exit pass nothing, and an unset delegate is
 * skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ObdaVel.UI
{
    public class BaseTabEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
    {
        public delegate void TabBaseEventDelegate(BaseEventData evt);
        public delegate void TabEventDelegate(PointerEventData evt);
        public delegate void TabVoidDelegate();

        /// <summary>
        /// These are plain fields assigned with "=", so BaseTabControl replaces any earlier
        /// delegate rather than adding to it.
        /// </summary>
        public TabEventDelegate _OnDown;
        public TabEventDelegate _OnUp;
        public TabVoidDelegate _OnExit;
        public TabVoidDelegate _OnEnter;

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (_OnExit != null)
                _OnExit();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (_OnEnter != null)
                _OnEnter();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_OnDown != null)
                _OnDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_OnUp != null)
                _OnUp(eventData);
        }
    }
}
