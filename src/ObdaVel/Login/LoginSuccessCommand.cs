/*
 * Runs on EVENT_LOGIN_SUCCESS and prepares the systems a logged-in user needs. It saves the user
 * data, initialises the store, gift store, bag, activity, bankrupt-discount, first-pay and
 * pay-gift components, and sends the first requests for gift lists, bag items, payment channels,
 * goods, discount data and first-pay data. It then registers the device for cloud messaging and
 * initialises billing. None of these calls waits for a reply before the next one is made.
 */
using System;
using UnityEngine;
using strange.extensions.command.impl;
using ObdaVel.HttpService;
using ObdaVel.Public;
using ObdaVel.Payment;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.UI;
using ObdaVel.Pattern;

namespace ObdaVel.Login
{
    public class LoginSuccessCommand : EventCommand
    {
        [Inject]
        public IStoreNetMsgProxy m_storeProxy { get; set; }

        [Inject]
        public IGiftStoreNetMsgProxy m_giftStoreProxy { get; set; }
        [Inject]
        public IBagSystemNetMsgProxy m_bagSystemNetMsgProxy { get; set; }
        [Inject]
        public IActivityNetMsgProxy m_activityProxy { get; set; }
        [Inject]
        public IPaymentService m_payService { get; set; }
        [Inject]
        public IFristPayProxy m_firstPayProxy { get; set; } 
        //破产折扣
        [Inject]
        public IBankruptDiscountProxy m_bankruptProxy { get; set; }
        [Inject]
        public IBankrupDiscountModel m_bankruptModel { get; set; }

        [Inject]
        public IPayGiftActivityController m_payGiftActivityController { get; set; }

        public override void Execute()
        {
            AutoLoginCommit.GetInstance().SaveUserData();
            m_storeProxy.Init();
            m_giftStoreProxy.Init();
            m_bagSystemNetMsgProxy.Init();

            Singleton<GiftStoreHttpService>.Instance.RequestGiftStoreList();
            // The bag request needs the numeric user ID from the global user info, so that info
            // must already describe the logged-in user when this command runs.
            UInt32 userID = GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            Singleton<BagSystemHttpService>.Instance.RequestGiftsDatas(userID);

            m_payService.RequestChannelList(false);
            m_payService.RequestGoodsList(false);
            m_activityProxy.Init();
            m_bankruptProxy.Init();
            // The discount model is cleared before the new discount request is sent, so data from
            // an earlier session is gone before fresh data arrives.
            m_bankruptModel.Clear();
            Singleton<BankruptDiscountHttpService>.Instance.RequestBankruptDiscountData(false);
            m_firstPayProxy.Init();
            Singleton<FirstPayService>.Instance.RequestFirstPayAwardData();

            GoogleCloudMessageService.RegisterDevice();

            GooglePayService.GetInstance().Init();
            m_payGiftActivityController.Init();
        }
    }
}
