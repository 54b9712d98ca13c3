/*
 * Numbers transmit message kinds 1 to 4; none is 0, so an unset value names no kind.
 */
namespace Gaple.Table
{
    public enum TransmitMsgType
    {
        TransmitMsgType_Advanced_Emotion = 1,
        TransmitMsgType_Add_Friends = 2,
        TransmitMsgType_Present_Photo = 3,
        TransmitMsgType_My_Gift_Change = 4,
    }
}
