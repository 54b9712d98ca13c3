/*
 * Tracks table panels keyed by pool view type. Init comes first, then AddPanel and RemovePanel
 * take the sending GameObject, GetView fetches a panel's view, and OnDestroy handles teardown.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using ObdaVel.Lobby;
using ObdaVel.Public;
using strange.extensions.injector.api;



namespace ObdaVel.Table
{
    public interface ITablePanelManager
    {
        void Init();

        void SetFinalReportState(bool isFinal);
        
        void AddPanel(PoolViewType poolType, GameObject sender);

        void RemovePanel(PoolViewType poolType, GameObject sender);

        void OnDestroy();

        TablePanelView GetView(PoolViewType poolType);
    }
}
