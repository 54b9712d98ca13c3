/*
 * Holds the client-side card state of a rummy hand: the wildcard, the player's hand grouped into
 * scored combinations, the discard pool, a card count per position, and a separate list of hand
 * cards kept for trustee play. The discard pool is a stack whose top is the card pushed last. The
 * wildcard drives the rest: reads of hand and pool cards re-mark IsWildcardPoker by comparing
 * points with it, and SetHandcardPokers passes it to the grouping routine. For that reason
 * SetWildcardPoker should be called before hand cards are set. ClearTableCardModel resets all of
 * this between hands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gaple.Table;
using GG_GameMsg;

namespace ObdaVel.Table.Rummy
{
    public class TableCardModel : ITableCardModel
    {
        /// <summary>
        /// Null or invalid until it is set, and while it is, wildcard marking leaves the cards'
        /// flags unchanged.
        /// </summary>
        private Poker_Card.Rummy.Poker          m_wildcardPoker;
        /// <summary>
        /// A single instance kept for the model's lifetime. SetHandcardComb copies groups into it,
        /// so references from GetHandcardComb stay current.
        /// </summary>
        private Poker_Card.Rummy.PokerModelCombination  m_handcardComb = new Poker_Card.Rummy.PokerModelCombination();
        private Stack<Poker_Card.Rummy.Poker>    m_discardPoolPokers = new Stack<Poker_Card.Rummy.Poker>();
        /// <summary>
        /// Remaining card count per local position id.
        /// </summary>
        private Dictionary<int, int>            m_arrPlayerPokerNums = new Dictionary<int, int>();
        /// <summary>
        /// Scratch list reused by SetHandcardPokers to compare incoming cards with the current
        /// hand.
        /// </summary>
        private List<Poker_Card.Rummy.Poker>    m_curPokers = new List<Poker_Card.Rummy.Poker>();
        private InvalidCardSortType             _invalidHandcardsSortType;
        private int                             _deckCardsNum;
        private long                            m_currentChipPool;
        private long                            m_curdropNum;
        private List<Poker_Card.Rummy.Poker>    m_pokersTrusteePostPoker = new List<Poker_Card.Rummy.Poker>();

        public TableCardModel()                 {}

        public int         DeckCardsNum         { get { return _deckCardsNum; } set { _deckCardsNum = value; } }
        public long        CurrentChipPool      { get { return m_currentChipPool; } set { m_currentChipPool = value; } }
        public InvalidCardSortType InvalidHandcardsSortType {
            get { return InvalidCardSortType.SortByColor; }
        }
        public long        CurDropNum          { get { return m_curdropNum; } set { m_curdropNum = value; } }
        
        /// <summary>
        /// Clears collections in place and sets the wildcard to null, so wildcard marking is off
        /// until SetWildcardPoker is called again.
        /// </summary>
        public void ClearTableCardModel()
        {
            m_wildcardPoker             = null;
            if (m_handcardComb != null) {
                m_handcardComb.Score    = 0;
                if (m_handcardComb.ModelGroups != null) {
                    m_handcardComb.ModelGroups.Clear();
                }
            }
            if (m_discardPoolPokers != null) {
                m_discardPoolPokers.Clear();
            }
            if (m_arrPlayerPokerNums != null) {
                m_arrPlayerPokerNums.Clear();
            }
            if (m_pokersTrusteePostPoker != null) {
                m_pokersTrusteePostPoker.Clear();
            }
            DeckCardsNum                = 0;
            CurrentChipPool             = 0;
            m_curdropNum                = 0;
            m_curPokers.Clear();
            _invalidHandcardsSortType   = InvalidCardSortType.SortByPoint;
        }

        /// <summary>
        /// Builds a new flat list from the combination's groups and marks wildcards on it. If there
        /// is no combination, the result is an empty list.
        /// </summary>
        public List<Poker_Card.Rummy.Poker> GetHandcards()
        {
            List<Poker_Card.Rummy.Poker> pokers = new List<Poker_Card.Rummy.Poker>();
            if (m_handcardComb == null) {
                return pokers;
            }
            m_handcardComb.GetPokers(pokers);
            MarkWildcardFlag(pokers);

            return pokers;
        }
        /// <summary>
        /// Re-marks wildcard flags on every group before returning, so a wildcard set after the
        /// hand was grouped is still reflected.
        /// </summary>
        public Poker_Card.Rummy.PokerModelCombination GetHandcardComb()
        {
            if (m_handcardComb != null && m_handcardComb.ModelGroups != null) {
                for (int i = 0; i < m_handcardComb.ModelGroups.Count; ++ i) {
                    MarkWildcardFlag(m_handcardComb.ModelGroups[i].Cards);
                }
            }
            return m_handcardComb;
        }
        /// <summary>
        /// Regroups the hand only when the incoming cards differ from the current ones according to
        /// PokerCalculate.isPokerListEqual. Otherwise the existing grouping and score are kept. New
        /// cards are grouped by GenBestModelGroup with the current wildcard and stored through
        /// SetHandcardComb.
        /// </summary>
        public void SetHandcardPokers(List<Poker_Card.Rummy.Poker> handcards)
        {
            if (handcards == null || m_handcardComb == null) {
                return ;
            }
            if (m_curPokers != null) {
                m_curPokers.Clear();
                m_handcardComb.GetRefOfPokers(m_curPokers);
                bool bIsEqual = PokerCalculate.isPokerListEqual(handcards, m_curPokers);
                if (bIsEqual) {
                    return; // pokers is equal.
                }
            }
            
            Poker_Card.Rummy.PokerModelCombination cardComb = PokerCalculate.GenBestModelGroup(handcards, m_wildcardPoker);
            SetHandcardComb(cardComb);
        }
        /// <summary>
        /// Copies groups, score and invalid-card count into the existing combination instead of
        /// adopting cardComb, then marks wildcards. A null combination or null group list on either
        /// side leaves the hand unchanged.
        /// </summary>
        public void SetHandcardComb(Poker_Card.Rummy.PokerModelCombination cardComb)
        {
            if (m_handcardComb == null || m_handcardComb.ModelGroups == null ||
                cardComb == null || cardComb.ModelGroups == null) {
                return;
            }
            m_handcardComb.ModelGroups.Clear();
            m_handcardComb.ModelGroups.AddRange(cardComb.ModelGroups);
            m_handcardComb.Score            = cardComb.Score;
            m_handcardComb.InvalidCardNum   = cardComb.InvalidCardNum;
            if (m_handcardComb != null && m_handcardComb.ModelGroups != null) {
                for (int i = 0; i < m_handcardComb.ModelGroups.Count; ++ i) {
                    MarkWildcardFlag(m_handcardComb.ModelGroups[i].Cards);
                }
            }
        }
        public void MarkWildcardFlag(Poker_Card.Rummy.Poker poker)
        {
            if (m_wildcardPoker == null || !m_wildcardPoker.isValid() || poker == null) {
                return;
            }
            // Assigns the flag rather than only setting it, so a card that no longer matches the
            // wildcard's point is cleared. Only the point is compared.
            poker.IsWildcardPoker = poker.m_point == m_wildcardPoker.m_point;
        }
        public void MarkWildcardFlag(List<Poker_Card.Rummy.Poker> pokers)
        {
            if (m_wildcardPoker == null || !m_wildcardPoker.isValid() || pokers == null) {
                return;
            }
            for (int i = 0; i < pokers.Count; ++ i) {
                if (pokers[i] != null) {
                    pokers[i].IsWildcardPoker = pokers[i].m_point == m_wildcardPoker.m_point;
                }
            }
        }
        public Stack<Poker_Card.Rummy.Poker> GetPoolPokers()
        {
            return m_discardPoolPokers;
        }
        public int GetPoolPokerNum()
        {
            return m_discardPoolPokers != null ? m_discardPoolPokers.Count : 0;
        }
        /// <summary>
        /// Adopts the caller's stack as it is, without marking wildcards. With a null stack, the
        /// count reads 0 and pushes and pops do nothing.
        /// </summary>
        public void SetPoolPokers(Stack<Poker_Card.Rummy.Poker> pokers)
        {
            m_discardPoolPokers = pokers;
        }
        /// <summary>
        /// Clears the pool, then pushes in list order, so the last element becomes the top. For [A,
        /// B, C], PeekPoolPoker returns C and GetPoolSecondPoker returns B.
        /// </summary>
        public void SetPoolPokers(List<Poker_Card.Rummy.Poker> pokers)
        {
            if (m_discardPoolPokers == null || pokers == null) {
                return;
            }
            m_discardPoolPokers.Clear();
            for (int i = 0; i < pokers.Count; ++ i)
            {
                MarkWildcardFlag(pokers[i]);
                m_discardPoolPokers.Push(pokers[i]);
            }
        }
        /// <summary>
        /// Uses the same ordering as the list overload, wrapping each message card in a new Poker
        /// before marking and pushing it.
        /// </summary>
        public void SetPoolPokers(List<GG_PokerCard> pokers)
        {
            if (m_discardPoolPokers == null || pokers == null) {
                return;
            }
            m_discardPoolPokers.Clear();
            for (int i = 0; i < pokers.Count; ++ i)
            {
                Poker_Card.Rummy.Poker poker    = new Poker_Card.Rummy.Poker(pokers[i]);
                MarkWildcardFlag(poker);
                m_discardPoolPokers.Push(poker);
            }
        }
        public Dictionary<int, int> GetAllPlayerPokerNum()
        {
            return m_arrPlayerPokerNums;
        }
        /// <summary>
        /// Adds the position if it is missing, unlike the increment and decrement methods.
        /// </summary>
        public void SetPlayerPokerNum(int posId, int pokerNum)
        {
            if (m_arrPlayerPokerNums != null) {
                m_arrPlayerPokerNums[posId] = pokerNum;
            }
        }
        /// <summary>
        /// Returns 0 for positions that were never set.
        /// </summary>
        public int GetPlayerPokerNum(int posId)
        {
            int pokerNum = 0;
            if (m_arrPlayerPokerNums != null) {
                m_arrPlayerPokerNums.TryGetValue(posId, out pokerNum);
            }
            return pokerNum;
        }
        /// <summary>
        /// Only changes positions already present and never goes below 0, so a count of 0 stays 0.
        /// </summary>
        public void PlayerPokerNumDecrement(int posId)
        {
            int pokerNum = 0;
            if (m_arrPlayerPokerNums != null) {
                bool val = m_arrPlayerPokerNums.TryGetValue(posId, out pokerNum);
                if (val) {
                    m_arrPlayerPokerNums[posId] = Math.Max(pokerNum - 1, 0);
                }
            }
        }
        /// <summary>
        /// Only changes positions already present; unknown positions are not added.
        /// </summary>
        public void PlayerPokerNumIncrement(int posId)
        {
            int pokerNum = 0;
            if (m_arrPlayerPokerNums != null) {
                bool val = m_arrPlayerPokerNums.TryGetValue(posId, out pokerNum);
                if (val) {
                    m_arrPlayerPokerNums[posId] = Math.Max(pokerNum + 1, 0);
                }
            }
        }
        
        public Poker_Card.Rummy.Poker GetWildcardPoker()
        {
            return m_wildcardPoker;
        }
        public void SetWildcardPoker(Poker_Card.Rummy.Poker p)
        {
            m_wildcardPoker     = p;
        }
        /// <summary>
        /// Null cards are ignored. The card is pushed without wildcard marking; marking happens
        /// when it is read back.
        /// </summary>
        public void PushPoolPoker(Poker_Card.Rummy.Poker p)
        {
            if (p == null || m_discardPoolPokers == null) {
                return;            
            }
            m_discardPoolPokers.Push(p);
        }
        /// <summary>
        /// Returns null when the pool is empty.
        /// </summary>
        public Poker_Card.Rummy.Poker PopPoolPoker()
        {
            Poker_Card.Rummy.Poker  p = null;
            if (m_discardPoolPokers != null && m_discardPoolPokers.Count > 0) {
                p = m_discardPoolPokers.Pop();
                MarkWildcardFlag(p);
            }
            return p;
        }
        /// <summary>
        /// Keeps only the top targetNum cards, in their original order, and drops the rest. With A
        /// to E from bottom to top and targetNum 2, E and D go to the temporary stack, the pool is
        /// cleared, and D then E are pushed back, leaving D under E. Nothing happens unless the
        /// pool holds more than targetNum cards.
        /// </summary>
        public void PopPoolPoker(int targetNum)
        {
            if (m_discardPoolPokers != null && m_discardPoolPokers.Count > targetNum) {
                Stack<Poker_Card.Rummy.Poker> tampStack = new Stack<Poker_Card.Rummy.Poker>();
                for (int i = 0; i < targetNum; ++ i) {
                    Poker_Card.Rummy.Poker p = PopPoolPoker();
                    tampStack.Push(p);
                }
                m_discardPoolPokers.Clear();
                for (int i = 0; i < targetNum; ++ i) {
                    Poker_Card.Rummy.Poker p = tampStack.Pop();
                    PushPoolPoker(p);
                }
            }
        }

        public Poker_Card.Rummy.Poker PeekPoolPoker()
        {
            Poker_Card.Rummy.Poker p = null;
            if (m_discardPoolPokers != null && m_discardPoolPokers.Count > 0) {
                p = m_discardPoolPokers.Peek();
                MarkWildcardFlag(p);
            }
            return p;
        }
        /// <summary>
        /// Stack.ToArray lists items from top to bottom, so index 1 is the card just under the top.
        /// Returns null when the pool has fewer than two cards.
        /// </summary>
        public Poker_Card.Rummy.Poker GetPoolSecondPoker()
        {
            Poker_Card.Rummy.Poker p = null;
            if (m_discardPoolPokers != null && m_discardPoolPokers.Count > 1) {
                Poker_Card.Rummy.Poker[] pokerArr   = m_discardPoolPokers.ToArray();
                p                                   = pokerArr[1];
                MarkWildcardFlag(p);
            }
            return p;
        }

        /// <summary>
        /// Keeps a copy of the list for trustee play, separate from the grouped hand. Null input is
        /// ignored.
        /// </summary>
        public void SetHandCardPokersTrusteePostPoker(List<Poker_Card.Rummy.Poker> handcards)
        {
            if (handcards == null || m_pokersTrusteePostPoker == null) {
                return ;
            }
            m_pokersTrusteePostPoker.Clear();
            m_pokersTrusteePostPoker.AddRange(handcards);
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by callers affect the model.
        /// </summary>
        public List<Poker_Card.Rummy.Poker> GetHandCardPokersTrusteePostPoker()
        {
            if (m_pokersTrusteePostPoker == null) {
                return null;
            }
            return m_pokersTrusteePostPoker;
        }
        /// <summary>
        /// Recreates the list if it is null, so that the setter, which ignores a null list, works
        /// again.
        /// </summary>
        public void ClearHandCardPokersTrusteePostPoker()
        {
            if (m_pokersTrusteePostPoker == null) {
                m_pokersTrusteePostPoker = new List<Poker_Card.Rummy.Poker>();
                return;
            }
            m_pokersTrusteePostPoker.Clear();
        }
    }
}
