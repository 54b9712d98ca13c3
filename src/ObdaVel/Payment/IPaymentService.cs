using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.api;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace ObdaVel.Payment
{
    /// <summary>
    /// Results arrive through dispatcher events, not return values, so listen for
    /// PaymentServiceEvent before calling.
    /// </summary>
    public interface IPaymentService : ObdaVel.Public.IHttpService {
        /// <summary>
        /// 从服务器请求充值渠道列表信息
        /// <param name="bRefresh">是否为刷新，刷新代表不需要转菊花</param>
        /// </summary>
        void RequestChannelList(bool bRefresh = true);

        /// <summary>
        /// 从服务器请求筹码和商品列表信息
        /// <param name="bRefresh">是否为刷新，刷新代表不需要转菊花</param>
        /// </summary>
        void RequestGoodsList(bool bRefresh = true);

        /// <summary>
        /// 从服务器请求交易历史列表信息
        /// </summary>
        void RequestHistoryList();

        /// <summary>
        /// 请求预下单相关信息
        /// <param name="orderInfo">订单信息</param>
        /// <param name="callback">请求回调</param>
        /// </summary>
        void RequestPreOrderInfo(Dictionary<string, string> orderInfo, Http.HttpResponseCallback callback);
    }
}
