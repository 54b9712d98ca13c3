/*
 * Mediates the diamond-winner icon view. When the table diamond number needs refreshing, it sets
 * the view's count from the model for the room level that matches the table's blind, and does this
 * only in the table scene. When diamonds are added, it plays the view's "+N" animation outside the
 * lobby. When the view asks, it loads the icon from the model's URL. Listeners are added on
 * register and removed on remove.
 */
using Gaple.Table;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Public;

namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnerIconMediator : EventMediator
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }
        [Inject]
        public DiamondWinnnerIconView m_view { get; set; }
        [Inject]
        public IDiamondWinnerMainModel m_diamondModel { get; set; }
        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }
        #region UNITY_YUNGA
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
        #endregion

        void updateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_REFRESH_TABLE_DIAMOND_NUM, _updateDiamondNum);
            dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_ADD_TABLE_DIAMOND_NUM, _updateTableAddDiamondNumCallBack);
            m_view.dispatcher.UpdateListener(toAdd, DiamondWinnnerIconView.REFRESH_DIAMOND_ICON, _updateIcon);
        }

        void _updateDiamondNum()
        {
            if (m_sceneStatus.CurrentScene != SceneType.SCENE_TABLE)
            {
                return;
            }

            // The blind comes from a newly built RoomInfo and is looked up in the room
            // configuration to find its level.
            ulong sb = Convert.ToUInt64(new RoomInfo().Blind);
            ObdaVel.GameCfg.RoomCfgData roomData = ObdaVel.GameCfg.GameCfgMgr.GetInstance().GetRoomCfgByBlind(sb);
            // Room levels count from 1 and item types from 0, so level 2 maps to item type 1.
            int index = (int)roomData.Level - 1;
            DiamondMainItemType type = (DiamondMainItemType)index;

            string num = m_diamondModel.GetDiamondNumByItemType(type).ToString();
            m_view.UpdateDiamondNum(num);
        }

        void _updateTableAddDiamondNumCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            //pre determine
            if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
            {
                // Added diamonds are not animated in the lobby.
                return;
            }
            // The event data must be an object array holding the added count as an int at index 0
            // and a bool at index 1; only a positive count is shown.
            object[] addDiamondNumInfo = evt.data as object[];
            int addNum = (int)addDiamondNumInfo[0];
            bool isDiamondWinnerOpend = (bool)addDiamondNumInfo[1];
            if (addNum > 0)
            {
                m_view.ShowAddNumAni(addNum);
            }
        }

        void _updateIcon()
        {
            string url = m_diamondModel.GetDiamondIConUrl();
            // An empty URL leaves the icon hidden, as the view's Start left it.
            if (!string.IsNullOrEmpty(url))
            {
                m_view.UpdateDiamondWinnerIcon(url);
            }
        }
    }
}
