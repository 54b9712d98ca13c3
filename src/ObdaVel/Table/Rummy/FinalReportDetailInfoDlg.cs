/*
 * Shows one player's slot on the detail report: name, score or Drop label, win flag, and the
 * player's cards laid out as rows of small cards. Card objects are pooled in m_arrGoSmallPoker and
 * handed out in order by the running pokerNum index. ShowDetailDlgInfo resets that index, lays out
 * the loose cards and then each group, and finally hides the pooled cards beyond the number used.
 * MakeRandomPoker places cards left to right from a margin and returns the width it used, so
 * groups can be placed one after another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gaple;
using ObdaVel.Lobby;
using ObdaVel.Public;
using ObdaVel.Poker_Card.Rummy;
using DG.Tweening;

namespace ObdaVel.Table.Rummy
{
    public class FinalReportDetailInfoDlg : MonoBehaviour
    {
        public GameObject goHasPlayer;
        public GameObject goNoPlayer;
        public Image imgWin;
        public Text textName;
        public Text textScore;
        public Text textScoreNum;
        public Text textRandomPokerScore;
        public Transform tfNonePokerGroupStartPoint;
        public Transform tfPokerGroupStartPoint;

        /// <summary>
        /// The last report shown; its score fields are clamped in place on this object.
        /// </summary>
        private ReportData m_dada;
        private int m_posId;

        #region LIST_PROPERTYS
        private List<UnityEngine.GameObject> m_arrGoSmallPoker = new List<GameObject>();
        #endregion

        #region FOR_POKER
        /// <summary>
        /// Width of the most recently placed card, read from its RectTransform.
        /// </summary>
        private float pokreWidth;
        /// <summary>
        /// Number of pooled cards handed out in the current layout, which is also the index of the
        /// next pooled card to reuse.
        /// </summary>
        private int pokerNum = 0;
        #endregion

        public void ShowDetailInfoVisable(bool isShow)
        {
            goHasPlayer.SetActive(isShow);
            if (null != goNoPlayer)
            {
                goNoPlayer.SetActive(!isShow);
            }
        }

        public void ShowDetailDlgInfo(ReportData data)
        {
            // Resetting the index first makes this layout reuse the pool from its first card.
            pokerNum = 0;
            if (data == null)
            {
                return;
            }
            m_dada = data;

            if (null != textName)
            {
                textName.text = FormatUtility.GetOmitedName(m_dada.m_name);
            }
            if (null != textScore)
            {
                textScore.text = m_dada.m_bIsDrop ? "Drop" : "Score";
            }
            if (null != textScoreNum)
            {
                // Scores above TABLE_MAX_SCORE are capped, and the capped value is written back
                // into the shared report data.
                if (m_dada.m_score > TableDefines.TABLE_MAX_SCORE)
                {
                    m_dada.m_score = TableDefines.TABLE_MAX_SCORE;
                }
                textScoreNum.text = m_dada.m_score.ToString();
            }
            if (null != textRandomPokerScore)
            {
                // A negative loose-card score is shown as 0 and stored as 0.
                if (m_dada.m_randomPokerScore < 0)
                {
                    m_dada.m_randomPokerScore = 0;
                }
                textRandomPokerScore.text = m_dada.m_randomPokerScore.ToString();
            }
            ShowWinFlag(m_dada.m_bIsWinner);
            List<Poker> noneSortedPoker = m_dada.m_randomPoker;

            // More than 9 cards overlap, with a step of card width minus 22.5. For example, a
            // 40-wide card gives a step of 17.5 for 10 cards, but a step of 50 for 9 cards.
            if (noneSortedPoker.Count > 9)
            {
                MakeRandomPoker(noneSortedPoker, tfNonePokerGroupStartPoint, 0f, -22.5f);
            }
            else
            {
                MakeRandomPoker(noneSortedPoker, tfNonePokerGroupStartPoint, 0f, 10f);
            }

            List<List<Poker>> SortedPoker = m_dada.m_pokerGroup;

            ShowPokerGroup(SortedPoker);

            // Hides the leftover pooled cards. For example, if the last call used 12 cards and
            // this one uses 8, cards 8 to 11 are hidden.
            for (int i = pokerNum; i < m_arrGoSmallPoker.Count; i++)
            {
                if (null != m_arrGoSmallPoker[i])
                {
                    m_arrGoSmallPoker[i].SetActive(false);
                }
            }
        }

        public void ShowWinFlag(bool isShow)
        {
            if (null == imgWin)
            {
                TFDebugLog.Error("FinalReportDetailInfoDlg:ShowWinFlag,imgWin is null");
                return;
            }
            imgWin.gameObject.SetActive(isShow);
        }

        /// 排序后的牌
        public void ShowPokerGroup(List<List<Poker>> m_pokerGroup)
        {
            if (m_pokerGroup.Count < 1) { return; }

            float leftMargin = 0;

            // A gap of 58.2 follows each group. For example, a group of 3 cards 40 wide with a
            // space of -22.5 returns 52.5, so the next group starts at 52.5 + 58.2 = 110.7.
            float interval = 58.2f;

            float fSpace = -22.5f;
            for (int i = 0; i < m_pokerGroup.Count; i++)
            {
                leftMargin += MakeRandomPoker(m_pokerGroup[i], tfPokerGroupStartPoint, leftMargin, fSpace);
                leftMargin += interval;
            }
        }

        /// <summary>
        /// Returns the sum of (card width + space) over the cards placed. Returns 0 for an empty
        /// list or a missing parent, so the caller then adds only its group gap.
        /// </summary>
        public float MakeRandomPoker(List<Poker> m_randomPoker, Transform tfParent, float leftMargin, float space)
        {
            if (m_randomPoker.Count < 1 || null == tfParent)
            {
                return 0;
            }

            float width = 0;
            float totalWidth = 0;
            RectTransform trans = null;

            for (int i = 0; i < m_randomPoker.Count; i++)
            {
                GameObject go = null;
                // A pooled card is reused while the pool has one at pokerNum; otherwise a new card
                // is created and appended to the pool.
                if (m_arrGoSmallPoker.Count > pokerNum)
                {
                    go = m_arrGoSmallPoker[pokerNum];
                    if (null == go)
                    {
                        continue;
                    }
                    go.SetActive(true);
                    // The card is reparented and its local transform reset, because a pooled card
                    // may last have sat under the other start point.
                    go.transform.SetParent(tfParent);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localEulerAngles = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    PokerScripts pokerScripts = go.GetComponent<PokerScripts>();
                    if (null == pokerScripts)
                    {
                        continue;
                    }
                    pokerScripts.UpdatePokerInfo(m_randomPoker[i], CardProperty.SMALL_CARD);
                }
                else
                {
                    go = PokerFactory.Instance.CreateCardUI(m_randomPoker[i], tfParent, CardProperty.SMALL_CARD);
                    m_arrGoSmallPoker.Add(go);
                }
                if (null == go)
                {
                    continue;
                }

                trans = go.GetComponent<RectTransform>();
                if (null == trans)
                {
                    // A card without a RectTransform stops the row and reports 0 width to the
                    // caller.
                    return 0f;
                }

                pokreWidth = trans.sizeDelta.x;
                width = pokreWidth + space;
                Vector3 pos = go.transform.localPosition;
                // Only x is set from the margin plus the width so far; y stays at the zero set on
                // reuse.
                pos.x = leftMargin + totalWidth;
                go.transform.localPosition = pos;
                totalWidth += width;
                pokerNum++;
            }

            return totalWidth;
        }

        public void Clear()
        {

        }
    }

}
