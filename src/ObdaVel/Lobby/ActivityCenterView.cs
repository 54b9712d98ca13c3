/*
 * Runs the activity center panel. Once the enter animation has finished, RefreshView takes the
 * activity list and either shows an empty state or builds one left tab per activity from pooled
 * child objects, then hands the tabs to a BaseTabControl. Selecting a tab shows one right-hand
 * panel, picked from the activity type, and dispatches a hide-new request with the activity id. By
 * default the first activity with a task in award state 3 is scrolled to and selected, and
 * otherwise tab 0. Closing resets the scrollbar, requests a red point check and returns the view
 * to the dialog pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.UI;
using LitJson;
using Gaple;
using ObdaVel.Public;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;

namespace ObdaVel.Lobby
{
	public class ActivityCenterView : ObdavelEventView
	{
        public Scrollbar        m_leftScrollBar;
        public BaseTabControl   m_tab;
        public GameObject       m_ActivityView;
		public GameObject		m_NoActivity;
        public GameObject       m_LeftContentView;
		public GameObject		m_RightShowView;
        public GameObject       List_Type_Describe;
        public GameObject       List_Type_Stage;
		public GameObject       List_Type_Summary;
        public GameObject       Left_Type_Tab_Item;
        public Animation        m_enterAnim;

        /// <summary>
        /// Tabs in data order, so index a here matches m_datas[a] and the TabIndex given to that
        /// tab. _OnTabChanged relies on this to map a tab index to its activity.
        /// </summary>
        public List<GameObject> m_arrAllTabs            = new List<GameObject>();
        /// <summary>
        /// Holds every child of the left content. Inactive entries can be reused, and the pool is
        /// rebuilt on each RefreshLeftView.
        /// </summary>
        private List<GameObject>m_arrTypeItemPool   = new List<GameObject>();
        private List<ActivityCenterData> m_datas     = new List<ActivityCenterData>();
        /// <summary>
        /// Event name dispatched on this view's dispatcher when the enter animation ends.
        /// </summary>
        public string EnterAnimFinishEvent              = "EnterAnimFinishEvent";

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }

        [Inject]
        public IActivityCenterModel m_model { get; set; }

		protected override void Start ()
		{
			base.Start ();
            OnEnter();
		}

        public override void OnEnter()
        {
			base.OnEnter();
			dispatcher.Dispatch(ActivityCenterEvent.CMD_Opened_View);
        }

        public void RefreshView(List<ActivityCenterData> datas)
        {
            // Calls made before the enter animation has finished, or with null, are ignored and
            // leave m_datas unchanged.
            if (null == datas || !m_bIsEnterAnimFinished) {
				return;
			}
            m_datas = datas;

            // An empty list shows only the no-activity view and builds no tabs.
            bool bIsShow = datas.Count <= 0 ? true : false;
            ShowNoActivityView(bIsShow);

            if (datas.Count <= 0) {
                return;
            }

            RefreshLeftView();
        }

        public void RefreshLeftView()
        {
            // Every existing child is first hidden and pooled, and then one is reactivated or
            // created per activity. Leftover children from a longer earlier list therefore stay
            // hidden.
            m_arrAllTabs.Clear();
            _clearItemPoolStatu(m_LeftContentView.transform, m_arrTypeItemPool);

            for (int a=0; a<m_datas.Count; a++) {
                // One tab is added per activity, so m_arrAllTabs ends up the same length as
                // m_datas.
                GameObject tabObj = _createLeftTabItem(m_arrTypeItemPool, PrefabName.Activity_Center_Left_Tab_Item_Name, m_LeftContentView.transform);
                m_arrAllTabs.Add(tabObj);

                ActivityCenterData data = m_datas[a];
                ActivityLeftTabItem tabItem = tabObj.GetComponent<ActivityLeftTabItem>();
                if (null != tabItem) {
                    tabItem.RefreshView(data, a);
                }
            }

            _InitTab();
        }

        /// <summary>
        /// Hides all three panels, maps act_type to a show type and then shows only that panel. For
        /// example, act_type 5 gives Summary, 1, 4 and 10 give Stage, and 2 or any unlisted type
        /// gives Describe.
        /// </summary>
        public void RefreshRightView(ActivityCenterData acData)
        {
            if (null == acData) {
                Gaple.TFDebugLog.Error("RefreshRightView | acData is null");
                return;
            }

            if (null != List_Type_Describe) {
                List_Type_Describe.SetActive(false);
            }

            if (null != List_Type_Stage) {
                List_Type_Stage.SetActive(false);
            }

			if (null != List_Type_Summary) {
				List_Type_Summary.SetActive(false);
			}

			ActShowType showType = ActShowType.Describe;
			switch (acData.act_type) {
				// 询问之后为1也是stage
				case 1:
					{
						showType = ActShowType.Stage;
						break;
					}
				case 2:
					{
						showType = ActShowType.Describe;
						break;
					}
				case 4:
					{
						showType = ActShowType.Stage;
						break;
					}
				case 5:
					{
						showType = ActShowType.Summary;
						break;
					}
                case 10:
                    {
                        showType = ActShowType.Stage;
                        break;
                    }
				default:
					break;
			}

			switch (showType) {
				case ActShowType.Describe:
					{
						if (null != List_Type_Describe) {
                            List_Type_Describe.SetActive(true);
                            ActivityDescribeView describeView = List_Type_Describe.GetComponent<ActivityDescribeView>();
							if (describeView != null) {
								describeView.Refresh(acData);
							}
						}
						break;
					}
				case ActShowType.Stage:
					{
						if (null != List_Type_Stage) {
                            List_Type_Stage.SetActive(true);
                            ActivityStageListView stageView = List_Type_Stage.GetComponent<ActivityStageListView>();
							if (stageView != null) {
								stageView.Refresh(acData);
							}
						}
						break;
					}
				case ActShowType.Summary:
					{
						if (null != List_Type_Summary) {
							List_Type_Summary.SetActive(true);
							ActivitySummaryView summaryView = List_Type_Summary.GetComponent<ActivitySummaryView>();
							if (summaryView != null) {
								summaryView.Refresh(acData);
							}
						}
						break;
					}
				case ActShowType.Rank:
					{
						break;
					}
				case ActShowType.Advertise:
					{
						break;
					}
				default:
					break;
			}
        }

        /// <summary>
        /// Reads the current activity from the model by id and redraws both its right panel and its
        /// left tab. A null result logs an error in RefreshRightView, and the tab's RefreshView
        /// then keeps its old title and badges.
        /// </summary>
        public void UpdateTaskItem(int nActId, ActivityTaskData data)
        {
            ActivityCenterData acData = m_model.GetActivityDataById(nActId);
            RefreshRightView(acData);
            RefreshLeftTabItem(nActId, acData);
        }

        /// <summary>
        /// The empty-state root and the activity root are always set to opposite states.
        /// </summary>
        public void ShowNoActivityView(bool bShow)
        {
            m_NoActivity.SetActive(bShow);
            m_ActivityView.SetActive(!bShow);
        }

        /// <summary>
        /// Adds a BaseTabControl when none is assigned and wires its press, highlight and selection
        /// callbacks. It then passes in the tabs and makes the default selection.
        /// </summary>
        private void _InitTab()
        {
            // With no tabs, nothing is wired and no tab is selected.
            if (m_arrAllTabs.Count <= 0) {
                
                return;
            }

            if (null == m_tab) {
                m_tab = gameObject.AddComponent<BaseTabControl>();
            }

            m_tab.PressedItemHandler = new HighlightHandler(_OnPressedTab);
            m_tab.HighlightItemHandler = new HighlightHandler(_hilightTab);
            m_tab.ItemSelectedCallback = new TabCallback(_OnTabChanged);

            m_tab.SetItems(m_arrAllTabs);
            showDefaultTab();
        }

        void _OnPressedTab(GameObject obj, bool value)
        {
            if (null == obj) {
                return;
            }
        }

        /// <summary>
        /// The highlight callback from the tab control is passed on to the tab's own SetSelect.
        /// </summary>
        void _hilightTab(GameObject go, bool value)
        {
            if (null == go || null == m_tab || null == m_tab._Items) {
                return;
            }

            _setSelectedTab(go, value);
        }

        /// <summary>
        /// The index is checked against m_arrAllTabs and then used on m_datas, which
        /// RefreshLeftView keeps the same length. It shows the activity's panel and asks for its
        /// new mark to be hidden.
        /// </summary>
        public void _OnTabChanged(int nIndex)
        {
            if (nIndex < 0 || nIndex >= m_arrAllTabs.Count || null == m_tab) {
                return;
            }
            ActivityCenterData acData = m_datas[nIndex];
            RefreshRightView(acData);

            dispatcher.Dispatch(ActivityCenterEvent.CMD_Request_Hide_New, acData.act_id);
        }

        void _setSelectedTab(GameObject go, bool bIsSelected)
        {
            if (null == go) {
                return;
            }

            ActivityLeftTabItem tabItem = go.GetComponent<ActivityLeftTabItem>();
            if (null != tabItem) {
                tabItem.SetSelect(bIsSelected);
            }
        }


        /// <summary>
        /// Scans activities in order and selects, through SetSelectTab, the first one with any task
        /// whose isaward is 3. Activities with a null task list are skipped. If none match, tab 0
        /// is selected without moving the scrollbar.
        /// </summary>
        private void showDefaultTab()
        {
            for (int a=0; a<m_datas.Count; a++) {
                ActivityCenterData acData = m_datas[a];
                List<ActivityTaskData> taskList = acData.act_taskDatas;
                if (null == taskList) {
                    continue;
                }

                for (int b = 0; b < taskList.Count; b++) {
                    int nAward = taskList[b].isaward;
                    if (nAward == 3) {
                        SetSelectTab(acData.act_id);
                        return;
                    }
                }
            }

            m_tab.SetSelectedTab(0, true);
        }

        /// <summary>
        /// Selecting goes through SetLeftScrollBarValue, which scrolls to the tab and selects it.
        /// </summary>
        public void SetSelectTab(int actId)
        {
            // Each tab whose ActId matches is scrolled to and selected, in list order.
            for (int a=0; a<m_arrAllTabs.Count; a++) {
                GameObject tabObj = m_arrAllTabs[a];
                ActivityLeftTabItem tabItem = tabObj.GetComponent<ActivityLeftTabItem>();
                if (null == tabItem) {
                    Gaple.TFDebugLog.Error("Please Check ActivityLeftTabItem");
                    continue;
                }

                if (tabItem.ActId != actId) {
                    continue;
                }

                SetLeftScrollBarValue(tabItem.TabIndex);
            }
        }

        /// <summary>
        /// Redraws every tab showing this activity and keeps each one's current TabIndex.
        /// </summary>
        public void RefreshLeftTabItem(int actId, ActivityCenterData acData)
        {
            for (int a=0; a<m_arrAllTabs.Count; a++) {
                GameObject tabObj = m_arrAllTabs[a];
                ActivityLeftTabItem tabItem = tabObj.GetComponent<ActivityLeftTabItem>();
                if (null == tabItem) {
                    Gaple.TFDebugLog.Error("Please Check ActivityLeftTabItem");
                    continue;
                }

                if (tabItem.ActId != actId) {
                    continue;
                }

                tabItem.RefreshView(acData, tabItem.TabIndex);
            }
        }

        /// <summary>
        /// Sets the scrollbar to 1 minus d, where d is the index divided by (count minus 2), capped
        /// at 1. With 6 activities the step is 1/4, so index 2 gives d 0.5 and value 0.5, and index
        /// 5 gives 1.25, capped to 1, so value 0. Index 0 takes d = 1 directly. With exactly 2
        /// activities the step is infinite, so any non-zero index is capped to 1.
        /// </summary>
        void SetLeftScrollBarValue(int nIndex)
        {
            if (nIndex >= 0 && nIndex < m_datas.Count) {
                if (m_leftScrollBar != null) {
                    int a = nIndex;
                    float b = 1f / (m_datas.Count - 2);
                    float d = 1f;

                    if (a == 0) {
                        d = 1f;
                    } else {
                        d = a * b;
                        d = d > 1 ? 1 : d;
                    }

                    float value = 1 - d;

                    m_leftScrollBar.value = value;
                    // The value is set now and checked again at the end of the frame.
                    StartCoroutine(checkLeftScrollBar(value));
                }

                // 设置文字和图片高亮显示，不然只有红色线高亮
                m_tab.SetSelectedTab(nIndex, true);
            }
        }
        /// <summary>
        /// Applies fValue again if the scrollbar value has moved away from it by the end of the
        /// frame.
        /// </summary>
        IEnumerator checkLeftScrollBar(float fValue)
        {
            yield return new WaitForEndOfFrame();
            if (m_leftScrollBar != null) {
                float fTemp = m_leftScrollBar.value;
                if (fTemp != fValue) {
                    m_leftScrollBar.value = fValue;
                }
            }
        }

        /// <summary>
        /// Resets the pool to all current children of parent, each one hidden. Hidden entries are
        /// what _createLeftTabItem reuses.
        /// </summary>
        void _clearItemPoolStatu(Transform parent, List<GameObject> arrPool)
        {
            arrPool.Clear();
            for (int i = 0; i < parent.childCount; i++) {
                GameObject go = parent.GetChild(i).gameObject;
                go.SetActive(false);
                arrPool.Add(go);
            }
        }

        /// <summary>
        /// Reuses the first inactive pooled object. Otherwise it clones Left_Type_Tab_Item under
        /// the parent with the template's x and y and z set to 0, or loads the named prefab when no
        /// template is set. The result is activated and appended to the pool, and because it is now
        /// active it isn't picked again before the next _clearItemPoolStatu.
        /// </summary>
        GameObject _createLeftTabItem(List<GameObject> arrPool, string name, Transform transform)
        {
            if (null == arrPool) {
                Gaple.TFDebugLog.Error("GiftStoreView|_createItem|arrPool is null");
				return null;
            }

            GameObject go = null;
            for (int i = 0; i < arrPool.Count; ++i) {
                GameObject nodeTemp = arrPool[i];
                if (!nodeTemp.activeSelf) {
                    go = nodeTemp;
                    break;
                }
            }

            if (null == go) {
                if(Left_Type_Tab_Item!=null)
                {
                    go = GameObject.Instantiate(Left_Type_Tab_Item) as GameObject;
                    go.transform.SetParent(transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(Left_Type_Tab_Item.transform.localPosition.x, Left_Type_Tab_Item.transform.localPosition.y, 0);
                }
                else
                {
                    go = LoadResourcePrefabHelper.Instance().LoadPrefab(name, PrefabName.Activity_Center_Path, ResourceType.NotSure, false, transform);
                }
            }
            if (null == go) {
				return null;
            }
			go.SetActive(true);
            arrPool.Add(go);
			return go;
        }

        public void OnCloseBtnCallback(GameObject go)
        {
            // 解决关闭面板时，如果左边滚动条不在最上边，再次打开时没有从上面开始的情况
			if (m_leftScrollBar != null) {
				m_leftScrollBar.value = 1;
			}
            // Closing goes through PlayCloseAnim, which also hides the content, requests a red
            // point check and returns the view to the pool.
            PlayCloseAnim();
        }

		protected override void EnterAnimFinished()
		{
			base.EnterAnimFinished();
			dispatcher.Dispatch(EnterAnimFinishEvent);
		}

		/// <summary>
		/// The base close animation is started first, and then the content is hidden before the red
		/// point check and the pool close are dispatched.
		/// </summary>
		public override void PlayCloseAnim()
		{
			base.PlayCloseAnim();
            m_ActivityView.SetActive(false);
            dispatcher.Dispatch(ActivityCenterEvent.CMD_Check_Red_Point);
            m_manager.CloseView(PoolViewType.Activity_View);
		}
	}
}
