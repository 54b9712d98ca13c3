/*
 * Shares one EventDispatcher through the Singleton base for pay-gift activity events.
 */
using ObdaVel.Pattern;

using strange.extensions.dispatcher.eventdispatcher.impl;

/**
 * @Description:支付赠送礼物的一些事件的HandleEvent之类
 */
public class PayGiftActivityControllerService:Singleton < PayGiftActivityControllerService >
{
    public EventDispatcher dispatcher = new EventDispatcher();

}
