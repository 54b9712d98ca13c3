/*
 * Shows guide tips from a pool of slot objects, one slot per TextType, each holding a Text at
 * "Text_BG/Text". Init caches those Text components once and hides every slot; Awake and
 * ShowGuideText both call it, so either may run first. The timed ShowGuideText fills and shows one
 * slot, moves the slot's parent, waits for the given time, then plays the disappear animation, and
 * it also schedules the whole view object for destruction. The untimed overload hides every slot
 * and then shows one, with no timing. HideGuideText plays the disappear animation on the view root
 * instead.
 */
using Gaple;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;
using ObdaVel.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.Main
{
    public class TableGuideView : EventView
    {
        /// <summary>
        /// 文本池
        /// </summary>
        public GameObject[] NoviceGuideGoList;

        /// <summary>
        /// Each value is used as an index into NoviceGuideGoList and m_Texts, so the pool must
        /// follow this order: Left (2), for example, selects the third slot.
        /// </summary>
        public enum TextType
        {
            Top = 0,
            Bottom,
            Left,
            Right
        }

        private Text[] m_Texts;

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        public void Init()
        {
            // Because of the null check, a repeated Init neither re-hides the slots nor rebuilds
            // the cache.
            if (m_Texts == null)
            {
                m_Texts = new Text[NoviceGuideGoList.Length];
                for (int i = 0; i < NoviceGuideGoList.Length; i++)
                {
                    GameObject go = NoviceGuideGoList[i];
                    go.SetActive(false);
                    m_Texts[i] = go.transform.Find("Text_BG/Text").GetComponent<Text>();
                }
            }
        }

        public void ShowGuideText(stShowGuide data)
        {
            if (m_Texts == null)
            {
                Init();
            }
            if (data == null)
            {
                TFDebugLog.Error("ShowGuideText data is null");
                return;
            }
            StartCoroutine(_ShowGuideText(data.textType, data.pos, data.timespan, data.text));
        }

        IEnumerator _ShowGuideText(TextType textType, Vector3 pos, float timespan, string text)
        {
            // The whole view GameObject is destroyed one second after the tip time ends. With
            // timespan 5, the animation starts at 5 s and the object is destroyed at 6 s.
            Destroy(gameObject, timespan + 1);
            GameObject go = NoviceGuideGoList[(int)textType];
            Text textGo = m_Texts[(int)textType];
            textGo.text = text;
            go.SetActive(true);
            // The position is set on the slot's parent, so every slot under that parent moves with
            // it.
            go.transform.parent.localPosition = pos;
            yield return Yielders.GetWaitForSeconds(timespan);
            Animation animation = go.GetComponent<Animation>();
            animation.Play("Novice_Guide_Disappear");

        }

        /// <summary>
        /// Unlike the timed overload, this one does not call Init, so m_Texts must already be
        /// filled, for example by Awake.
        /// </summary>
        public void ShowGuideText(TextType textType, Vector3 pos, string text)
        {
            // 先将所有GameObject隐藏
            for (int i = 0; i < NoviceGuideGoList.Length; i++)
            {
                GameObject go1 = NoviceGuideGoList[i];
                go1.SetActive(false);
            }
            GameObject go = NoviceGuideGoList[(int)textType];
            Text textGo = m_Texts[(int)textType];
            textGo.text = text;
            go.SetActive (true);
            go.transform.parent.localPosition = pos;
        }

        public void HideGuideText()
        {
            // This looks for an Animation on the view root rather than on a slot, and it does
            // nothing when there is none.
            Animation animator = gameObject.GetComponent<Animation>();
            if (animator)
            {
                animator.Play("Novice_Guide_Disappear");
            }           
        }

        /// <summary>
        /// Payload for a single tip. guideEventType is not read by the view; TableGuideMgrMediator
        /// uses it to choose the tip's anchor.
        /// </summary>
        public class stShowGuide {
            //文本类型
            public TextType          textType;
            //显示坐标
            public Vector3           pos;
            //显示时间
            public float             timespan;
            public string            text;

            public GuideEventType   guideEventType;
        }
    }
}
