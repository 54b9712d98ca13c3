/*
 * Loads the wizard prefab from PrefabName's path and name, instantiates it, and adds the copy to
 * the scene as a dynamic resource. It then calls OnEnter on the copy's NewbieGuideView if one is
 * present. A missing asset or a failed instantiate is logged and ends the command. Any exception
 * is caught and logged, so Execute does not throw.
 */
using System;
using UnityEngine;
using strange.extensions.command.impl;
using Gaple;

using ObdaVel.Main;

public class OpenWizardCommand : EventCommand
{
    public override void Execute()
    {
        try
        {
            string uiPanelPath = PrefabName.WizardPath + PrefabName.WizardName;
            GameObject goPanelPath = AssetsLodHelper.Instance().LoadAsset<GameObject>(uiPanelPath);
            if (null == goPanelPath)
            {
                TFDebugLog.Error("OpenWizardCommand::Execute is error, obj is null");
                return;
            }
            GameObject go = GameObject.Instantiate(goPanelPath);
            if (null == go)
            {
                TFDebugLog.Error("OpenWizardCommand::Execute is error, go is null");
                return;
            }
            LoadResourcePrefabHelper.Instance().AddPrefabToScene(go, ResourceType.Dynamic, true, null, false);

            // The view is looked up on the instantiated copy, not on the loaded asset.
            NewbieGuideView newbieGuideView = go.GetComponent<NewbieGuideView>();
            if (null != newbieGuideView)
            {
                newbieGuideView.OnEnter();
            }

        }
        catch (System.Exception e)
        {
            TFDebugLog.Exception(e);
        }
    }
}
