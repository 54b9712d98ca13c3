namespace ObdaVel.DCenter
{
    /// <summary>
    /// Builds the hall requests for the current user.
    /// </summary>
    public interface IDCenterRequestWrapper
    {
        uint ApplySendUserTokenLoginDcenter();
        void ApplyAutoMatchRoom();
        void ApplyBlindMatchRoom(long blind);
        void ApplyRoomList();
        void ApplyChangeRoom(long blind, int roomId);
        void ApplySearchRoom(int roomId);
    }
}
