/*
 * When executed, the command builds a DOTween sequence and picks the outcome only inside its
 * delayed callback. The choice compares the global bankrupt data's m_bankruptTimes with
 * m_awardTimes, then checks bLessMinChip, and finally falls back to the cached discount countdown
 * combined with the previous scene. Discount requests go to BankruptDiscountHttpService, whose
 * replies BankruptDiscountProxy handles and which may open the popup. Icon changes are sent on
 * this command's own dispatcher with a { bShow, countDown } payload.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using System;
using strange.extensions.mediation.api;
using strange.framework.api;
using ObdaVel.Public;
using ObdaVel.Pattern;
using DG.Tweening;
using ObdaVel.UI.CommonPopUp;
using UnityEngine;
using ObdaVel.Table.Rummy;
using ObdaVel.Lobby;

namespace ObdaVel.Main
{
    /// <summary>
    /// Shows the right bankruptcy outcome after a 1 second delay: a relief popup, a discount
    /// request, a less-than-minimum popup, or the discount icon state.
    /// </summary>
    public class BankruptPopUpCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }
        [Inject]
        public IBankrupDiscountModel m_bankruptModel { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }

        GameObject obj;

        /// <summary>
        /// Execute returns at once. The outcome is decided later in the callback, after the command
        /// has finished.
        /// </summary>
        public override void Execute()
        {
            // The sequence waits the 1 second interval before it calls _appearBankruptPop.
            Sequence bankurptTipSeque = DOTween.Sequence();
            bankurptTipSeque.
                AppendInterval(1f).
                AppendCallback(_appearBankruptPop);
        }
        private void _appearBankruptPop()
        {
            // The data is read when the callback runs, not when Execute ran, so changes made
            // during the delay are seen.
            BankruptData m_bankruptData = GlobalUserBaseInfo.GetInstance().GetBankruptData();
            // Bankruptcies up to m_awardTimes still earn relief chips. Beyond that the discount
            // offer is requested for the last table blind.
            if (m_bankruptData.m_bankruptTimes > 0 && m_bankruptData.m_bankruptTimes <= m_bankruptData.m_awardTimes)
            {
                PopParam popParam = new PopParam();
                // The relief chip count goes through FormatUtility and fills the localized
                // template's placeholder.
                popParam.content = string.Format(Language.Instance.getStringWithKey("CommonPopView.BankruptEnableAwardDescribe"), FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(m_bankruptData.m_reliefChips.ToString()), true, 2));
                popParam.MiddleBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");
                CommonPopHelper.Instance.ShowCommonPopUp(popParam);
            }
            else if (m_bankruptData.m_bankruptTimes > m_bankruptData.m_awardTimes)
            {
                // The show flag is true, so the proxy also opens the discount popup when the reply
                // comes back in the lobby.
                Singleton<BankruptDiscountHttpService>.Instance.RequestBankruptDiscountData(true, m_bankruptData.m_bankruptBlind);
            }
            else if (m_bankruptData.m_bankruptTimes == 0 && m_bankruptData.bLessMinChip)
            {
                PopParam popParam = new PopParam();
                popParam.content = string.Format(Language.Instance.getStringWithKey("CommonPopView.BankruptLessMinCarryDescribe"), FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(m_bankruptData.m_reliefChips.ToString()), true, 2));
                popParam.MiddleBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");
                CommonPopHelper.Instance.ShowCommonPopUp(popParam);
            }
            else
            {
                // A countdown of -1 means not loaded and 0 means expired. Only after login is a -1
                // fetched from the server, with the popup shown. Coming from lobby or table, the
                // cached value is used and refreshed silently.
                int countDown = m_bankruptModel.bankruptDiscountCountDown;
                // When the previous scene is neither login, table nor lobby, this branch changes
                // no UI.
                if (m_sceneStatus.LastScene == SceneType.SCENE_LOGIN)
                {
                    if (countDown == -1)
                    {
                        // An unloaded offer is fetched with blind 0, and the popup is shown if
                        // time remains.
                        Singleton<BankruptDiscountHttpService>.Instance.RequestBankruptDiscountData(true, 0);
                    }
                    else if(countDown == 0)
                    {
                        // An expired offer only hides the icon, with no request.
                        _showBankruptDiscountIcon(false);
                    }
                    else
                    {
                        _showBankruptDiscountIcon(true, countDown);
                    }
                }
                else if (m_sceneStatus.LastScene == SceneType.SCENE_TABLE || m_sceneStatus.LastScene == SceneType.SCENE_LOBBY)
                {
                    if((countDown == -1) ||(countDown == 0))
                    {
                        _showBankruptDiscountIcon(false);
                    }
                    else
                    {
                        _showBankruptDiscountIcon(true, countDown);
                        // The cached countdown is shown at once, then refreshed without the popup
                        // because the flag is false.
                        Singleton<BankruptDiscountHttpService>.Instance.RequestBankruptDiscountData(false, 0);
                    }
                }
            }
            // Bankrupt data is reset after every pass so the same event is not handled twice.
            GlobalUserBaseInfo.GetInstance().SetBankruptData(new BankruptData());
        }
        /// <summary>
        /// countDown defaults to 0, which goes with hiding. This uses the command's dispatcher, not
        /// the cross-context one the proxy uses, and other scenes get nothing.
        /// </summary>
        private void _showBankruptDiscountIcon(bool bShow, int countDown = 0)
        {
            if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
            {
                dispatcher.Dispatch(LobbyEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, new object[] { bShow, countDown });
            }
            else if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
            {
                dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, new object[] { bShow, countDown });
            }
        }
    }
}
