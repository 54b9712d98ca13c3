/*
 * Tracks table panels opened from the dialog pool, so that showing the final report can hide or
 * cover them and closing it can bring them back. Panels are matched by GameObject name. The
 * final-report flag decides whether removing the report restores panels or returns to the lobby
 * while a store view is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaVel.Lobby;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;
using UnityEngine.UI;


namespace ObdaVel.Table
{
    public class TablePanelView
    {
        public PoolViewType poolViewType;
        public GameObject tablePanel;
        public bool isOpen;
    }

    public class TablePanelManager : ITablePanelManager
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher globalDispatcher { get; set; }


        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }

        private List<TablePanelView> m_panelList = new List<TablePanelView>();

        public void Init()
        {
            m_panelList.Clear();
        }

        private bool isFinalReport = false;
        public void SetFinalReportState(bool isFinal)
        {
            isFinalReport = isFinal;
        }
        public bool GetFinalReportState()
        {
            return isFinalReport;
        }
        /// <summary>
        /// Matches by name, not reference, so two objects with the same name count as one panel.
        /// </summary>
        private bool isExistPanel(GameObject target)
        {
            for (int i = 0; i < m_panelList.Count; i++)
            {
                TablePanelView data = m_panelList[i];
                if (data.tablePanel.name.Equals(target.name))
                {
                    return true;
                }
            }
            return false;
        }
        private bool removeTablePanel(GameObject target)
        {
            for (int i = 0; i < m_panelList.Count; i++)
            {
                TablePanelView data = m_panelList[i];
                if (data.tablePanel.name.Equals(target.name))
                {
                    m_panelList.Remove(data);
                    return true;
                }
            }
            return false;
        }
        public void AddPanel(PoolViewType poolViewType, GameObject sender)
        {
            if (sender == null)
                return;

			// Panels already tracked by name are not added again. FinalReportDetailInfo views are
			// never tracked.
			if (isExistPanel( sender))
				return;
            //FinalReportDetailInfo
            if (poolViewType == PoolViewType.FinalReportDetailInfo_View)
                return;

            TablePanelView tablePanelView = new TablePanelView();
            tablePanelView.tablePanel = sender;
            tablePanelView.isOpen = true;
            tablePanelView.poolViewType = poolViewType;

            //finalReport open
            if (poolViewType == PoolViewType.FinalReport_View)
            {
                // With a store open, a tip is shown and the report moves to sibling index 0, which
                // draws it behind its siblings. The tip shows once per tracked store view.
                bool isExStore = false;
                for (int i = 0; i < m_panelList.Count; i++)
                {
                    TablePanelView data = m_panelList[i];
                    if (data.poolViewType == PoolViewType.Store_View)
                    {
                        isExStore = true;
                        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.GameOver"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn,2);
                        tablePanelView.tablePanel.transform.SetSiblingIndex(0);
                    }
                }
                // With no store open, every tracked panel is hidden. The report itself is added
                // after this, so it stays visible.
                if (!isExStore)
                {
                    for (int i = 0; i < m_panelList.Count; i++)
                    {
                        TablePanelView data = m_panelList[i];
                        GameObject panle = data.tablePanel;
                        panle.SetActive(false);
                    }
                }

                Transform dynamicObj = LoadResourcePrefabHelper.Instance().GetCurScenceDynamicObj();
                if (dynamicObj != null)
                {
                    Image imgComp = dynamicObj.GetComponent<Image>();
                    // The scene's background image is turned off while the report shows.
                    if (imgComp != null && imgComp.enabled == true)
                    {
                        imgComp.enabled = false;
                    }
                }
            }
            m_panelList.Add(tablePanelView);
        }
        public void RemovePanel(PoolViewType poolViewType, GameObject sender)
        {
			if(m_panelList == null)
				return;
			if (m_panelList.Count <= 0)
				return;
			//FinalReportDetailInfo
			if (poolViewType == PoolViewType.FinalReportDetailInfo_View)
                return;
            // Removing an untracked sender, or a FinalReportDetailInfo view, changes nothing.
            bool isExits = removeTablePanel(sender);
            if(!isExits)
                return;

            // Without the flag set by the close event, removing the report leaves the other panels
            // hidden.
            if (!isFinalReport)
                return;
            //finalReport close back lobby UI
            if (poolViewType == PoolViewType.FinalReport_View)
            {
                // Clearing the flag means the restore runs once per report close.
                isFinalReport = false;
                bool isExStore = false;
                for (int i = 0; i < m_panelList.Count; i++)
                {
                    TablePanelView data = m_panelList[i];
                    if (data.poolViewType == PoolViewType.Store_View)
                    {
                        isExStore = true;
                    }
                }

                // While a store is still open, panels stay as they are; a tip is shown and the
                // return button event is sent instead.
                if (isExStore)
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.GameOverBackLobby"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn,2);
                    globalDispatcher.Dispatch(MenuEvent.Send_Click_Return_Btn_Event);
                }
                else
                {
                    for (int i = 0; i < m_panelList.Count; i++)
                    {
                        TablePanelView data = m_panelList[i];
                        GameObject panle = data.tablePanel;
                        panle.SetActive(true);
                    }

                    Transform dynamicObj = LoadResourcePrefabHelper.Instance().GetCurScenceDynamicObj();
                    if (dynamicObj != null)
                    {
                        Image imgComp = dynamicObj.GetComponent<Image>();
                        if (imgComp != null && imgComp.enabled == false)
                        {
                            imgComp.enabled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Closes views by pool type, so two tracked panels of one type lead to two CloseView calls
        /// for that type.
        /// </summary>
        public void OnDestroy()
        {
            if (m_panelList.Count <= 0)
                return;
            for (int i = 0; i < m_panelList.Count; i++)
            {
                TablePanelView data = m_panelList[i];
                PoolViewType poolViewType = data.poolViewType;
                dialogPoolManager.CloseView(poolViewType);
            }
            m_panelList.Clear();
        }
        /// <summary>
        /// Returns the first tracked panel of the type, or null if there is none.
        /// </summary>
        public TablePanelView GetView(PoolViewType poolType)
        {
            for (int i = 0; i < m_panelList.Count; i++)
            {
                if (m_panelList[i].poolViewType == poolType)
                {
                    return m_panelList[i];
                }
            }
            return null;
        }

      
    }
}
