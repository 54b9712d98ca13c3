/*
 * A row in the ranking list: SetData fills rank, round head image, shortened name, signed chip
 * total and one status marker from a RankBaseInfo. Clicking the row opens the pooled player-info
 * panel and passes it the same data. Each UI piece is optional, so an unassigned object or a
 * missing Text/CircleImage component is simply skipped.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Public;
using ObdaVel.Rank;
using UnityEngine;
using UnityEngine.UI;

public class RankItemView : strange.extensions.mediation.impl.EventView
{
    public GameObject m_UserRank;
    public GameObject m_UserHead;
    public GameObject m_UserName;
    public GameObject m_UserChips;
    public GameObject m_UserStateOffline;
    public GameObject m_UserStateOnline;
    public GameObject m_UserStatePlaying;

    private RankBaseInfo m_data;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set;}

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    public void SetData(RankBaseInfo data)
    {
        // Passing data equal to what is already shown returns early, so the row is not redrawn.
        if (m_data != null && m_data.Equals(data))
        {
            return;
        }
        m_data = data;
        if (m_UserRank)
        {
            Text txt = m_UserRank.GetComponent<Text>();
            if (null != txt)
            {
                txt.text = Convert.ToString(data.m_nUserRanking);
            }
        }
        if (m_UserHead)
        {
            CircleImage circleImg = m_UserHead.GetComponent<CircleImage>();
            if (null != circleImg)
            {
                // The user id is converted to int through its string form before being handed to
                // the head-image loader together with the image id and URL.
                ImageHelper.Instance.updateUserHeadCirclrImage(circleImg,data.m_nUserImgId,Convert.ToInt32(data.m_nUserId.ToString()),data.m_cUserImgUrl);
            }
        }
        if (m_UserName)
        {
            Text txt = m_UserName.GetComponent<Text>();
            if (null != txt)
            {
                txt.text = FormatUtility.GetOmitedName(data.m_cUserName);
            }
        }
        if (m_UserChips)
        {
            Text txt = m_UserChips.GetComponent<Text>();
            if (null != txt)
            {
                string preStr = string.Empty;
                long param = data.m_nUserRankingChip;
                // The chip formatter takes an unsigned value, so a negative total is split into a
                // "-" prefix and its magnitude. For example, -1500 is shown as "-" followed by the
                // formatted 1500.
                if (data.m_nUserRankingChip < 0)
                {
                    preStr = "-";
                    param = -data.m_nUserRankingChip;
                }
                txt.text = preStr + FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(param), true);
            }
        }
        // Status markers are touched only when all three are assigned. All are hidden first so
        // that at most one is visible, and a state outside the three known values leaves all of
        // them hidden.
        if (m_UserStateOffline && m_UserStateOnline && m_UserStatePlaying)
        {
            m_UserStateOffline.SetActive(false);
            m_UserStateOnline.SetActive(false);
            m_UserStatePlaying.SetActive(false);

            switch ((int)data.m_nUserState)
            {
                case (int)ERankUserStatus.OFFLINE:
                    m_UserStateOffline.SetActive(true);
                    break;
                case (int)ERankUserStatus.ONLINE:
                    m_UserStateOnline.SetActive(true);
                    break;
                case (int)ERankUserStatus.PLAYING:
                    m_UserStatePlaying.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    public void ClickBtnCallback()
    {
        // The panel comes from the dialog pool and is registered with the injected context before
        // SetInfo receives the row's stored data.
        GameObject viewObj = m_manager.OpenView(PoolViewType.Rank_PlayerInfo_View);
        RankPlayerInfoView view = viewObj.GetComponent<RankPlayerInfoView>();
        m_context.AddView(view);
        view.SetInfo(m_data);
    }
}
