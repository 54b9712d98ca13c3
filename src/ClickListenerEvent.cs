/*
 * Turns the engine's pointer callbacks on one GameObject into plain delegate calls, handing each
 * the object itself rather than the event data. Callers reach the single instance through Get and
 * assign only the fields they need.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards the pointer events of its GameObject to delegates that take the object. Get adds the
/// component on first use. Unset delegates are ignored.
/// </summary>
public class ClickListenerEvent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onBeginDrag;
    public VoidDelegate onEndDrag;

    /// <summary>
    /// Returns the object's existing listener when there is one, so repeated Get calls share the
    /// same fields: plain assignment to onClick replaces a handler set elsewhere, while += adds
    /// beside it.
    /// </summary>
    public static ClickListenerEvent Get(GameObject go)
    {
        ClickListenerEvent listener = go.GetComponent<ClickListenerEvent>();
        if (listener == null)
        {
            listener = go.AddComponent<ClickListenerEvent>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The event data is dropped, so handlers cannot see the pointer position or which button
        // was pressed.
        if (onClick != null) onClick(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null) onBeginDrag(gameObject);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(gameObject);
    }
}
