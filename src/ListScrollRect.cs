using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list whose rows come from the ContentFillerOne on the same object, built when its
/// view calls RefreshContent (once the view has the data) or when it is shown. Rows are kept under
/// content by index; a row is handed back to the filler for reuse while its type stays the same.
/// </summary>
public class ListScrollRect : MonoBehaviour
{
    public RectTransform content;

    private readonly List<GameObject> m_items = new List<GameObject>();
    private readonly List<int> m_itemTypes = new List<int>();

    /// <summary>
    /// Shown again (its layer turned on) once its filler has its context, the list lays out its rows itself.
    /// </summary>
    private void OnEnable()
    {
        ContentFillerOne filler = GetComponent<ContentFillerOne>();
        if (null != filler && filler.registeredWithContext)
        {
            RefreshContent();
        }
    }

    /// <summary>
    /// Rebuilds the rows from the filler's current count.
    /// </summary>
    public void RefreshContent()
    {
        ContentFillerOne filler = GetComponent<ContentFillerOne>();
        if (null == filler)
        {
            return;
        }
        Transform parent = null != content ? (Transform)content : transform;
        int count = filler.GetItemCount();
        for (int i = 0; i < count; i++)
        {
            int itemType = filler.GetItemType(i);
            GameObject old = null;
            if (i < m_items.Count)
            {
                old = m_items[i];
                if (null != old && m_itemTypes[i] != itemType)
                {
                    Drop(old);
                    old = null;
                }
            }
            GameObject item = filler.GetListItem(i, itemType, old);
            if (null != old && item != old)
            {
                Drop(old);
            }
            if (null != item)
            {
                item.transform.SetParent(parent, false);
                item.SetActive(true);
            }
            if (i < m_items.Count)
            {
                m_items[i] = item;
                m_itemTypes[i] = itemType;
            }
            else
            {
                m_items.Add(item);
                m_itemTypes.Add(itemType);
            }
        }
        for (int i = m_items.Count - 1; i >= count; i--)
        {
            if (null != m_items[i])
            {
                Drop(m_items[i]);
            }
            m_items.RemoveAt(i);
            m_itemTypes.RemoveAt(i);
        }
    }

    /// <summary>
    /// A row no longer listed leaves content at once (its view counts content's children), then goes.
    /// </summary>
    private static void Drop(GameObject row)
    {
        row.transform.SetParent(null, false);
        Destroy(row);
    }

    /// <summary>
    /// Rebuilds the rows from the filler, then scrolls the content so that row index is at the top of the list.
    /// </summary>
    public void GoToListItem(int index)
    {
        RefreshContent();
        if (null == content || index < 0 || index >= m_items.Count || null == m_items[index])
        {
            return;
        }
        RectTransform row = m_items[index].transform as RectTransform;
        if (null == row)
        {
            return;
        }
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -row.anchoredPosition.y);
    }
}
