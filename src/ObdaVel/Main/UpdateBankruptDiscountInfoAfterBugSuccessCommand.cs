/*
 * Handles the event sent after a discount purchase. The event data is an object array whose items
 * are read as text. The first item is a finished flag: when it is set, the model is cleared and
 * the discount button is hidden in the lobby or at the table. Otherwise the model gets the new
 * time, and the offer is shown for the merchant type in the third item.
 */
using strange.extensions.command.impl;
using ObdaVel.Payment;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using UnityEngine;

namespace ObdaVel.Main
{
    public class UpdateBankruptDiscountInfoAfterBugSuccessCommand : EventCommand
    {
        [Inject]
        public IBankrupDiscountModel m_bankruptModel { get; set; }
        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }
        public override void Execute()
        {
            object[] objs = evt.data as object[];

            bool bFinished = false;
            int bFinishedInt = 0;
            // Item 0 is parsed as an integer and any nonzero value counts as finished; text that
            // does not parse counts as not finished.
            int.TryParse(objs[0].ToString(), out bFinishedInt);
            bFinished = System.Convert.ToBoolean(bFinishedInt);
            if (bFinished)
            {
                m_bankruptModel.Clear();
                if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
                {
                    // The payload { false, 0 } asks the lobby button to hide, with a zero time.
                    dispatcher.Dispatch(LobbyEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, new object[] { false, 0 });
                }
                else if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
                {
                    dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, new object[] { false, 0 });
                }
                // The finish event is dispatched whatever the current scene is.
                dispatcher.Dispatch(BankruptDiscountEvent.EVENT_FINISH_BANKRUPT_DISCOUNT);
            }
            else
            {
                int curOutTime = 0;
                // Item 1 is the new remaining time; it is read only when the discount is not
                // finished.
                int.TryParse(objs[1].ToString(), out curOutTime);
                m_bankruptModel.UpdateInfoAfterBuySuccess(curOutTime);
                int merchantTypeInt = 0;
                int.TryParse(objs[2].ToString(), out merchantTypeInt);
                StoreMerchantType merchantType = (StoreMerchantType)merchantTypeInt;
                dispatcher.Dispatch(BankruptDiscountEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_INFO, merchantType);

            }
        }
    }
}
