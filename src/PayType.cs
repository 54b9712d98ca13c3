/// <summary>
/// A pay channel's type, as the channel list's "pay_type" gives it; the values match
/// ObdaVel.Payment.StorePayType where both name one.
/// </summary>
public enum PayType
{
    UnKnown = -1,
    PayGoogle = 0,
    PaySms = 1,
    PayCard = 2,
    PayBank = 3,
    PayWallet = 4,
    PayApple = 5,
}
