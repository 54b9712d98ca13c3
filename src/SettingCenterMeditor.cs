/*
 * Mediates the settings center. It checks the version when the view's version-button event fires,
 * and it shows or hides the feedback red dot in response to global events. With no update
 * available, the version check shows a tip. Otherwise it loads the version-update prefab, adds
 * that view to the context, and fills it with the update data.
 */
using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel;
using ObdaVel.DCenter;
using ObdaVel.Main;
using ObdaVel.Public;

public class SettingCenterMeditor : EventMediator
{
    [Inject]
    public SettingCenterView m_view { get; set; }

    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT)]
    public strange.extensions.context.api.IContext m_context { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListener(false);
    }

	/// <summary>
	/// The version-button listener sits on the view's own dispatcher, while the feedback listeners
	/// sit on the mediator's dispatcher. Adding and removing must use the same dispatcher for each
	/// listener.
	/// </summary>
	private void updateListener(bool toAdd)
	{
		m_view.dispatcher.UpdateListener(toAdd, m_view.Click_Version_Update_Btn, GetVersionInfoCallBack);
		dispatcher.UpdateListener(toAdd, UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, _EventFeedBackRedPoint);
		dispatcher.UpdateListener(toAdd, FeedbackEvent.CMD_CLICK_FEEDBACK_WINDOWN_BTN, _EventFeedBackRedPointHide);
	}

    private void GetVersionInfoCallBack()
    {
        UpdateVersionInfo data = GlobalUpdateInfo.Instance.GetUpdateUserInfo();
        // Null update info does nothing, so the button then gives no response.
        if (data != null)
        {
            if (data.updateType == UpdateType.None)
            {
                m_view.ShowTips();//提示您当前已是最新版本
            }
            else
            {
                GameObject goVersionUpdate = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Version_Update_Name, PrefabName.Setting_Center_Path, ResourceType.Dynamic);
                // The view is added to the context first, so it is mediated before ShowUpdateInfo
                // fills it.
                m_context.AddView(goVersionUpdate.GetComponent<VersionUpdateView>()/*强制指定mediator类型*/);
                goVersionUpdate.GetComponent<VersionUpdateView>().ShowUpdateInfo(data);
            }
        }
	}

    private void _EventFeedBackRedPoint(IEvent payload)
	{
	    // A handled-feedback notice turns the red dot on, and clicking the feedback window button
	    // turns it off.
	    m_view.UpdateRedPoint(UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, true);
	}

	private void _EventFeedBackRedPointHide(IEvent payload)
	{
	    m_view.UpdateRedPoint(UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, false);
	}
}
