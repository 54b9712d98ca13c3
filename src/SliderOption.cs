/*
 * Flips the attached slider to the other end: 0.95 when at or below 0.5, else 0.05; Start must run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderOption : MonoBehaviour
{
    Slider m_slider;
    void Start()
    {
        m_slider = GetComponent<Slider>();
    }

    public void SelectTheOtherOneSex()
    {
        if (m_slider.value <= 0.5f)
        {
            m_slider.value = 0.95f;
        }
        else if (m_slider.value > 0.5f)
        {
            m_slider.value = 0.05f;

        }
    }
}
