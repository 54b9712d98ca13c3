/// <summary>
/// Lobby and login commands dispatched on the context dispatcher.
/// </summary>
public enum GameCMD
{
    CMD_USER_LOGIN,
    CMD_CANCEL_UPDATE_NEW_VERSION,
    CMD_APPLY_PLAY_NOW,
    CMD_APPLY_ROOMLIST,
    CMD_APPLY_BLIND_MATCH_ROOM,
}
