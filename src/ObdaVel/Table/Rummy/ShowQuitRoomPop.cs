/*
 * Shows the return-to-lobby confirmation. Confirm sends the drop request, closes the popup, and
 * waits for CMD_QUIT_ROOM before asking to quit the room. Cancel only closes the popup.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel.Pattern;
using ObdaVel.UI.CommonPopUp;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    public class ShowQuitRoomPop : EventCommand
    {
        public override void Execute()
        {
            PopParam kParam = new PopParam();
            kParam.content = Language.Instance.getStringWithKey("CommonPopView.ReturnLobbyPopDescribe");   // 是否返回大厅
            kParam.leftBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");      //确定按钮
            kParam.rightBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToCancle");   //取消
            kParam.leftDelegate = _clickReturnLobbyPopleftBtn;
            kParam.RightDelegate = _clickReturnLobbyPopRightBtn;

            CommonPopHelper.Instance.ShowCommonPopUp(kParam);
        }

        private void _clickReturnLobbyPopleftBtn(GameObject go)
        {
            // The listener is added before the drop is dispatched, so a CMD_QUIT_ROOM raised
            // during that dispatch is still caught.
            dispatcher.AddListener(HandCardCtrlEvent.CMD_QUIT_ROOM, _quitRoomResp);
            dispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DROP);

            // The popup, the button's grandparent, is closed at once, without waiting for the quit
            // response.
            GameObject panel = go.transform.parent.parent.gameObject;

            if (null == panel)
            {
                return;
            }

            LoadResourcePrefabHelper.Instance().UnLoadPrfab(panel);
        }

        private void _quitRoomResp()
        {
            // Removes itself first, so the quit request is sent once per confirmation even if
            // CMD_QUIT_ROOM is raised again.
            dispatcher.RemoveListener(HandCardCtrlEvent.CMD_QUIT_ROOM, _quitRoomResp);
            dispatcher.Dispatch(ServiceEvent.Send_Apply_Quit_Room_Event);
        }

        private void _clickReturnLobbyPopRightBtn(GameObject go)
        {
            GameObject panel = go.transform.parent.parent.gameObject;

            if (null == panel)
            {
                return;
            }

            LoadResourcePrefabHelper.Instance().UnLoadPrfab(panel);
        }
    }
}
