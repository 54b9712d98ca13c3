/*
 * Shows one player's summary row on the main final report: head image, name, capped score, signed
 * chip change, drop mark and an animated win badge. The row starts in the empty-seat state until
 * ShowInfoVisable(true) is called. ShowDlgInfo stores the report before playing the win badge,
 * because the badge reads the stored report.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Gaple;
using ObdaVel.Lobby;
using ObdaVel.Public;
using ObdaVel.Poker_Card.Rummy;


namespace ObdaVel.Table.Rummy
{
    public class FinalReportPlayInfoDlg : MonoBehaviour
    {
        /// <summary> 头像 </summary>
        public CircleImage ImgHead;
        /// <summary> 胜利</summary>
        public GameObject goWin;

        public GameObject goHasPlayer;
        public GameObject goNoPlayer;

        public Text textName;
        public Text textScoreNum;
        public Text textChips;

        public GameObject dropImg;

        private ReportData m_dada;

        void Start()
        {
            ShowInfoVisable(false);
        }

        public void ShowInfoVisable(bool isShow)
        {
            goHasPlayer.SetActive(isShow);
            if (null == goNoPlayer) { return; }
            goNoPlayer.SetActive(!isShow);
        }

        public void ShowDlgInfo(ReportData data)
        {
            if (data == null)
            {
                return;
            }
            // Must be set before PlayWinAppearAni, which reads m_bIsWinner from it.
            m_dada = data;

            PlayWinAppearAni();
            ImageHelper.Instance.updateUserHeadCirclrImage(ImgHead, m_dada.m_headId, m_dada.m_userId, m_dada.m_headUrl, null, "user_head_img_");

            if (null != textName)
            {
                textName.text = FormatUtility.GetOmitedName(m_dada.m_name);
            }
            if (null != textScoreNum)
            {
                // Scores above TABLE_MAX_SCORE are capped, and the capped value is written back
                // into the report.
                if (m_dada.m_score > TableDefines.TABLE_MAX_SCORE)
                {
                    m_dada.m_score = TableDefines.TABLE_MAX_SCORE;
                }
                textScoreNum.text = m_dada.m_score.ToString();
            }
      
            // Only the magnitude is formatted, and the sign is added separately. For example,
            // -1500 formats 1500 and shows it after "-", while 0 shows a plain "0".
            string strGain = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(System.Math.Abs(m_dada.m_balanceChips)), true, 2);
            if (m_dada.m_balanceChips > 0)
            {
                textChips.text = string.Format("+{0}", strGain);
            }
            else if (m_dada.m_balanceChips < 0)
            {
                textChips.text = string.Format("-{0}", strGain);
            }
            else
            {
                textChips.text = "0";
            }

            if (dropImg != null)
            {
                dropImg.SetActive(m_dada.m_bIsDrop);
            }
        }

        public void PlayWinAppearAni()
        {
            if (null == goWin)
            {
                TFDebugLog.Error("FinalReportPlayInfoDlg:PlayWinAppearAni,goWin is null");
                return;
            }
            // Non-winners get the badge hidden; for winners the badge's Animation plays only if
            // one is attached.
            bool isShow = m_dada.m_bIsWinner;
            goWin.SetActive(isShow);
            if (isShow) 
            {
                Animation ani = goWin.GetComponent<Animation>();
                if (null == ani) { return; }
                ani.Play();
            }
        }
    }

}
