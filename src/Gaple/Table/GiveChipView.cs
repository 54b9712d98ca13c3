/*
 * Plays the animation of chips flying from one seat to another at a four-seat table. Start gives
 * every ChipsController under the four sender groups its sending and receiving seat transforms;
 * PlayGiveChipAnim then activates the matching named animation, starts the flight and runs a
 * DOTween sequence that raises an effect event when the chips land and an add-chip event when the
 * whole animation ends. Only the latest sequence is kept in m_giveSeq; StopGiveChipAnim kills it
 * and resets every active animation object, while Clear only kills it. Seat ids 0 to 3 mean
 * bottom, left, top and right throughout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gaple;
using DG.Tweening;

namespace Gaple.Table
{
    public class GiveChipView : strange.extensions.mediation.impl.EventView
    {
        /// <summary>
        /// The effect event carries the receiving seat id; the anim event carries an object[] of
        /// the receiving seat id and the chip amount.
        /// </summary>
        internal static string PLAY_ADD_CHIP_EFFECT = "PLAY_ADD_CHIP_EFFECT";
        internal static string PLAY_ADD_CHIP_ANIM = "PLAY_ADD_CHIP_ANIM";

        public GameObject ChipModel;

        public GameObject m_myGiveAnim;
        public GameObject m_leftGiveAnim;
        public GameObject m_topGiveAnim;
        public GameObject m_rightGiveAnim;

        public Transform[] m_myGiveAnimChilds;
        public Transform[] m_leftGiveAnimChilds;
        public Transform[] m_topGiveAnimChilds;
        public Transform[] m_rightGiveAnimChilds;
        private Sequence m_giveSeq;

        /// <summary>
        /// Built once, on first read, in seat order bottom, left, top, right, so the list index
        /// equals the sender seat id used by PlayGiveChipAnim; later changes to the four fields are
        /// not picked up.
        /// </summary>
        public List<GameObject> ArrGiveChipAnims
        {
            get
            {
                if (m_arrGiveChipAnims == null)
                {
                    m_arrGiveChipAnims = new List<GameObject>();
                    m_arrGiveChipAnims.Add(m_myGiveAnim);
                    m_arrGiveChipAnims.Add(m_leftGiveAnim);
                    m_arrGiveChipAnims.Add(m_topGiveAnim);
                    m_arrGiveChipAnims.Add(m_rightGiveAnim);
                }
                return m_arrGiveChipAnims;
            }
        }
        private List<GameObject> m_arrGiveChipAnims;

        private Transform LeftPlayr;
        private Transform TopPlayr;
        private Transform RightPlayr;
        private Transform BottomPlayr;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            // Requires the parent to have a PlayerInfoView whose tfPlayer holds at least four
            // transforms, in the order bottom, left, top, right.
            BottomPlayr = transform.parent.GetComponent<PlayerInfoView>().tfPlayer[0];
            LeftPlayr = transform.parent.GetComponent<PlayerInfoView>().tfPlayer[1];
            TopPlayr = transform.parent.GetComponent<PlayerInfoView>().tfPlayer[2];
            RightPlayr = transform.parent.GetComponent<PlayerInfoView>().tfPlayer[3];

            for (int i = 0; i < m_myGiveAnimChilds.Length; i++)
            {
                m_myGiveAnimChilds[i].GetComponent<ChipsController>().sendChipsPlayer = BottomPlayr;
            }
            // Child k of each sender group targets seat (sender + k + 1) mod 4; e.g. for left (1),
            // children 0, 1 and 2 go to top (2), right (3) and bottom (0). Each group therefore
            // needs at least three children with a ChipsController.
            m_myGiveAnimChilds[0].GetComponent<ChipsController>().recChipsPlayer = LeftPlayr;
            m_myGiveAnimChilds[1].GetComponent<ChipsController>().recChipsPlayer = TopPlayr;
            m_myGiveAnimChilds[2].GetComponent<ChipsController>().recChipsPlayer = RightPlayr;


            for (int i = 0; i < m_leftGiveAnimChilds.Length; i++)
            {
                m_leftGiveAnimChilds[i].GetComponent<ChipsController>().sendChipsPlayer = LeftPlayr;
            }

            m_leftGiveAnimChilds[0].GetComponent<ChipsController>().recChipsPlayer = TopPlayr;
            m_leftGiveAnimChilds[1].GetComponent<ChipsController>().recChipsPlayer = RightPlayr;
            m_leftGiveAnimChilds[2].GetComponent<ChipsController>().recChipsPlayer = BottomPlayr;

            for(int i = 0; i < m_topGiveAnimChilds.Length; i++)
            {
                m_topGiveAnimChilds[i].GetComponent<ChipsController>().sendChipsPlayer = TopPlayr;
            }

            m_topGiveAnimChilds[0].GetComponent<ChipsController>().recChipsPlayer = RightPlayr;
            m_topGiveAnimChilds[1].GetComponent<ChipsController>().recChipsPlayer = BottomPlayr;
            m_topGiveAnimChilds[2].GetComponent<ChipsController>().recChipsPlayer = LeftPlayr;

            for (int i = 0; i < m_rightGiveAnimChilds.Length; i++)
            {
                m_rightGiveAnimChilds[i].GetComponent<ChipsController>().sendChipsPlayer = RightPlayr;
            }

            m_rightGiveAnimChilds[0].GetComponent<ChipsController>().recChipsPlayer = BottomPlayr;
            m_rightGiveAnimChilds[1].GetComponent<ChipsController>().recChipsPlayer = LeftPlayr;
            m_rightGiveAnimChilds[2].GetComponent<ChipsController>().recChipsPlayer = TopPlayr;
        }

        /// <summary>
        /// Returns the total animation length in seconds so callers can wait for it. It stays at
        /// 0.1 when the sender id is outside 0..3, when the named animation is missing, or when the
        /// controller's lists are empty.
        /// </summary>
        public float PlayGiveChipAnim(int sendid, int getid, long giveChips)
        {
            float fWholeDuration = 0.1f;
            if (sendid < 0 || sendid >= ArrGiveChipAnims.Count)
            {
                return fWholeDuration;
            }

            try
            {
                string szSendName = getPosNameByPosId(sendid);
                // getid is not range-checked; an unknown id maps to an empty name, so the lookup
                // string ends in "_To".
                string szGetName = getPosNameByPosId(getid);
                GameObject Giveperent = ArrGiveChipAnims[sendid];
                Giveperent.SetActive(true);
                // E.g. sendid 0 and getid 2 give "Chips_Anim_Down_ToTop", with no underscore after
                // "To".
                string szAnimName = "Chips_Anim_" + szSendName + "_To" + szGetName;
                Transform chipAnimnTrans = Giveperent.transform.Find(szAnimName);
                if (null == chipAnimnTrans)
                {
                    TFDebugLog.Error("PlayerInfoView::PlayGiveChipAnim, animObj is null");
                    return fWholeDuration;
                }
                GameObject animGo = chipAnimnTrans.gameObject;
                if (!animGo.activeSelf)
                {
                    animGo.SetActive(true);
                }

                //表现层控制
                ChipsController chpsc = animGo.GetComponent<ChipsController>();

                float fFlyDuration = 0.0f;

                if (chpsc != null)
                {
                    //动画持续时间
                    if ((chpsc.m_DurationList != null) &&
                       (chpsc.m_DurationList.Count > 0) &&
                       (chpsc.m_delayList != null) &&
                       (chpsc.m_delayList.Count > 0))
                    {
                        // Total = last duration + last delay, e.g. durations [0.8, 1.2] and delays
                        // [0, 0.5] give 1.7.
                        fWholeDuration = chpsc.m_DurationList[chpsc.m_DurationList.Count - 1] + chpsc.m_delayList[chpsc.m_delayList.Count - 1];
                    }
                    //筹码飞行时间
                    if ((chpsc.m_DurationList != null) &&
                       (chpsc.m_DurationList.Count > 0))
                    {
                        //飞行
                        chpsc.LetTheChipsFly();

                        // The first duration is the flight time, when the landing effect is
                        // raised; with an empty duration list it stays 0 and the chips are not
                        // flown.
                        fFlyDuration = chpsc.m_DurationList[0];
                    }
                }
                else
                {
                    // Defaults used when the animation has no ChipsController: 1.7 s in total and
                    // 0.8 s of flight, with nothing flown.
                    fWholeDuration = 1.7f;
                    fFlyDuration = 0.8f;
                }
                
                Sequence seq = DOTween.Sequence();
                // SetUpdate(true) runs the sequence on unscaled time, so Time.timeScale does not
                // stretch it.
                seq.SetUpdate(true);//先播放
                seq.AppendInterval(fFlyDuration);
                //筹码飞到后，调用服务 显示飞行结束后数字变化
                {
                    seq.AppendCallback(() =>
                    {
                        dispatcher.Dispatch(PLAY_ADD_CHIP_EFFECT, getid);
                    });

                    // Waits for the rest of the total, e.g. 1.7 - 0.8 = 0.9 s; with empty
                    // controller lists it is 0.1 - 0 = 0.1 s.
                    seq.AppendInterval(fWholeDuration - fFlyDuration);
                    seq.AppendCallback(() =>
                    {
                        Giveperent.SetActive(false);
                        object[] param3 = new object[2] { getid, giveChips };
                        dispatcher.Dispatch(PLAY_ADD_CHIP_ANIM, param3);
                        // A later call overwrites m_giveSeq, so an older sequence still hides its
                        // own group and dispatches its event, but leaves the cleanup to the newer
                        // one.
                        if (m_giveSeq == seq)
                        {
                            StopGiveChipAnim();
                        }
                    });
                }
                // The previous sequence is not killed here and keeps running alongside the new
                // one.
                m_giveSeq = seq;

                PlayGiveChipAudio();
            }
            catch (Exception e)
            {
                // An exception is logged and the duration computed up to that point is returned;
                // the group may stay active.
                TFDebugLog.Exception(e);
            }

            return fWholeDuration;
        }

        /// <summary>
        /// Does nothing unless a sequence is stored. Killing it without completing means its
        /// pending callbacks never run, so the add-chip events for that give are not dispatched. It
        /// then walks all 12 sender-receiver pairs and resets any animation object that is still
        /// active.
        /// </summary>
        public void StopGiveChipAnim()
        {
            if ((null != m_giveSeq))
            {
                m_giveSeq.Kill();
                m_giveSeq = null;

                // Reads the backing field, so if ArrGiveChipAnims was never read, only the kill
                // happens.
                if (null != m_arrGiveChipAnims)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (i >= m_arrGiveChipAnims.Count)
                        {
                            continue;
                        }
                        GameObject Giveperent = m_arrGiveChipAnims[i];

                        for (int j = 0; j < 4; j++)
                        {
                            if (i == j)
                            {
                                continue;
                            }

                            string szSendName = getPosNameByPosId(i);
                            string szGetName = getPosNameByPosId(j);

                            string szAnimName = "Chips_Anim_" + szSendName + "_To" + szGetName;

                            GameObject animGo = Giveperent.transform.Find(szAnimName) == null ? null : Giveperent.transform.Find(szAnimName).gameObject;
                            if(animGo == null || !animGo.activeSelf)
                            {
                                continue;
                            }

                            for(int k = 0; k < animGo.transform.childCount; k ++)
                            {
                                DOTweenPath path = animGo.transform.GetChild(k).GetComponent<DOTweenPath>();
                                // Destroys the first child of each path object, so every child of
                                // an active animation must have at least one child; Unity carries
                                // out the destroy at the end of the frame.
                                UnityEngine.Object.Destroy(animGo.transform.GetChild(k).GetChild(0).gameObject);
                                if (path == null)
                                {
                                    continue;
                                }
                                path.DOPlayForward();
                                path.DOPause();
                            }

                            animGo.SetActive(false);
                        }
                    }
                }
            }
            
        }

        public void PlayGiveChipAudio()
        {
        }

        /// <summary>
        /// Maps a seat id to the name used in animation object names: 0 Down, 1 Left, 2 Top, 3
        /// Right, and anything else to an empty string.
        /// </summary>
        private string getPosNameByPosId(int posid)
        {
            string szPosName;
            switch (posid)
            {
                case 0:
                    szPosName = "Down";
                    break;
                case 1:
                    szPosName = "Left";
                    break;
                case 2:
                    szPosName = "Top";
                    break;
                case 3:
                    szPosName = "Right";
                    break;
                default:
                    szPosName = string.Empty;
                    break;
            }
            return szPosName;
        }
        /// <summary>
        /// Kills the sequence like StopGiveChipAnim but leaves every animation object and group as
        /// it is, and the pending callbacks never fire.
        /// </summary>
        public void Clear()
        {
            if (null != m_giveSeq)
            {
                m_giveSeq.Kill();
                m_giveSeq = null;
			}
        }
    }
}
