/*
 * Handles an activity "go to" event by mapping its integer button code to a lobby action. Most
 * codes dispatch an event on the context dispatcher, a few call the fans-page or store helpers,
 * and code 16 opens a URL carried in the event. Events whose data is not a stActivityGotoData are
 * ignored.
 */
namespace ObdaVel.Lobby
{
    using Gaple;
    using Gaple.Table;
    using strange.extensions.command.impl;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using ObdaVel;
    using ObdaVel.Main;
    using ObdaVel.Payment;
    using ObdaVel.Public;

    public class ActivityGotoCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_Dispatcher { get; set; }

        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }

        public override void Execute()
        {
            // The pattern match both checks the type and binds data, and a null payload also fails
            // it and returns early.
            if (!(this.evt.data is stActivityGotoData data))
            {
                return;
            }
            switch (data.btnCode)
            {
                case 2:
                    g_Dispatcher.Dispatch(GameCMD.CMD_APPLY_PLAY_NOW);
                    return;

                case 3:
                    g_Dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
                    return;

                // Codes 4 and 5, like any code not listed, exit without doing anything.
                case 4:
                case 5:
                    return;

                case 9:
                    g_Dispatcher.Dispatch(LobbyEvent.CMD_CLICK_LOBBBY__BTN);
                    return;

                case 11:
                    g_Dispatcher.Dispatch(MessageCenterEvent.Event_Open_View);
                    return;

                case 12:
                    ActivityHelper.ShowFansPage();
                    return;

                case 13:
                    g_Dispatcher.Dispatch(LobbyEvent.CMD_CLICK_FEEDBACK_BTN);
                    return;

                case 14:
                    GooglePlayHelper.GoToAppStoreMainPage();
                    return;

                case 15:
                    g_Dispatcher.Dispatch(LobbyEvent.CMD_CLICK_FRIEND_BTN);
                    return;

                // 0x10 is 16, and the payload's data must be a non-empty string, otherwise nothing
                // opens.
                case 0x10:
                    {
                        string str = data.data as string;
                        if (!string.IsNullOrEmpty(str))
                        {
                            UnityEngine.Application.OpenURL(str);
                        }
                        return;
                    }
            }
        }

        public class stActivityGotoData
        {
            public int btnCode;
            public object data;
        }
    }
}
