/*
 * Card state for one rummy table: the wildcard, the discard pool as a stack, the player's hand and
 * its grouping, per-seat card counts, and deck, chip pool and drop counters. The pool can be set
 * from a list, a stack or protobuf cards.
 */
using System.Collections.Generic;
using GG_GameMsg;
using ObdaVel.Poker_Card.Rummy;

namespace ObdaVel.Table.Rummy
{
    public interface ITableCardModel
    {
        void ClearTableCardModel();

        /// <summary>
        /// Counts are keyed by seat position id, the same posId the per-player count methods take.
        /// </summary>
        Dictionary<int, int> GetAllPlayerPokerNum();

        void SetWildcardPoker(Poker p);

        Poker GetWildcardPoker();

        /// <summary>
        /// The pool is typed as a Stack, so its top is the last card pushed.
        /// </summary>
        Stack<Poker> GetPoolPokers();

        int GetPoolPokerNum();

        Poker PopPoolPoker();

        /// <summary>
        /// The overload with a target count returns nothing, unlike the parameterless Pop that
        /// returns a card.
        /// </summary>
        void PopPoolPoker(int targetNum);

        void PushPoolPoker(Poker p);

        Poker PeekPoolPoker();

        void SetPoolPokers(List<Poker> pokers);

        void SetPoolPokers(Stack<Poker> pokers);

        void SetPoolPokers(List<GG_PokerCard> pokers);

        List<Poker> GetHandcards();

        PokerModelCombination GetHandcardComb();

        void SetHandcardPokers(List<Poker> pokers);

        void SetHandcardComb(PokerModelCombination cardComb);

        void MarkWildcardFlag(Poker poker);

        void MarkWildcardFlag(List<Poker> pokers);

        void SetPlayerPokerNum(int posId, int pokerNum);

        int GetPlayerPokerNum(int posId);

        void PlayerPokerNumDecrement(int posId);

        void PlayerPokerNumIncrement(int posId);

        int DeckCardsNum { get; set; }

        long CurrentChipPool { get; set; }

        /// <summary>
        /// Get-only: callers can read the sort type but cannot set it through this interface.
        /// </summary>
        InvalidCardSortType InvalidHandcardsSortType { get; }

        void SetHandCardPokersTrusteePostPoker(List<Poker> handcards);

        List<Poker> GetHandCardPokersTrusteePostPoker();

        void ClearHandCardPokersTrusteePostPoker();

        Poker GetPoolSecondPoker();

        long CurDropNum { get; set; }
    }
}
