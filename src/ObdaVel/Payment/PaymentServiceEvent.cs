using UnityEngine;
using strange.extensions.mediation.api;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace ObdaVel.Payment
{
    /// <summary>
    /// Raised on the payment service dispatcher once each reply has been parsed.
    /// </summary>
    public enum PaymentServiceEvent
    {
        /// <summary>
        /// 渠道列表解析完成
        /// </summary>
        EVENT_CHANNEL_LIST_RESPONSE,
        /// <summary>
        /// 商品列表解析完成
        /// </summary>
        EVENT_GOODS_LIST_RESPONSE,
        /// <summary>
        /// 交易记录解析完成
        /// </summary>
        EVENT_HISTORY_LIST_RESPONSE,
        /// <summary>
        /// 预下单信息返回
        /// </summary>
        EVENT_PREORDER_INFO_RESPONSE,
    }
}
