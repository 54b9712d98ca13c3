/*
 * Shows the shared reward dialog for one or more rewards. RewardInfo carries what a single reward
 * box shows, with the amount as display text. RewardHelper loads the dialog prefab once, keeps it
 * in _dlg and reuses it on later calls, restarting its CommonPanelManager, then hands the list to
 * CommonReward. Exceptions while showing the dialog are logged rather than thrown.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ObdaVel.Public;
using Gaple;


//Presentation information
public class RewardInfo
{
    public Sprite spr;
    public CommonRewardType m_type;
    public string rewardNum;
    public string url;

    public bool isFinishSign = false;
    public RewardInfo(int propflag,int propNum,Sprite spr = null,string url = null)
    {
        m_type = (CommonRewardType)propflag;
        // Formatted once here, so rewardNum holds display text, not a plain number.
        rewardNum = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(propNum),true,2);
		this.spr = spr;
        this.url = url;
    }

    public RewardInfo() { }
}

//Receive reward management class
public class RewardHelper
{
    private GameObject _dlg;

    private static readonly RewardHelper _Instance = new RewardHelper();
    public static RewardHelper Instance
    {
        get
        {
            return _Instance;
        }
    }

    public RewardHelper()
    {
            
    }

    public void UseShowAnimation(RewardInfo rwdInfo)
    {
        // Expects rewardNum to be a plain unsigned integer string, which is replaced by its
        // formatted text before display.
        rwdInfo.rewardNum = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(rwdInfo.rewardNum),true,2);
        List<RewardInfo> list = new List<RewardInfo>();
        list.Add(rwdInfo);
        ShowRewardAnimation(list);
    }

    public void ShowRewardAnimation(List<RewardInfo> rewardInfoList)
    {
        if (null == rewardInfoList || rewardInfoList.Count <= 0)
            return;
        
		try
		{
			if (null == _dlg) {
                // Loaded only while _dlg is null; later calls reuse the same object.
                _dlg = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.CommonAwardDlg,PrefabName.Common, ResourceType.Dynamic,true,null,false);
			} else{
                CommonPanelManager cpm = _dlg.GetComponent<CommonPanelManager>();
                if (null != cpm)
                {
                    cpm.Start();
                }
            }
                
			_dlg.SetActive (true);
            // Moved to last sibling so it draws above the other children of its parent.
            _dlg.transform.SetAsLastSibling();
            CommonReward commonRwd = _dlg.GetComponent<CommonReward>();
            commonRwd.CreatRewardBox(rewardInfoList);
		}
		catch (Exception e)
		{
			TFDebugLog.Exception (e);
		}
    }
}
