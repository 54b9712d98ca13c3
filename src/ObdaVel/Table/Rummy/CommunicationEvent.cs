/*
 * Chat and emotion ids for the table: codes 0 and 1 are events, and codes 2 to 6 are commands.
 */
namespace ObdaVel.Table.Rummy
{
    public enum CommunicationEvent
    {
        Event_Player_Chat = 0,
        Event_Player_Emotion = 1,
        CMD_Chat_Btn_Callback = 2,
        CMD_Refresh_History = 3,
        CMD_Emotion_Btn_Callback = 4,
        CMD_Chat = 5,
        CMD_Emotion = 6,
    }
}
