/*
 * Handles a click on an exchangeable reward by opening a confirm popup. The popup text is built
 * from the item's description, its cost, the token name from the main model, and a plural suffix.
 * The item is kept in a field because the popup buttons call back later, after Execute has
 * returned. Confirm sends the exchange request using the model's current item type and then closes
 * the popup the same way Cancel does.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.DiamondWinner;
using UnityEngine;

public class Click_Reward_Item_Command : EventCommand
{
    public Click_Reward_Item_Command()
    {
    }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context
    {
        get;
        set;
    }

    [Inject]
    public IDiamondWinnerMainModel m_model
    {
        get;
        set;
    }

    private ExchangeData m_itemData;

    public override void Execute()
    {
        // Any payload that is not an ExchangeData becomes null and ends the command without
        // showing a popup.
        ExchangeData itemData = evt.data as ExchangeData;

        if (null == itemData)
        {
            return;
        }

        // The button delegates below run after Execute, so they read the item from this field.
        m_itemData = itemData;

        // 弹二次确认框
        ObdaVel.UI.CommonPopUp.PopParam popParam = new ObdaVel.UI.CommonPopUp.PopParam();
        popParam.title = "tips";

        string str = Language.Instance.getStringWithKey("CommonPopView.ExchangeConfirmDescribe");
        // The suffix "s" is added only when the cost is above one. For example, m_need 1 gives an
        // empty suffix and m_need 5 gives "s".
        popParam.content = string.Format(str,
                                            itemData.m_desc,
                                            itemData.m_need,
                                            m_model.GetMainDatas().m_tokenName,
                                            (itemData.m_need > 1) ? "s" : string.Empty);

        popParam.leftBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToCancle");
        popParam.rightBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");

        popParam.leftDelegate = ClickLeftBtn;
        popParam.RightDelegate = ClickRightBtn;
        ObdaVel.UI.CommonPopUp.CommonPopHelper.Instance.ShowCommonPopUp(popParam);
    }

    private void ClickRightBtn(GameObject go)
    {
        // m_model.m_itemType is whatever SetDiamondWinnerItemTypeCommand stored last. The response
        // comes back through DiamondWinnerNetMsgProxy.
        ObdaVel.Pattern.Singleton<DiamondWinnerHttpService>.Instance.RequestExchangeReward(m_itemData, m_model.m_itemType);

        ClickLeftBtn(go);
    }

    private void ClickLeftBtn(GameObject go)
    {
        // This walks two levels up from the clicked button to reach the popup root, then unloads
        // that root. It relies on the popup prefab's layout.
        Transform trfParent = go.transform.parent.parent.transform;
        LoadResourcePrefabHelper.Instance().UnLoadPrfab(trfParent.gameObject);
    }
}
