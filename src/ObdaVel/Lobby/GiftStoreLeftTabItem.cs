/*
 * Holds the gift list behind one left-hand category tab of the gift store, and shows the tab's
 * name in both its normal and highlighted labels. GiftStoreView creates each tab and fills it
 * through RefreshView.
 */
namespace ObdaVel.Lobby
{
    using System.Collections.Generic;
    using Gaple;
    using strange.extensions.mediation.impl;
    using ObdaVel.BagSystem;
    using UnityEngine;
    using UnityEngine.UI;

    public class GiftStoreLeftTabItem : EventView
    {
        public Text m_TextNoamal;
        public Text m_TextHiglight;
        private List<GiftBaseInfo> m_listGiftInfo;

        /// <summary>
        /// Returns the list reference stored by RefreshView, or null if RefreshView has not been
        /// called yet.
        /// </summary>
        public List<GiftBaseInfo> GetListGiftInfo()
        {
            return this.m_listGiftInfo;
        }

        /// <summary>
        /// The gift list argument is stored. An empty name logs an error and leaves the labels
        /// unchanged.
        /// </summary>
        public void RefreshView(List<GiftBaseInfo> listGiftInfo, string tagName)
        {
            this.m_listGiftInfo = listGiftInfo;
            if (string.IsNullOrEmpty(tagName))
            {
                TFDebugLog.Error(new object[] { "GiftStoreLeftTabItem | RefreshView | tagName is nil or empty" });
            }
            else
            {
                // Both labels get the same text, so the name reads the same in either tab state.
                this.m_TextNoamal.text = tagName;
                this.m_TextHiglight.text = tagName;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
