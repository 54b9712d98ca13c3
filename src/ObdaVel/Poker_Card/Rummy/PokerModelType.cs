/*
 * Classifies a rummy card group with explicit codes 0 to 7, where 0 marks an invalid group.
 */
namespace ObdaVel.Poker_Card.Rummy
{
    public enum PokerModelType
    {
        Invalid = 0,
        FirstLife = 1,
        SecondLife = 2,
        InvalidStraight = 3,
        NormalStraight = 4,
        NormalThree = 5,
        InvalideThree = 6,
        UserGroup = 7,
    }
}
