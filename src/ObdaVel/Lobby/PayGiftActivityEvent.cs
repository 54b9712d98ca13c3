namespace ObdaVel.Lobby
{
    /// <summary>
    /// Events of the pay-gift activity and its view.
    /// </summary>
    public enum PayGiftActivityEvent
    {
        OPEN_VIEW,
        Event_PayGift_View,
        Event_Hide_Loading,
        ONCLISCK_VIEW_TYPE_EVENT,
        ONCLICK_PAY_TYPE_EVENT,
        Event_Remind_Event,
        Event_PayGift_Pop_Imbalan_Event,
    }
}
