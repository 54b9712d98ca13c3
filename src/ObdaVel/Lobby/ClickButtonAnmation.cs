/*
 * Does nothing until Init stores a target and callback. Init also records the target's scale at
 * that moment; each press multiplies that scale and each release restores it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Presses a button down while the pointer holds it and tells its owner when the press starts.
    /// </summary>
    public class ClickButtonAnmation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// With the default 0.9, a target at scale (1, 1, 1) shrinks to (0.9, 0.9, 0.9) while held.
        /// </summary>
        public float pressedScale = 0.9f;

        private GameObject m_target;
        private Action<GameObject> m_downCallback;
        /// <summary>
        /// Stays Vector3.one if Init gets a null target.
        /// </summary>
        private Vector3 m_normalScale = Vector3.one;

        public void Init(GameObject target, Action<GameObject> downCallback)
        {
            m_target = target;
            m_downCallback = downCallback;
            if (null != m_target)
            {
                m_normalScale = m_target.transform.localScale;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (null != m_target)
            {
                m_target.transform.localScale = m_normalScale * pressedScale;
            }
            if (null != m_downCallback)
            {
                // Still runs with a null target, passing null.
                m_downCallback(m_target);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (null != m_target)
            {
                m_target.transform.localScale = m_normalScale;
            }
        }
    }
}
