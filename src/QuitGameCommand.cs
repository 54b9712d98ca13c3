/*
 * Shows a quit-confirmation popup unless a CommonPopView already exists under
 * Layer_Root/Layer_Dynamic of the stored context view, so repeated quit requests do not stack
 * popups. Confirm quits the application and cancel unloads the popup. Confirm and cancel text come
 * from the Language string table.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;

using ObdaVel.UI.CommonPopUp;

public class QuitGameCommand : EventCommand
{
    [Inject (ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView{get;set;}

    [Inject(ContextKeys.CONTEXT)]
    public strange.extensions.context.api.IContext m_context{ get; set; }

    public override void Execute ()
    {
        GameObject goScene = LoadResourcePrefabHelper.Instance().goContextView;
        GameObject goLayerDynamic = null;
        if (null != goScene)
        {
            goLayerDynamic = goScene.transform.Find("Layer_Root/Layer_Dynamic").gameObject;
        }
        if (null != goLayerDynamic)
        {
            CommonPopView popWindow = goLayerDynamic.GetComponentInChildren<CommonPopView>();
            if (null == popWindow)
            {
                PopParam param = new PopParam();
                param.content = Language.Instance.getStringWithKey("CommonPopView.QuitGameDescribe");
                param.leftBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");
                param.rightBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToCancle");
                param.leftDelegate = ClickLeftBtn;
                param.RightDelegate = ClickRightBtn;
                CommonPopHelper.Instance.ShowCommonPopUp(param);
            }
        }
    }
    
    private void ClickLeftBtn(GameObject go)
    {
        // In a standalone or device build this ends the app; Unity ignores it in the editor.
        Application.Quit();
    }

    private void ClickRightBtn(GameObject go)
    {
        // Climbs two parents from the object passed in to reach the popup root and unloads it;
        // this depends on the popup's hierarchy depth.
        GameObject goParent = go.transform.parent.parent.gameObject;

        LoadResourcePrefabHelper.Instance().UnLoadPrfab(goParent);
    }
}
