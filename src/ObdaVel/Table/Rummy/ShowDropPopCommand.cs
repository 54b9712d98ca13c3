/*
 * Shows a confirm/cancel popup that states the current drop amount. Confirm sends the drop request
 * and closes the popup; cancel only closes it.
 */
using System;

using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel.Public;
using ObdaVel.Pattern;
using ObdaVel.UI.CommonPopUp;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    public class ShowDropPopCommand : EventCommand
    {
        [Inject]
        public ITableCardModel m_tabelCardModel { get; set; }

        public override void Execute()
        {
            PopParam kParam = new PopParam();
            // The drop count goes through Convert.ToUInt64, which throws on a negative value,
            // before it is formatted into the localized text.
            kParam.content = kParam.content = string.Format(Language.Instance.getStringWithKey("CommonPopView.ClickDropBtnDescribe"), FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(m_tabelCardModel.CurDropNum), true, 2));
            kParam.leftBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");      //确定按钮
            kParam.rightBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToCancle");   //取消
            kParam.leftDelegate = _clickDropPopleftBtn;
            kParam.RightDelegate = _clickDropPopRightBtn;

            CommonPopHelper.Instance.ShowCommonPopUp(kParam);
        }

        private void _clickDropPopleftBtn(GameObject go)
        {
            dispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DROP);
            // Reuses the cancel handler, so confirm also closes the popup after dispatching the
            // request.
            _clickDropPopRightBtn(go);
        }

        private void _clickDropPopRightBtn(GameObject go)
        {
            // The popup root is taken as the button's grandparent, so the button must sit two
            // levels under the panel that UnLoadPrfab removes.
            GameObject panel = go.transform.parent.parent.gameObject;

            if (null == panel)
            {
                return;
            }

            LoadResourcePrefabHelper.Instance().UnLoadPrfab(panel);
        }
    }
}
