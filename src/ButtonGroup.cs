using UnityEngine;

/// <summary>
/// Guards a group of buttons against quick repeated clicks: after one button of the group is
/// clicked, clicks on any of them are refused until clickInterval seconds have passed.
/// </summary>
public class ButtonGroup : MonoBehaviour
{
    public float clickInterval = 0.5f;

    private float m_lastClickTime;
    private bool m_bClicked;

    public void InitAllButtons()
    {
        m_bClicked = false;
        m_lastClickTime = 0f;
    }

    /// <summary>
    /// True when the click on obj may go through; the click then starts a new interval.
    /// </summary>
    public bool TryOnClicked(GameObject obj)
    {
        if (m_bClicked && Time.realtimeSinceStartup - m_lastClickTime < clickInterval)
        {
            return false;
        }
        m_bClicked = true;
        m_lastClickTime = Time.realtimeSinceStartup;
        return true;
    }
}
