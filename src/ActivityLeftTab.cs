/*
 * A selectable tab that passes pointer-down and click events to optional delegates with its own
 * GameObject and swaps between a normal and a highlight object when selected.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Lobby;
using UnityEngine.EventSystems;

public class ActivityLeftTab : MonoBehaviour,IPointerDownHandler, IPointerClickHandler
{
    public int nIndex;
    public bool isSelected;
    public GameObject hightLight;
    public GameObject normalLight;
    public OnPressDelegate onPress;
    public OnClickDelegate onClick;
    public OnSelectDelegate onSelect;
    public delegate void OnClickDelegate(GameObject sender);
    public delegate void OnPressDelegate(GameObject sender);
    public delegate void OnSelectDelegate(int index);

    /// <summary>
    /// Sets the flag, then raises onSelect with nIndex on selection only (never on deselection),
    /// before the visuals swap; either light object may be unassigned.
    /// </summary>
    public void SetSelect(bool bSelected)
    {
        isSelected = bSelected;
        if (onSelect != null && bSelected) { onSelect(nIndex); }
        if (normalLight != null) { normalLight.SetActive(!bSelected); }
        if (hightLight != null) { hightLight.SetActive(bSelected); }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(onPress!=null)
        {
            onPress(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(onClick!=null)
        {
            onClick(gameObject);
        }
    }
}
