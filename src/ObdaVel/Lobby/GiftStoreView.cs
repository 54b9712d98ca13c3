/*
 * Builds the gift store screen, with a left column of category tabs and a right list of gifts for
 * the selected tab. OnEnter requests the store list over HTTP when the model is empty, and
 * otherwise dispatches the refresh event, which the mediator turns into RefreshGiftView. The left
 * side reuses pooled tab objects under m_typeR, names each tab after its category and hands the
 * tabs to a BaseTabControl that is added when first needed. Tab changes and
 * TryRefreshGiftViewRight look the category up by tab name and pass the model's gifts to the list
 * controller. A placeholder replaces the content whenever there are no tabs or no gifts.
 */
namespace ObdaVel.Lobby
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Gaple;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using ObdaVel;
    using ObdaVel.BagSystem;
    using ObdaVel.Main;
    using ObdaVel.Pattern;
    using ObdaVel.Public;
    using ObdaVel.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class GiftStoreView : EventView
    {
        public GameObject m_noGift;
        public GameObject m_typeR;
        public GameObject m_content;
        public Scrollbar rightScrollBar;
        public GiftStoreListController gsListCtl;
        private BaseTabControl m_tab;
        public Sprite m_new;
        public Sprite m_hot;
        /// <summary>
        /// Tabs in display order. Its index matches the tab control's item index, because this same
        /// list is passed to SetItems.
        /// </summary>
        private List<GameObject> m_arrGiftTypeTab = new List<GameObject>();
        /// <summary>
        /// Maps each category name to its tab object, and is used to skip repeated names while
        /// building.
        /// </summary>
        private Dictionary<string, GameObject> m_dicGiftTypeTabs = new Dictionary<string, GameObject>();
        private List<GameObject> m_arrTypeItemPool = new List<GameObject>();
        private List<GameObject> m_arrGiftItemPool = new List<GameObject>();
        private List<GameObject> arrGiftItem = new List<GameObject>();

        /// <summary>
        /// Moves every child of parent into the pool and deactivates it, so that _createItem can
        /// hand the objects out again.
        /// </summary>
        private void _clearItemPoolStatu(Transform parent, List<GameObject> arrPool)
        {
            if (parent != null)
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    arrPool.Add(parent.GetChild(i).gameObject);
                    parent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the first inactive pooled object after reactivating it. Otherwise it loads the
        /// named prefab from the gift store path under transform and adds it to the pool.
        /// </summary>
        private GameObject _createItem(List<GameObject> arrPool, string name, Transform transform)
        {
            if (arrPool == null)
            {
                TFDebugLog.Error(new object[] { "GiftStoreView|_createItem|arrPool is null" });
                return null;
            }
            GameObject item = null;
            for (int i = 0; i < arrPool.Count; i++)
            {
                GameObject obj3 = arrPool[i];
                if (!obj3.activeSelf)
                {
                    obj3.SetActive(true);
                    item = obj3;
                    break;
                }
            }
            if (item == null)
            {
                item = LoadResourcePrefabHelper.Instance().LoadPrefab(name, PrefabName.Gift_Store_Path, ResourceType.NotSure, false, transform, false);
                arrPool.Add(item);
            }
            return item;
        }

        private GameObject _fillLeftTabElement(string giftType)
        {
            GameObject obj2 = this._createItem(this.m_arrTypeItemPool, PrefabName.Gift_Type_Name, this.m_typeR.transform);
            if (obj2 == null)
            {
                TFDebugLog.Error(new object[] { "GiftStoreView::RefreshTypeView is error, please check ", PrefabName.Gift_Type_Name });
                return obj2;
            }
            // The object name carries the category, which _onTabChanged and
            // TryRefreshGiftViewRight read back to query the model.
            obj2.name = giftType;
            return obj2;
        }

        private void _hilightTab(GameObject go, bool value)
        {
            // Highlight requests are ignored until the tab control exists and has items.
            if (((null == go) || (null == this.m_tab)) || (this.m_tab._Items == null))
            {
                return;
            }
            this._setSelectedTab(go, value);
        }

        private void _onTabChanged(int nIndex)
        {
            // An index outside the tab control's items is ignored.
            if (((this.m_tab != null) && (this.m_tab._Items != null)) && ((nIndex >= 0) && (nIndex < this.m_tab._Items.Count)))
            {
                string name = this.m_arrGiftTypeTab[nIndex].name;
                if (!string.IsNullOrEmpty(name))
                {
                    this.RefreshGiftViewRight(this.m_giftStoreModel.GetGiftStoreDatasByType(name));
                }
                if (this.rightScrollBar != null)
                {
                    // Each valid tab change sets the right list's scrollbar to 1, the top of its 0
                    // to 1 range.
                    this.rightScrollBar.value = 1f;
                }
            }
        }

        private void _pressedTab(GameObject go, bool value)
        {
            if (go != null)
            {
                this._setSelectedTab(go, value);
            }
        }

        private void _setGiftStoreLeftTabs(List<GameObject> arrayTab)
        {
            if (this.m_tab == null)
            {
                // The tab control is added once and reused, and its handlers and items are
                // replaced on every left refresh.
                this.m_tab = base.gameObject.AddComponent<BaseTabControl>();
            }
            this.m_tab.PressedItemHandler = new HighlightHandler(this._pressedTab);
            this.m_tab.HighlightItemHandler = new HighlightHandler(this._hilightTab);
            this.m_tab.ItemSelectedCallback = new TabCallback(this._onTabChanged);
            this.m_tab.SetItems(arrayTab);
            // Selection goes back to index 0 on every rebuild.
            this.m_tab.SetSelectedTab(0, true);
        }

        private void _setSelectedTab(GameObject go, bool bIsSelected)
        {
            if (go != null)
            {
                // Each tab prefab needs two children: child 0 is shown when unselected, and child
                // 1 when selected.
                Transform transform = go.transform.GetChild(0);
                if (transform != null)
                {
                    transform.gameObject.SetActive(!bIsSelected);
                }
                Transform child = go.transform.GetChild(1);
                if (child != null)
                {
                    child.gameObject.SetActive(bIsSelected);
                }
            }
        }

        private void _showNoGiftView(bool bShow)
        {
            if (this.m_noGift != null)
            {
                this.m_noGift.SetActive(bShow);
            }
            if (this.m_content != null)
            {
                this.m_content.SetActive(!bShow);
            }
        }

        private void _SpriteCallback(Image img, bool ret)
        {
            if (ret && (img != null))
            {
                img.SetNativeSize();
            }
        }

        private void OnClickTabButton(GameObject go)
        {
            if ((go != null) && (this.m_arrGiftTypeTab != null))
            {
                for (int i = 0; i < this.m_arrGiftTypeTab.Count; i++)
                {
                    this.m_arrGiftTypeTab[i].SetActive(this.m_arrGiftTypeTab[i].Equals(go));
                }
            }
        }

        public void OnEnter()
        {
            if (this.m_giftStoreModel.GetGiftStoreListDatas().Count <= 0)
            {
                // With an empty model, the list is requested over HTTP instead of being drawn now.
                Singleton<GiftStoreHttpService>.Instance.RequestGiftStoreList();
            }
            else
            {
                // With data already loaded, this dispatches the refresh event that
                // GiftStoreMediator handles with RefreshGiftView.
                this.m_globalDispatcher.Dispatch(GiftStoreEvent.Event_Refresh_Gift_Store_View);
            }
        }

        public void RefreshGiftView()
        {
            this.RefreshGiftViewLeft();
            this.TryRefreshGiftViewRight();
        }

        public void RefreshGiftViewLeft()
        {
            List<string> listGiftTabNames = this.m_giftStoreModel.GetListGiftTabNames();
            if ((listGiftTabNames == null) || (listGiftTabNames.Count <= 0))
            {
                this._showNoGiftView(true);
            }
            else
            {
                this._showNoGiftView(false);
                // Deactivates all existing tabs before the lists are cleared. Tabs that are no
                // longer needed stay hidden, and reused ones are reactivated by _createItem.
                this._clearItemPoolStatu(this.m_typeR.transform, this.m_arrTypeItemPool);
                this.m_arrGiftTypeTab.Clear();
                this.m_dicGiftTypeTabs.Clear();
                for (int i = 0; i < listGiftTabNames.Count; i++)
                {
                    string key = listGiftTabNames[i];
                    GameObject item = null;
                    // A repeated name is skipped, so each category gets one tab, in the order
                    // names are first seen. Example: the names A, B, A give two tabs.
                    if (this.m_dicGiftTypeTabs.TryGetValue(key, out item))
                    {
                        continue;
                    }
                    item = this._fillLeftTabElement(key);
                    this.m_arrGiftTypeTab.Add(item);
                    this.m_dicGiftTypeTabs.Add(key, item);
                }
                if ((this.m_dicGiftTypeTabs != null) && (this.m_dicGiftTypeTabs.Count > 0))
                {
                    foreach (KeyValuePair<string, GameObject> pair in this.m_dicGiftTypeTabs)
                    {
                        string key = pair.Key;
                        GameObject obj4 = pair.Value;
                        GiftStoreLeftTabItem component = obj4.GetComponent<GiftStoreLeftTabItem>();
                        if (component != null)
                        {
                            // Each tab stores its category's gift list, which can be read back
                            // later through GetListGiftInfo.
                            List<GiftBaseInfo> listGiftInfo = this.m_giftStoreModel.GetGiftStoreDatasByType(key);
                            component.RefreshView(listGiftInfo, key);
                        }
                    }
                    if ((this.m_arrGiftTypeTab != null) && (this.m_arrGiftTypeTab.Count > 0))
                    {
                        this._setGiftStoreLeftTabs(this.m_arrGiftTypeTab);
                    }
                }
            }
        }

        public bool RefreshGiftViewRight(List<GiftBaseInfo> infos)
        {
            // A non-empty list hides the placeholder, is passed to the controller and returns
            // true. A null or empty list shows the placeholder and returns false.
            if ((infos != null) && (infos.Count > 0))
            {
                this._showNoGiftView(false);
                if (this.gsListCtl != null)
                {
                    this.gsListCtl.RefreshGiftStoreDatas(infos);
                }
                else
                {
                    TFDebugLog.Error(new object[] { "GiftStoreView|RefreshGiftViewRight()|gsListCtl is null" });
                }
                return true;
            }
            this._showNoGiftView(true);
            return false;
        }

        public void TryRefreshGiftViewRight()
        {
            // Does nothing before the first left refresh has created the tab control.
            if (this.m_tab == null)
            {
                return;
            }
            // Queries the model again for the last selected tab, so the right list picks up
            // changed data without changing the selection.
            int lastSelectedIndex = this.m_tab.GetLastSelectedIndex();
            GameObject obj2 = this.m_arrGiftTypeTab[lastSelectedIndex];
            if (obj2 != null)
            {
                string name = this.m_arrGiftTypeTab[lastSelectedIndex].name;
                if (!string.IsNullOrEmpty(name))
                {
                    this.RefreshGiftViewRight(this.m_giftStoreModel.GetGiftStoreDatasByType(name));
                }
            }
        }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public IGiftStoreModel m_giftStoreModel { get; set; }

        [Inject]
        public IUserGiftsModel m_userGiftModel { get; set; }
    }
}
