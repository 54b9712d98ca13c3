/*
 * Analyses a rummy hand of Poker cards: it finds same-suit runs (pure, or completed with jokers)
 * and same-point sets, splits the hand into groups, scores the leftover cards and picks a discard
 * or a declaration. BestCardGroups is the main entry: with a pure run it goes through
 * search_all_group, by way of default_declare or post_best_card. _makeBestCardGroupsWithout1Life
 * and GenBestSequenceGroups are other ways to arrange a hand. Entry points fill the shared fields
 * m_joker_point, m_joker_cards and m_joker_combines before searching, because the search helpers
 * read those fields instead of taking parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaVel.Poker_Card.Rummy;

/// <summary>
/// Rummy hand analysis: finds sequences, sets and joker combinations, scores hands and picks discards.
/// </summary>
public class GG_Combination
{
    /// <summary>
    /// The round's joker point, used by helpers that take no joker parameter, such as
    /// search_straight_flush, search_three_of_kind, _findPureKindGroup and gen_valid_card_group.
    /// Every public entry that searches writes it first, so its value is whatever the last such
    /// call set.
    /// </summary>
    public int m_joker_point;
    /// <summary>
    /// Jokers available to the running search. to_straight_fill_joker_num uses its count as the
    /// joker budget, and search_straight_flush_i uses that count to bound combination sizes.
    /// search_all_group narrows the list after a second life has consumed some jokers.
    /// </summary>
    public List<Poker> m_joker_cards = new List<Poker>();
    /// <summary>
    /// Every non-empty subset of m_joker_cards, built by caculate_all_cards_combines from size 1 up
    /// to the joker count. With jokers J1 and J2 it holds {J1}, {J2} and {J1,J2}. Straight and set
    /// searches append these subsets to real cards to try joker-filled groups.
    /// </summary>
    public List<List<Poker>> m_joker_combines = new List<List<Poker>>();

    /// <summary>
    /// Returns the hand indexes of cards that can form a group together with the given top card.
    /// </summary>
    public List<int> search_all_can_make_group_pokers(PokerModelCombination comb, Poker topPoker, int jokerPoint)
    {
        // These flags note whether the arranged hand already holds a FirstLife or SecondLife
        // group. They decide which searches run on the loose cards below and whether jokers may be
        // offered.
        bool hasFirstLife = false;
        bool hasSecondLife = false;
        // Hand indexes are positions in the flattened hand, with all groups' cards laid end to end
        // in ModelGroups order. groupStartIndex maps each formed group to the index of its first
        // card, and looseCardIndex maps each card outside a formed group to its own index.
        // Example: a FirstLife of 3, a NormalStraight of 4, then a group of another type with 2
        // cards: the groups start at 0 and 3, and the two loose cards get 7 and 8.
        Dictionary<PokerModelGroup, int> groupStartIndex = new Dictionary<PokerModelGroup, int>();
        Dictionary<Poker, int> looseCardIndex = new Dictionary<Poker, int>();
        int cardIndex = 0;
        for (int groupIdx = 0; groupIdx < comb.ModelGroups.Count; groupIdx++)
        {
            PokerModelGroup group = comb.ModelGroups[groupIdx];
            // A null group is skipped before cardIndex advances, so it takes up no hand positions.
            if (group == null)
            {
                continue;
            }
            if (group.Type == PokerModelType.FirstLife)
            {
                hasFirstLife = true;
                groupStartIndex.Add(group, cardIndex);
            }
            else if (group.Type == PokerModelType.SecondLife)
            {
                hasSecondLife = true;
                groupStartIndex.Add(group, cardIndex);
            }
            else if (group.Type == PokerModelType.NormalStraight || group.Type == PokerModelType.NormalThree)
            {
                groupStartIndex.Add(group, cardIndex);
            }
            else
            {
                for (int i = 0; i < group.Cards.Count; i++)
                {
                    Poker card = group.Cards[i];
                    if (card == null)
                    {
                        continue;
                    }
                    // Dictionary.Add throws when an equal key is already present, with equality
                    // decided by whatever Equals and GetHashCode Poker defines.
                    looseCardIndex.Add(card, cardIndex + i);
                }
            }
            // cardIndex advances by the group's full card count, null slots included, so later
            // indexes keep matching the flattened hand.
            cardIndex += group.Cards.Count;
        }

        List<int> result = new List<int>();
        List<int> matchIndexes = new List<int>();
        List<Poker> jokerCards = new List<Poker>();
        // The joker point is kept in the field, so it stays set on this instance after the call.
        m_joker_point = jokerPoint;
        List<int> jokerIndexes = new List<int>();
        // The finders below return positions in looseCards, which follows the dictionary's key
        // order. Each position is turned back into a hand index through looseCardIndex.
        List<Poker> looseCards = new List<Poker>(looseCardIndex.Keys);
        // jokerCards receives the loose jokers and jokerIndexes their positions in looseCards.
        // _findStraightGroupPoker later drops from jokerIndexes any joker-point card it uses at
        // its natural place in the run.
        search_joker_cards(looseCards, jokerCards, jokerIndexes, m_joker_point);
        // With no life only a pure run is searched, hence the empty joker list. With both lives,
        // sets are searched as well.
        if (!hasFirstLife && !hasSecondLife)
        {
            _findStraightGroupPoker(looseCards, topPoker, new List<Poker>(), m_joker_point, ref matchIndexes, ref jokerIndexes);
        }
        else if (hasFirstLife && !hasSecondLife)
        {
            _findStraightGroupPoker(looseCards, topPoker, jokerCards, m_joker_point, ref matchIndexes, ref jokerIndexes);
        }
        else if (hasFirstLife && hasSecondLife)
        {
            _findStraightGroupPoker(looseCards, topPoker, jokerCards, m_joker_point, ref matchIndexes, ref jokerIndexes);
            _findTripletGroupPoker(looseCards, topPoker, jokerCards.Count, ref matchIndexes);
        }

        // Two or more helper cards, real or joker, are needed with the top card to make a group of
        // three.
        if (matchIndexes.Count + jokerIndexes.Count >= 2)
        {
            // Jokers are offered only once a life exists. Without one, a joker-assisted group
            // would not help a declaration.
            if (hasFirstLife || hasSecondLife)
            {
                // Joker hand indexes go into result first, so the duplicate check below can find
                // them.
                for (int i = 0; i < jokerIndexes.Count; i++)
                {
                    int handIndex = 0;
                    if (looseCardIndex.TryGetValue(looseCards[jokerIndexes[i]], out handIndex))
                    {
                        result.Add(handIndex);
                    }
                }
            }
            // Matched positions are mapped to hand indexes. A position whose card has no entry in
            // looseCardIndex is skipped.
            for (int i = 0; i < matchIndexes.Count; i++)
            {
                int looseIndex = matchIndexes[i];
                int handIndex = 0;
                if (looseCardIndex.TryGetValue(looseCards[looseIndex], out handIndex))
                {
                    // A card that matched and is also a joker is skipped if it was already added
                    // as a joker, so its index is not listed twice.
                    if (looseCards[looseIndex].m_point == jokerPoint && result.Contains(handIndex))
                    {
                        continue;
                    }
                    result.Add(handIndex);
                }
            }
            // If fewer than two hand indexes came out, the loose cards cannot join the top card,
            // and the search moves on to whole groups, starting from an empty result.
            if (result.Count >= 2)
            {
                return result;
            }
        }

        // In the second phase each formed group is tested as a whole, to see whether the top card
        // can join it as a run or a set.
        List<int> groupMatchIndexes = new List<int>();
        List<PokerModelGroup> groups = new List<PokerModelGroup>(groupStartIndex.Keys);
        List<int> groupJokerIndexes = new List<int>();
        result.Clear();
        for (int groupIdx = 0; groupIdx < groups.Count; groupIdx++)
        {
            jokerCards.Clear();
            groupMatchIndexes.Clear();
            groupJokerIndexes.Clear();
            PokerModelGroup group = groups[groupIdx];
            List<Poker> groupCards = group.Cards;
            // The joker list and both index lists are rebuilt per group. Indexes here are
            // positions within group.Cards and become hand indexes by adding the group's start.
            search_joker_cards(groupCards, jokerCards, groupJokerIndexes, m_joker_point);
            _findStraightGroupPoker(groupCards, topPoker, jokerCards, m_joker_point, ref groupMatchIndexes, ref groupJokerIndexes);
            // A group counts only if every one of its cards extends the run through the top card.
            if (groupMatchIndexes.Count + groupJokerIndexes.Count == groupCards.Count)
            {
                for (int i = 0; i < groupJokerIndexes.Count; i++)
                {
                    // Example: a group starting at hand index 3 with a joker at position 1
                    // contributes index 4.
                    result.Add(groupStartIndex[group] + groupJokerIndexes[i]);
                }
                for (int i = 0; i < groupCards.Count; i++)
                {
                    Poker card = groupCards[i];
                    int handIndex = groupStartIndex[group] + i;
                    if (card.m_point == jokerPoint && result.Contains(handIndex))
                    {
                        continue;
                    }
                    result.Add(handIndex);
                }
            }
            else
            {
                // The set search appends to groupMatchIndexes, which still holds whatever the run
                // search put there for this group.
                _findTripletGroupPoker(groupCards, topPoker, jokerCards.Count, ref groupMatchIndexes);
                if (groupMatchIndexes.Count + groupJokerIndexes.Count == groupCards.Count)
                {
                    for (int i = 0; i < groupJokerIndexes.Count; i++)
                    {
                        result.Add(groupStartIndex[group] + groupJokerIndexes[i]);
                    }
                    for (int i = 0; i < groupCards.Count; i++)
                    {
                        result.Add(groupStartIndex[group] + i);
                    }
                }
            }
        }
        // When neither the loose cards nor any group qualifies, the list is empty.
        return result;
    }

    /// <summary>
    /// Looks for cards in the top card's suit that extend a run through it, walking down from the
    /// top point and then up, and records their positions in random_card. Each missing point uses
    /// one joker from a budget of all_joker_cards.Count, and a walk stops once the budget goes
    /// negative, so cards found past a gap still count. Example: top 7♥, one joker, cards 6♥ and
    /// 4♥: 6 is found, 5 uses the joker, 4 is found, and 3 drives the budget to -1 and ends the
    /// walk.
    /// </summary>
    private List<int> _findStraightGroupPoker(List<Poker> random_card, Poker topPoker, List<Poker> all_joker_cards, int jokerPoint, ref List<int> arrFinalPokerIndex, ref List<int> arrCurGroupJokerIndex)
    {
        List<int> lowerIndexes = new List<int>();
        List<int> upperIndexes = new List<int>();
        // limit is an exclusive lower bound for the downward walk. It is 0 normally, so points
        // down to 1 are tried, and 1 for an ace top, so the walk covers 13 down to 2.
        int limit = 0;
        int jokersLeft = all_joker_cards.Count;
        int topPoint = topPoker.m_point;
        if (topPoint == 14)
        {
            limit++;
        }
        // The search moves down from the top card, and each missing point uses a joker. When the
        // top is an ace the limit is raised so the downward walk stops above 1.
        for (int point = topPoint - 1; point > limit; point--)
        {
            Poker wanted = null;
            if (point == 1)
            {
                // Point 1 is searched as the ace (14) of the same suit, so runs like 2,3 and an
                // ace are found.
                wanted = new Poker(topPoker.m_color, (byte)14);
            }
            else
            {
                wanted = new Poker(topPoker.m_color, (byte)point);
            }
            // searchOnePokerInList returns the first card equal to the wanted one, so of two
            // identical cards only the first position is recorded.
            int found = searchOnePokerInList(random_card, wanted);
            if (found >= 0)
            {
                if (wanted.m_point == jokerPoint)
                {
                    // A joker-point card found at its natural place still spends one unit of the
                    // budget when the joker list is non-empty, because it was counted among the
                    // jokers.
                    if (all_joker_cards.Count > 0)
                    {
                        jokersLeft--;
                    }
                    // A card that is the joker point but found as a natural run card no longer
                    // counts as a joker.
                    arrCurGroupJokerIndex.Remove(found);
                }
                lowerIndexes.Add(found);
            }
            else
            {
                jokersLeft--;
            }
            if (jokersLeft < 0)
            {
                break;
            }
        }
        // The budget is restored before each side is judged, so the down and up walks do not share
        // their spending.
        jokersLeft = all_joker_cards.Count;
        // When the top card is an ace, each direction must reach at least 2 cards with jokers on
        // its own. Otherwise that side is dropped.
        if (topPoker.m_point == 14 && jokersLeft + lowerIndexes.Count < 2)
        {
            lowerIndexes.Clear();
        }

        limit = 15;
        if (topPoint == 14)
        {
            // For an ace, the upward walk treats it as 1 and stops at 13, giving a run like A,2,3.
            topPoint = 1;
            limit--;
        }
        // The upward walk runs from top+1 to 14, since limit 15 is exclusive. For an ace top it
        // starts at 2 and stops at 13.
        for (int point = topPoint + 1; point < limit; point++)
        {
            Poker wanted = new Poker(topPoker.m_color, (byte)point);
            int found = searchOnePokerInList(random_card, wanted);
            if (found >= 0)
            {
                if (wanted.m_point == jokerPoint)
                {
                    if (all_joker_cards.Count > 0)
                    {
                        jokersLeft--;
                    }
                    arrCurGroupJokerIndex.Remove(found);
                }
                upperIndexes.Add(found);
            }
            else
            {
                jokersLeft--;
            }
            if (jokersLeft < 0)
            {
                break;
            }
        }
        jokersLeft = all_joker_cards.Count;
        if (topPoker.m_point == 14 && jokersLeft + upperIndexes.Count < 2)
        {
            upperIndexes.Clear();
        }

        // The two sides are kept only if jokers plus cards found reach 2. Example: no jokers, 6♥
        // below and 8♥ above a 7♥ top gives 0+1+1 = 2, so both positions are added.
        jokersLeft = all_joker_cards.Count;
        int lowerCount = lowerIndexes.Count;
        int upperCount = upperIndexes.Count;
        if (jokersLeft + lowerCount + upperCount >= 2)
        {
            arrFinalPokerIndex.AddRange(lowerIndexes);
            if (!lowerIndexes.Equals(upperIndexes))
            {
                arrFinalPokerIndex.AddRange(upperIndexes);
            }
        }
        // The returned list is the same object the caller passed by ref, now holding the new
        // positions.
        return arrFinalPokerIndex;
    }

    /// <summary>
    /// Looks for the top card's point in each of the other three suits among random_card. It
    /// appends their positions when, together with joker_count, they make at least two helpers.
    /// joker_count is only a number; jokers are not located here. Example: top 9♠ with 9♥ in hand
    /// and one joker gives 1+1 = 2, so the 9♥ position is added.
    /// </summary>
    private List<int> _findTripletGroupPoker(List<Poker> random_card, Poker topPoker, int joker_count, ref List<int> arrFinalPokerIndex)
    {
        List<int> found = new List<int>();
        int topColor = topPoker.m_color;
        // Colors 1 to 4 are the suits. A set takes the top card's point in each other suit.
        for (int color = 1; color < 5; color++)
        {
            if (color == topColor)
            {
                continue;
            }
            Poker wanted = new Poker((byte)color, topPoker.m_point);
            int index = searchOnePokerInList(random_card, wanted);
            if (index >= 0)
            {
                found.Add(index);
            }
        }
        // Two or more helper cards, jokers included, are needed to form a set of three with the
        // top card.
        if (joker_count + found.Count >= 2)
        {
            arrFinalPokerIndex.AddRange(found);
        }
        return arrFinalPokerIndex;
    }

    /// <summary>
    /// Linear scan by isEqual. It returns the first matching position, or -1 when the card is
    /// absent.
    /// </summary>
    private int searchOnePokerInList(List<Poker> all_cards, Poker findPoker)
    {
        for (int i = 0; i < all_cards.Count; i++)
        {
            if (all_cards[i].isEqual(findPoker))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gathers the hand's jokers into all_joker_cards, builds all their subsets into
    /// all_joker_combine, then lists candidate runs into strai_group. BestCardGroups passes the
    /// member lists m_joker_cards and m_joker_combines, which search_straight_flush reads, so the
    /// subsets must be built before it runs.
    /// </summary>
    private void searchAllStraight(List<Poker> hand_card, List<CardGroup> strai_group, List<Poker> all_joker_cards, List<List<Poker>> all_joker_combine)
    {
        if (hand_card == null || strai_group == null || all_joker_cards == null || all_joker_combine == null)
        {
            return;
        }
        // A copy is searched so the caller's list is not touched.
        List<Poker> cards = new List<Poker>();
        cards.AddRange(hand_card);
        // The joker test uses m_joker_point, so the caller must set it first.
        search_joker_cards(cards, all_joker_cards, m_joker_point);
        caculate_all_cards_combines(all_joker_cards, 1, all_joker_cards.Count, all_joker_combine);
        search_straight_flush(cards, strai_group);
    }

    /// <summary>
    /// Ascending comparer for List.Sort. Indexes are small, so the subtraction cannot overflow.
    /// </summary>
    private int _indexSort(int idxL, int idxR)
    {
        return idxL - idxR;
    }

    /// <summary>
    /// Stores indexs under key unless an element-wise equal list is already there, and returns true
    /// only when it stored it. A missing key returns false without storing, so the dictionary must
    /// be seeded with its keys first, as _divideToKindModelGroups does for 1 to 4. Example: with
    /// [2,5] stored, [2,5] returns false and [2,6] is added.
    /// </summary>
    private bool _tryAddIndexsToList(Dictionary<int, List<List<int>>> indxLLDic, int key, List<int> indexs)
    {
        if (indxLLDic == null || indexs == null)
        {
            return false;
        }
        List<List<int>> indexLists = null;
        bool found = indxLLDic.TryGetValue(key, out indexLists);
        if (!found || indexLists == null)
        {
            return false;
        }
        bool alreadyAdded = false;
        for (int i = 0; i < indexLists.Count; i++)
        {
            // Lists of different lengths cannot match, so this one is marked as not yet added.
            if (indexLists[i].Count != indexs.Count)
            {
                alreadyAdded = false;
            }
            else
            {
                alreadyAdded = true;
                for (int j = 0; j < indexs.Count; j++)
                {
                    if (indexs[j] != indexLists[i][j])
                    {
                        alreadyAdded = false;
                        break;
                    }
                }
                if (alreadyAdded)
                {
                    break;
                }
            }
        }
        if (!alreadyAdded)
        {
            // The caller's list object is stored itself, not a copy.
            indexLists.Add(indexs);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Splits allCards into up to three groups from kindModelGroups, each removed from what the
    /// previous one left, and records every arrangement in finalCombGroups. Arrangements that use
    /// every card hold only groups. Others also get a type 0 group of leftovers, with m_valid_cards
    /// holding those cards and m_score their penalty. Two- and three-group arrangements are
    /// recorded once per set of group indexes. The same group index may be picked at more than one
    /// level, which fits only when the hand holds two copies of its cards.
    /// </summary>
    public void _divideToKindModelGroups(List<Poker> allCards, List<CardGroup> kindModelGroups, List<CombinationInfo> finalCombGroups)
    {
        if (allCards == null)
        {
            return;
        }
        // Keyed by how many groups an arrangement holds. Keys must exist before
        // _tryAddIndexsToList can store under them.
        Dictionary<int, List<List<int>>> usedIndexes = new Dictionary<int, List<List<int>>>();
        for (int i = 1; i <= 4; i++)
        {
            usedIndexes[i] = new List<List<int>>();
        }
        // Counts first-level groups that fit the hand. If none fits, the whole hand becomes a
        // single invalid group at the end.
        int firstMatchCount = 0;
        for (int firstIdx = 0; firstIdx < kindModelGroups.Count; firstIdx++)
        {
            // Fewer than 3 cards left cannot form another group, so the search stops.
            if (allCards.Count < 3)
            {
                break;
            }
            CardGroup firstGroup = kindModelGroups[firstIdx];
            if (firstGroup == null || firstGroup.m_cards.Count > allCards.Count)
            {
                continue;
            }
            List<Poker> restAfterFirst = null;
            // remove_cards returns a copy of allCards minus one equal card for each group card,
            // skipping group cards it cannot find. allCards itself is unchanged.
            remove_cards(firstGroup, allCards, out restAfterFirst);
            // An empty rest means the group used every card, which is a complete one-group
            // arrangement.
            if (restAfterFirst == null || restAfterFirst.Count <= 0)
            {
                firstMatchCount++;
                CombinationInfo comb = new CombinationInfo();
                comb.m_card_group.Add(firstGroup);
                finalCombGroups.Add(comb);
            }
            else
            {
                // If fewer cards were removed than the group holds, the group is not fully in the
                // hand and is skipped.
                if (restAfterFirst.Count != allCards.Count - firstGroup.m_cards.Count)
                {
                    // Example: 10 cards and a group of 3 must leave exactly 7. If 8 are left, a
                    // card of the group is not in the hand.
                    continue;
                }
                firstMatchCount++;
                // Counts second groups that fit after the first. If none does, the first group
                // plus its leftovers is recorded after the loop.
                int secondMatchCount = 0;
                for (int secondIdx = 0; secondIdx < kindModelGroups.Count; secondIdx++)
                {
                    // Fewer than 3 remaining cards cannot hold another group.
                    if (restAfterFirst.Count < 3)
                    {
                        break;
                    }
                    CardGroup secondGroup = kindModelGroups[secondIdx];
                    if (secondGroup == null || secondGroup.m_cards.Count > restAfterFirst.Count)
                    {
                        continue;
                    }
                    List<Poker> restAfterSecond = null;
                    remove_cards(secondGroup, restAfterFirst, out restAfterSecond);
                    if (restAfterSecond == null || restAfterSecond.Count <= 0)
                    {
                        secondMatchCount++;
                        List<int> indexes = new List<int>();
                        indexes.Add(firstIdx);
                        indexes.Add(secondIdx);
                        // Indexes are sorted so the same groups found in a different order are
                        // recorded only once.
                        indexes.Sort(_indexSort);
                        if (_tryAddIndexsToList(usedIndexes, 2, indexes))
                        {
                            CombinationInfo comb = new CombinationInfo();
                            comb.m_card_group.Add(firstGroup);
                            comb.m_card_group.Add(secondGroup);
                            finalCombGroups.Add(comb);
                        }
                    }
                    else
                    {
                        if (restAfterSecond.Count != restAfterFirst.Count - secondGroup.m_cards.Count)
                        {
                            continue;
                        }
                        secondMatchCount++;
                        // Counts third groups that fit after the first two. If none does, the pair
                        // of groups and its leftovers is recorded after the loop.
                        int thirdMatchCount = 0;
                        for (int thirdIdx = 0; thirdIdx < kindModelGroups.Count; thirdIdx++)
                        {
                            if (restAfterSecond.Count < 3)
                            {
                                break;
                            }
                            CardGroup thirdGroup = kindModelGroups[thirdIdx];
                            if (thirdGroup == null || thirdGroup.m_cards.Count > restAfterSecond.Count)
                            {
                                continue;
                            }
                            List<Poker> restAfterThird = null;
                            remove_cards(thirdGroup, restAfterSecond, out restAfterThird);
                            if (restAfterThird == null || restAfterThird.Count <= 0)
                            {
                                thirdMatchCount++;
                                List<int> indexes = new List<int>();
                                indexes.Add(firstIdx);
                                indexes.Add(secondIdx);
                                indexes.Add(thirdIdx);
                                indexes.Sort(_indexSort);
                                if (_tryAddIndexsToList(usedIndexes, 3, indexes))
                                {
                                    CombinationInfo comb = new CombinationInfo();
                                    comb.m_card_group.Add(firstGroup);
                                    comb.m_card_group.Add(secondGroup);
                                    comb.m_card_group.Add(thirdGroup);
                                    finalCombGroups.Add(comb);
                                }
                            }
                            else
                            {
                                if (restAfterThird.Count != restAfterSecond.Count - thirdGroup.m_cards.Count)
                                {
                                    continue;
                                }
                                thirdMatchCount++;
                                List<int> indexes = new List<int>();
                                indexes.Add(firstIdx);
                                indexes.Add(secondIdx);
                                indexes.Add(thirdIdx);
                                indexes.Sort(_indexSort);
                                if (_tryAddIndexsToList(usedIndexes, 3, indexes))
                                {
                                    CombinationInfo comb = new CombinationInfo();
                                    // m_valid_cards holds the cards no group took.
                                    // gen_valid_card_group puts those same cards into leftGroup
                                    // and returns their penalty as the score.
                                    comb.m_valid_cards.AddRange(restAfterThird);
                                    CardGroup leftGroup = new CardGroup();
                                    gen_valid_card_group(restAfterThird, leftGroup, out comb.m_score);
                                    comb.m_card_group.Add(firstGroup);
                                    comb.m_card_group.Add(secondGroup);
                                    comb.m_card_group.Add(thirdGroup);
                                    comb.m_card_group.Add(leftGroup);
                                    finalCombGroups.Add(comb);
                                }
                            }
                        }
                        // The pair is recorded only if no third group fitted, and only once per
                        // sorted index pair.
                        if (thirdMatchCount <= 0)
                        {
                            List<int> indexes = new List<int>();
                            indexes.Add(firstIdx);
                            indexes.Add(secondIdx);
                            indexes.Sort(_indexSort);
                            if (_tryAddIndexsToList(usedIndexes, 2, indexes))
                            {
                                CombinationInfo comb = new CombinationInfo();
                                comb.m_valid_cards.AddRange(restAfterSecond);
                                CardGroup leftGroup = new CardGroup();
                                gen_valid_card_group(restAfterSecond, leftGroup, out comb.m_score);
                                comb.m_card_group.Add(firstGroup);
                                comb.m_card_group.Add(secondGroup);
                                comb.m_card_group.Add(leftGroup);
                                finalCombGroups.Add(comb);
                            }
                        }
                    }
                }
                // With no second group, the first group and its leftovers make the arrangement.
                // This case has no repeat check.
                if (secondMatchCount <= 0)
                {
                    CombinationInfo comb = new CombinationInfo();
                    comb.m_valid_cards.AddRange(restAfterFirst);
                    CardGroup leftGroup = new CardGroup();
                    gen_valid_card_group(restAfterFirst, leftGroup, out comb.m_score);
                    comb.m_card_group.Add(firstGroup);
                    comb.m_card_group.Add(leftGroup);
                    finalCombGroups.Add(comb);
                }
            }
        }
        // Reached when no group fits at all, or when the hand had fewer than 3 cards from the
        // start.
        if (firstMatchCount <= 0)
        {
            CombinationInfo comb = new CombinationInfo();
            comb.m_valid_cards.AddRange(allCards);
            CardGroup leftGroup = new CardGroup();
            gen_valid_card_group(allCards, leftGroup, out comb.m_score);
            comb.m_card_group.Add(leftGroup);
            finalCombGroups.Add(comb);
        }
    }

    /// <summary>
    /// Re-splits the leftover group of an arrangement into groups from straightGroups. When the
    /// last group is type 0 with 3 or more cards, the leftovers go through _divideToKindModelGroups
    /// into bufCombGroups and true is returned. Otherwise cardComb is added to finalCombs unchanged
    /// and false is returned. A null combination, or one with fewer than two groups, returns false
    /// and is added nowhere.
    /// </summary>
    private bool _divideLastItemOfCombGroupsToStraight(CombinationInfo cardComb, List<CardGroup> straightGroups, List<CombinationInfo> bufCombGroups, List<CombinationInfo> finalCombs)
    {
        if (cardComb == null || cardComb.m_card_group.Count < 2)
        {
            return false;
        }
        CardGroup lastGroup = cardComb.m_card_group[cardComb.m_card_group.Count - 1];
        if (lastGroup == null)
        {
            return false;
        }
        if (lastGroup.m_type != 0 || lastGroup.m_cards.Count < 3)
        {
            finalCombs.Add(cardComb);
            return false;
        }
        // The leftover cards are split into straights in the buffer list. Each result then gets
        // the earlier groups inserted before its own.
        _divideToKindModelGroups(lastGroup.m_cards, straightGroups, bufCombGroups);
        for (int i = 0; i < bufCombGroups.Count; i++)
        {
            CombinationInfo comb = bufCombGroups[i];
            for (int j = 0; j < cardComb.m_card_group.Count - 1; j++)
            {
                // Inserting at j in rising order puts the earlier groups, in their own order, in
                // front of each new arrangement's groups. The loop covers every entry of
                // bufCombGroups, including any present before the call.
                comb.m_card_group.Insert(j, cardComb.m_card_group[j]);
            }
        }
        return true;
    }

    /// <summary>
    /// Performs the same re-split as _divideLastItemOfCombGroupsToStraight, but the results go
    /// straight into finalCombs and nothing is returned.
    /// </summary>
    private void _divideLastItemOfCombGroupsToKind(CombinationInfo cardComb, List<CardGroup> straightGroups, List<CombinationInfo> finalCombs)
    {
        if (cardComb == null || cardComb.m_card_group.Count < 2)
        {
            return;
        }
        CardGroup lastGroup = cardComb.m_card_group[cardComb.m_card_group.Count - 1];
        if (lastGroup == null)
        {
            return;
        }
        if (lastGroup.m_type != 0 || lastGroup.m_cards.Count < 3)
        {
            finalCombs.Add(cardComb);
            return;
        }
        _divideToKindModelGroups(lastGroup.m_cards, straightGroups, finalCombs);
        // The prefix loop runs over all of finalCombs, so entries added before this call,
        // including unchanged combinations, also get the earlier groups inserted.
        for (int i = 0; i < finalCombs.Count; i++)
        {
            CombinationInfo comb = finalCombs[i];
            for (int j = 0; j < cardComb.m_card_group.Count - 1; j++)
            {
                comb.m_card_group.Insert(j, cardComb.m_card_group[j]);
            }
        }
    }

    /// <summary>
    /// Reorders jokers across groups 1 onward without moving any slot. Positions are collected, the
    /// jokers are sorted by suit with SortPokerListByColor, and the i-th sorted joker is written
    /// into the i-th position the dictionary enumerates. Group sizes and types do not change.
    /// </summary>
    public static void SortAllJoker(CombinationInfo comb, int jokerPoint)
    {
        Dictionary<KeyValuePair<int, int>, Poker> jokerPositions = new Dictionary<KeyValuePair<int, int>, Poker>();
        List<Poker> jokers = new List<Poker>();
        // Group 0 is skipped and jokers keep their slots. Only which joker sits in which slot
        // changes, sorted by suit in slot order.
        for (int groupIdx = 1; groupIdx < comb.m_card_group.Count; groupIdx++)
        {
            CardGroup group = comb.m_card_group[groupIdx];
            for (int cardIdx = 0; cardIdx < group.m_cards.Count; cardIdx++)
            {
                Poker card = group.m_cards[cardIdx];
                if (is_joker(card, jokerPoint))
                {
                    // Each (group, card) position is unique, so Add never meets a duplicate key.
                    jokerPositions.Add(new KeyValuePair<int, int>(groupIdx, cardIdx), card);
                    jokers.Add(card);
                }
            }
        }
        // With no jokers or a single one there is nothing to reorder.
        if (jokers.Count <= 1)
        {
            return;
        }
        SortPokerListByColor(jokers);
        List<KeyValuePair<int, int>> positions = new List<KeyValuePair<int, int>>(jokerPositions.Keys);
        for (int i = 0; i < positions.Count; i++)
        {
            KeyValuePair<int, int> position = positions[i];
            comb.m_card_group[position.Key].m_cards[position.Value] = jokers[i];
        }
    }

    /// <summary>
    /// Arranges a 13- or 14-card hand and returns its score. The hand's runs are listed first. If a
    /// pure run exists, a DECLARING round builds a declaration with default_declare, and any other
    /// round picks the best arrangement and a discard with post_best_card. Invalid groups are then
    /// sorted by point or by suit according to sortType, and jokers are reordered by SortAllJoker.
    /// </summary>
    public int BestCardGroups(List<Poker> hand_card, int joker_point, InvalidCardSortType sortType, out CombinationInfo outComb, out Poker outCard, Gaple.Table.RoundStateType roundType)
    {
        outComb = null;
        outCard = null;
        // Only a hand of 13 or 14 cards is analysed. Any other size returns 0 with no result.
        if (hand_card.Count < 13 || hand_card.Count > 14)
        {
            return 0;
        }
        // The field is set before searchAllStraight, whose joker tests read it.
        m_joker_point = joker_point;
        List<CardGroup> straightGroups = new List<CardGroup>();
        List<CardGroup> pureGroups = new List<CardGroup>();
        // The shared joker lists are cleared so nothing from a previous call leaks into this
        // search.
        m_joker_cards.Clear();
        m_joker_combines.Clear();
        searchAllStraight(hand_card, straightGroups, m_joker_cards, m_joker_combines);
        // pureGroups keeps the same group objects for the listed runs that are pure after sorting.
        search_pure_straight_flush(straightGroups, pureGroups);
        // Without a pure straight the whole hand is sorted into one invalid group.
        if (pureGroups.Count > 0)
        {
            if (roundType == Gaple.Table.RoundStateType.DECLARING)
            {
                int score = 0;
                List<CardGroup> declareGroups = null;
                // default_declare handles only exactly 13 cards. With 14 it leaves declareGroups
                // null and score 0, so this branch returns 0 with no arrangement.
                default_declare(hand_card, joker_point, out score, out declareGroups);
                if (declareGroups != null)
                {
                    for (int i = 0; i < declareGroups.Count; i++)
                    {
                        if (declareGroups[i].m_type == 0)
                        {
                            // Only invalid (type 0) groups are re-sorted; valid groups keep their
                            // order.
                            if (sortType == InvalidCardSortType.ByPoint)
                            {
                                declareGroups[i].m_cards.Sort(CardComparison);
                            }
                            else
                            {
                                declareGroups[i].m_cards.Sort(CardCompareByColor);
                            }
                        }
                    }
                    outComb = new CombinationInfo();
                    outComb.m_card_group.AddRange(declareGroups);
                    outComb.m_score = score;
                    SortAllJoker(outComb, joker_point);
                }
                return score;
            }
            CombinationInfo bestComb = null;
            int idxInGroups = -1;
            int idxInCards = -1;
            // post_best_card fills outCard directly. The group and card indexes it returns are not
            // used here.
            post_best_card(hand_card, joker_point, out bestComb, out outCard, out idxInGroups, out idxInCards);
            // 0 is returned with outComb null, though post_best_card may still have set outCard.
            if (bestComb == null)
            {
                return 0;
            }
            for (int i = 0; i < bestComb.m_card_group.Count; i++)
            {
                CardGroup group = bestComb.m_card_group[i];
                if (group.m_type == 0)
                {
                    if (sortType == InvalidCardSortType.ByPoint)
                    {
                        group.m_cards.Sort(CardComparison);
                    }
                    else
                    {
                        group.m_cards.Sort(CardCompareByColor);
                    }
                }
            }
            outComb = bestComb;
            SortAllJoker(outComb, joker_point);
            return outComb.m_score;
        }
        _makeBestCardGroupsWithout1Life2(hand_card, joker_point, sortType, out outComb);
        if (outComb != null)
        {
            return outComb.m_score;
        }
        return 0;
    }

    /// <summary>
    /// Builds the fallback arrangement: a copy of the hand sorted by point or by suit per sortType,
    /// placed as one type 0 group. Every card counts as invalid, and the score is the whole hand's
    /// penalty. An empty hand or one over 14 cards leaves outComb null.
    /// </summary>
    public void _makeBestCardGroupsWithout1Life2(List<Poker> handCards, int jokerPoint, InvalidCardSortType sortType, out CombinationInfo outComb)
    {
        outComb = null;
        if (handCards == null || handCards.Count <= 0 || handCards.Count > 14)
        {
            return;
        }
        List<Poker> cards = new List<Poker>();
        // Sorting a copy leaves the caller's list in its order.
        cards.AddRange(handCards);
        if (sortType == InvalidCardSortType.ByPoint)
        {
            cards.Sort(CardComparison);
        }
        else
        {
            cards.Sort(CardCompareByColor);
        }
        CardGroup invalidGroup = new CardGroup();
        invalidGroup.m_type = 0;
        invalidGroup.m_cards.AddRange(cards);
        outComb = new CombinationInfo();
        outComb.m_card_group.Add(invalidGroup);
        outComb.m_invalidCardNum = invalidGroup.m_cards.Count;
        outComb.m_score = caculate_card_score(cards, jokerPoint);
    }

    /// <summary>
    /// Arranges a hand without a pure life. Jokers are set aside, pure sets of 3 or 4 are taken
    /// out, and the rest is split by suit into two-card near runs (pre-straights) and singles.
    /// Adjacent pre-straights are merged, and jokers are then spent by
    /// _makeBestCardGroupsLessJokers or _makeBestCardGroupsMoreJokers. An empty hand or one over 14
    /// cards leaves outComb null.
    /// </summary>
    public void _makeBestCardGroupsWithout1Life(List<Poker> handCards, int jokerPoint, out CombinationInfo outComb)
    {
        outComb = null;
        if (handCards == null || handCards.Count <= 0 || handCards.Count > 14)
        {
            return;
        }
        // The shared joker state is reset because the helpers below read m_joker_point.
        m_joker_point = jokerPoint;
        m_joker_cards.Clear();
        m_joker_combines.Clear();
        List<Poker> cards = new List<Poker>();
        cards.AddRange(handCards);
        List<Poker> jokerCards = new List<Poker>();
        search_joker_cards(cards, jokerCards, m_joker_point);
        // Jokers are sorted by point, which fixes the order in which _makeBestCardComb hands them
        // out.
        jokerCards.Sort(CardComparison);
        List<Poker> nonJokerCards = null;
        // nonJokerCards is the hand minus one equal card per joker. It is null only if an input
        // list is null.
        remove_cards(jokerCards, cards, out nonJokerCards);
        if (nonJokerCards == null)
        {
            return;
        }
        List<CardGroup> kind3Groups = new List<CardGroup>();
        List<CardGroup> kind4Groups = new List<CardGroup>();
        List<Poker> noneKindCards = new List<Poker>();
        // _findPureKindGroup is given a list without jokers here.
        _findPureKindGroup(nonJokerCards, kind3Groups, kind4Groups, noneKindCards);
        // With no jokers, near runs cannot be completed, so the result is just the sets plus one
        // invalid group of the other cards. The score is the penalty of the whole hand, sets
        // included.
        if (jokerCards.Count == 0)
        {
            outComb = new CombinationInfo();
            outComb.m_card_group.AddRange(kind3Groups);
            outComb.m_card_group.AddRange(kind4Groups);
            CardGroup invalidGroup = new CardGroup();
            invalidGroup.m_type = 0;
            invalidGroup.m_cards.AddRange(noneKindCards);
            outComb.m_card_group.Add(invalidGroup);
            outComb.m_invalidCardNum = invalidGroup.m_cards.Count;
            outComb.m_score = caculate_card_score(handCards, jokerPoint);
            return;
        }
        // There is one bucket per suit 1 to 4. A card that is invalid or has another color goes
        // into no bucket and does not appear in any later group of this path.
        Dictionary<int, CalcBestCardStruct> calcCardsDic = new Dictionary<int, CalcBestCardStruct>();
        for (int color = 1; color <= 4; color++)
        {
            calcCardsDic[color] = new CalcBestCardStruct();
        }
        for (int i = 0; i < noneKindCards.Count; i++)
        {
            Poker card = noneKindCards[i];
            if (card != null && card.is_valid_card() && card.m_color >= 1 && card.m_color <= 4)
            {
                calcCardsDic[card.m_color].m_sameColorCards.Add(card);
            }
        }
        for (int color = 1; color <= 4; color++)
        {
            // Each suit's cards are paired into pre-straights, and the rest stay as that suit's
            // singles.
            _findPreStraight(calcCardsDic[color].m_sameColorCards, calcCardsDic[color].m_preStraightGroups, calcCardsDic[color].m_nonePreStraightCards);
        }
        for (int color = 1; color <= 4; color++)
        {
            // Merging pairs like 5,6 and 8,9 lowers the pre-straight count that the joker
            // comparison below uses.
            _tryMerge2PreStraights(calcCardsDic[color]);
        }
        int preStraightNum = 0;
        for (int color = 1; color <= 4; color++)
        {
            preStraightNum += calcCardsDic[color].m_preStraightGroups.Count;
        }
        // The choice between the two paths depends on whether there are enough jokers to close
        // every two-card pre-straight. Each pre-straight needs one joker to become a three-card
        // run.
        if (jokerCards.Count <= preStraightNum)
        {
            _makeBestCardGroupsLessJokers(handCards, calcCardsDic, kind3Groups, kind4Groups, jokerCards, jokerPoint, out outComb);
            return;
        }
        // Extra jokers beyond one per pre-straight are spent in _makeBestCardGroupsMoreJokers on
        // kinds, singles and new runs.
        if (jokerCards.Count > preStraightNum)
        {
            // The two conditions are complementary, so exactly one path runs.
            _makeBestCardGroupsMoreJokers(handCards, calcCardsDic, kind3Groups, kind4Groups, jokerCards, jokerPoint, out outComb);
        }
    }

    /// <summary>
    /// Merges adjacent pre-straights of one suit whose four cards fit the x, x+1, x+3, x+4 pattern,
    /// and returns how many merges were made. The merged group is the lower group's object with the
    /// upper group's cards appended, so it stays in ascending order.
    /// </summary>
    private int _tryMerge2PreStraights(CalcBestCardStruct calcSt)
    {
        int mergedCount = 0;
        List<Poker> buffer = new List<Poker>();
        List<CardGroup> groups = calcSt.m_preStraightGroups;
        int idx = groups.Count - 1;
        // The scan walks from the highest pair downward because _findPreStraight inserts groups at
        // the front. The list is therefore ordered from low to high.
        while (groups.Count >= 2 && idx >= 1)
        {
            CardGroup upper = groups[idx];
            CardGroup lower = groups[idx - 1];
            buffer.Clear();
            buffer.AddRange(lower.m_cards);
            buffer.AddRange(upper.m_cards);
            buffer.Sort(CardComparison);
            // Two adjacent pairs merge only in the pattern x, x+1, x+3, x+4. For example, 5,6 and
            // 8,9 merge into one four-card group that a single joker at 7 completes.
            if (buffer.Count == 4 && buffer[0].m_point + 1 == buffer[1].m_point && buffer[1].m_point + 2 == buffer[2].m_point && buffer[2].m_point + 1 == buffer[3].m_point)
            {
                lower.m_cards.AddRange(upper.m_cards);
                groups.RemoveAt(idx);
                mergedCount++;
                // After a merge the index jumps back by two. The merged lower group is not tested
                // again against the group below it in the same pass.
                idx -= 2;
            }
            else
            {
                idx--;
            }
        }
        return mergedCount;
    }

    /// <summary>
    /// Appends count references to the same placeholder card to every pre-straight of one suit and
    /// marks each as a straight (type 1). With count 1, the pair 5,6 becomes 5,6,placeholder, and a
    /// merged 5,6,8,9 becomes 5,6,8,9,placeholder. Null input or a count of 0 or less changes
    /// nothing.
    /// </summary>
    private void _fillTmpJokerCard(CalcBestCardStruct calcSt, Poker tmpJoker, int count)
    {
        if (calcSt == null || tmpJoker == null || count <= 0)
        {
            return;
        }
        List<CardGroup> groups = calcSt.m_preStraightGroups;
        for (int i = 0; i < groups.Count; i++)
        {
            for (int j = 0; j < count; j++)
            {
                groups[i].m_cards.Add(tmpJoker);
            }
            groups[i].m_type = 1;
        }
    }

    /// <summary>
    /// Moves the destNum weakest pre-straights, across all suits, to their suit's
    /// m_adjustPreStraights list, removes them from m_preStraightGroups and returns how many were
    /// moved. Weakest means fewest cards, then lowest top real point, then lower suit and index.
    /// destNum must not exceed the total number of pre-straights; the caller passes that total
    /// minus the joker count, which stays within it.
    /// </summary>
    private int _reducePreStraights(Dictionary<int, CalcBestCardStruct> calcCardsDic, int jokerPoint, int destNum)
    {
        int movedCount = 0;
        List<PreStraightSortStruct> sortList = new List<PreStraightSortStruct>();
        for (int color = 1; color <= 4; color++)
        {
            List<CardGroup> groups = calcCardsDic[color].m_preStraightGroups;
            for (int i = 0; i < groups.Count; i++)
            {
                CardGroup group = groups[i];
                PreStraightSortStruct item = new PreStraightSortStruct();
                item.m_cardNum = group.m_cards.Count;
                // _getMaxPoint skips jokers and the placeholder, so the ranking uses real cards
                // only, while m_cardNum above does include placeholders.
                item.m_maxPoint = _getMaxPoint(group.m_cards, jokerPoint);
                item.m_color = color;
                item.m_groupIdx = i;
                sortList.Add(item);
            }
        }
        // PreStraightComparisonByCardNum gives a total order over these keys, so the sorted order
        // is fully determined.
        sortList.Sort(PreStraightComparisonByCardNum);
        // Entries below destNum are the smallest by card count and top point. Inserting at the
        // front keeps the adjust list in ascending order.
        for (int i = destNum - 1; i < sortList.Count && i >= 0; i--)
        {
            PreStraightSortStruct item = sortList[i];
            if (item == null || item.m_color < 1 || item.m_color > 4)
            {
                continue;
            }
            List<CardGroup> groups = calcCardsDic[item.m_color].m_preStraightGroups;
            List<CardGroup> adjustGroups = calcCardsDic[item.m_color].m_adjustPreStraights;
            int groupIdx = item.m_groupIdx;
            if (groupIdx >= 0 && groupIdx < groups.Count)
            {
                adjustGroups.Insert(0, groups[groupIdx]);
                movedCount++;
            }
        }
        // keepCount is the number of entries not moved. They are dropped here so that only the
        // moved entries remain.
        int keepCount = sortList.Count - destNum;
        // Only the moved entries remain in the sort list. They are re-sorted by color and index
        // and removed from the highest index down, so earlier removals do not shift later indexes.
        sortList.RemoveRange(destNum, keepCount);
        sortList.Sort(PreStraightComparisonByIndexInColorGroup);
        for (int i = sortList.Count - 1; i >= 0; i--)
        {
            PreStraightSortStruct item = sortList[i];
            if (item == null || item.m_color < 1 || item.m_color > 4)
            {
                continue;
            }
            List<CardGroup> groups = calcCardsDic[item.m_color].m_preStraightGroups;
            int groupIdx = item.m_groupIdx;
            if (groupIdx >= 0 && groupIdx < groups.Count)
            {
                groups.RemoveAt(groupIdx);
            }
        }
        return movedCount;
    }

    private int _adjustPreStraightsEx(Dictionary<int, CalcBestCardStruct> calcCardsDic, Poker tmpJoker, int jokerPoint)
    {
        int adjusted = 0;
        if (calcCardsDic == null)
        {
            return adjusted;
        }
        for (int color = 1; color <= 4; color++)
        {
            List<CardGroup> groups = calcCardsDic[color].m_preStraightGroups;
            for (int i = 0; i < groups.Count; i++)
            {
                CardGroup group = groups[i];
                PreStraightSortStruct item = new PreStraightSortStruct();
                item.m_cardNum = group.m_cards.Count;
                item.m_maxPoint = _getMaxPoint(group.m_cards, jokerPoint);
                item.m_color = color;
                item.m_groupIdx = i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Tests whether two pre-straights of one suit can fuse into a single run of 4 or 5 slots, real
    /// plus one joker, by dropping one or two real cards. On success mergedSt holds the suit, top
    /// point, merged size and the cards to drop. group1 is read as the upper group and group2 as
    /// the lower, and an upper group of 5 or more is refused. The two sort buffers are caller-owned
    /// scratch lists that are cleared and overwritten.
    /// </summary>
    private static bool _tryMerge2Groups(int color, CardGroup group1, CardGroup group2, int jokerPoint, List<Poker> sortTmpBufList1, List<Poker> sortTmpBufList2, out AjustStraightMergeStruct mergedSt)
    {
        mergedSt = null;
        if (group1 == null || group2 == null || sortTmpBufList1 == null || sortTmpBufList2 == null)
        {
            return false;
        }
        if (group1.m_cards.Count >= 5)
        {
            return false;
        }
        List<Poker> upper = sortTmpBufList1;
        List<Poker> lower = sortTmpBufList2;
        upper.Clear();
        upper.AddRange(group1.m_cards);
        // Jokers and placeholders are removed, so only real cards decide whether a pattern fits.
        excludeJokerCard(upper, jokerPoint);
        upper.Sort(CardComparison);
        lower.Clear();
        lower.AddRange(group2.m_cards);
        excludeJokerCard(lower, jokerPoint);
        lower.Sort(CardComparison);

        // In the first family of cases the groups share no point. Example for this case: lower 4,6
        // and upper 7,9; dropping 4 leaves 6,7,_,9, a four-slot run with one joker at 8.
        if (lower.Count == 2 && upper.Count == 2)
        {
            // The alternative test accepts an ace followed by a 3 as the gapped pair, with the ace
            // read as 1.
            if (lower[0].m_point + 2 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 3)
            {
                if (lower[1].m_point + 1 == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[1].m_point;
                    mergedSt.m_mergedCardNum = 4;
                    mergedSt.m_cardsDiscarded.Add(lower[0]);
                    return true;
                }
            }
        }
        else if (lower.Count == 2 && upper.Count == 3)
        {
            // Example: lower 4,6 and upper 7,9,10. Dropping 4 leaves 6,7,_,9,10, five slots with
            // one joker.
            if (lower[0].m_point + 2 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 3)
            {
                if (lower[1].m_point + 1 == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point && upper[1].m_point + 1 == upper[2].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[2].m_point;
                    mergedSt.m_mergedCardNum = 5;
                    mergedSt.m_cardsDiscarded.Add(lower[0]);
                    return true;
                }
            }
        }
        else if (lower.Count == 3 && upper.Count == 2)
        {
            // Example: lower 4,5,7 and upper 8,10. Dropping 10 leaves 4,5,_,7,8, five slots with
            // one joker and a top point of 8.
            if (lower[0].m_point + 1 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 2)
            {
                if (lower[1].m_point + 2 == lower[2].m_point && lower[2].m_point + 1 == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[0].m_point;
                    mergedSt.m_mergedCardNum = 5;
                    mergedSt.m_cardsDiscarded.Add(upper[1]);
                    return true;
                }
            }
        }
        else if (lower.Count == 3 && upper.Count == 3)
        {
            // Example: lower 4,5,7 and upper 8,10,11. Dropping 4 and 5 leaves 7,8,_,10,11.
            if (lower[0].m_point + 1 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 2)
            {
                if (lower[1].m_point + 2 == lower[2].m_point && lower[2].m_point + 1 == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point && upper[1].m_point + 1 == upper[2].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[2].m_point;
                    mergedSt.m_mergedCardNum = 5;
                    mergedSt.m_cardsDiscarded.Add(lower[0]);
                    mergedSt.m_cardsDiscarded.Add(lower[1]);
                    return true;
                }
            }
        }

        // The second family is tried only if no case above returned. Here the lower group's top
        // point equals the upper group's bottom point, and one of the two equal cards is dropped.
        // Example: lower 4,5 and upper 5,7; dropping one 5 leaves 4,5,_,7.
        if (lower.Count == 2 && upper.Count == 2)
        {
            if (lower[0].m_point + 1 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 2)
            {
                if (lower[1].m_point == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[1].m_point;
                    mergedSt.m_mergedCardNum = 4;
                    mergedSt.m_cardsDiscarded.Add(lower[1]);
                    return true;
                }
            }
            // Example: lower 4,6 and upper 6,7. Dropping one 6 leaves 4,_,6,7.
            if (lower[0].m_point + 2 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 3)
            {
                if (lower[1].m_point == upper[0].m_point && upper[0].m_point + 1 == upper[1].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[1].m_point;
                    mergedSt.m_mergedCardNum = 4;
                    mergedSt.m_cardsDiscarded.Add(lower[1]);
                    return true;
                }
            }
        }
        else if (lower.Count == 2 && upper.Count == 3)
        {
            // Example: lower 4,5 and upper 5,7,8. Dropping one 5 leaves 4,5,_,7,8.
            if (lower[0].m_point + 1 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 2)
            {
                if (lower[1].m_point == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point && upper[1].m_point + 1 == upper[2].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[2].m_point;
                    mergedSt.m_mergedCardNum = 5;
                    mergedSt.m_cardsDiscarded.Add(lower[1]);
                    return true;
                }
            }
        }
        else if (lower.Count == 3 && upper.Count == 2)
        {
            // Example: lower 4,5,7 and upper 7,8. Dropping the upper 7 leaves 4,5,_,7,8.
            if (lower[0].m_point + 1 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 2)
            {
                if (lower[1].m_point + 2 == lower[2].m_point && lower[2].m_point == upper[0].m_point && upper[0].m_point + 1 == upper[1].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[1].m_point;
                    mergedSt.m_mergedCardNum = 5;
                    mergedSt.m_cardsDiscarded.Add(upper[0]);
                    return true;
                }
            }
            // Example: lower 4,6,7 and upper 7,9. Dropping 4 and the lower 7 leaves 6,7,_,9.
            if (lower[0].m_point + 2 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 3)
            {
                if (lower[1].m_point + 1 == lower[2].m_point && lower[2].m_point == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[1].m_point;
                    mergedSt.m_mergedCardNum = 4;
                    mergedSt.m_cardsDiscarded.Add(lower[0]);
                    mergedSt.m_cardsDiscarded.Add(lower[2]);
                    return true;
                }
            }
        }
        else if (lower.Count == 3 && upper.Count == 3)
        {
            // Example: lower 4,6,7 and upper 7,9,10. Dropping 4 and the lower 7 leaves 6,7,_,9,10.
            if (lower[0].m_point + 2 == lower[1].m_point || lower[0].m_point == 14 && lower[1].m_point == 3)
            {
                if (lower[1].m_point + 1 == lower[2].m_point && lower[2].m_point == upper[0].m_point && upper[0].m_point + 2 == upper[1].m_point && upper[1].m_point + 1 == upper[2].m_point)
                {
                    mergedSt = new AjustStraightMergeStruct();
                    mergedSt.m_color = color;
                    mergedSt.m_maxPoint = upper[2].m_point;
                    mergedSt.m_mergedCardNum = 5;
                    mergedSt.m_cardsDiscarded.Add(lower[0]);
                    mergedSt.m_cardsDiscarded.Add(lower[2]);
                    return true;
                }
            }
        }
        // No pattern fits, so mergedSt stays null.
        return false;
    }

    /// <summary>
    /// Scans one suit's groups from the last down and records each possible fusion. A group of 5 or
    /// more is recorded on its own with m_index2 -1. Any other group is tried with every earlier
    /// unused group through _tryMerge2Groups. Both indexes of a recorded merge are marked used so
    /// later pairs skip them. Returns the list's total count, which includes entries present before
    /// the call.
    /// </summary>
    private int _check2GroupsCanMerged(int color, List<CardGroup> stGroups, int jokerPoint, List<AjustStraightMergeStruct> ajustMergeStraigtSts)
    {
        if (stGroups == null || ajustMergeStraigtSts == null)
        {
            return 0;
        }
        List<Poker> sortBuffer1 = new List<Poker>();
        List<Poker> sortBuffer2 = new List<Poker>();
        List<int> usedIndexes = new List<int>();
        for (int i = stGroups.Count - 1; i >= 0; i--)
        {
            if (usedIndexes.Contains(i))
            {
                continue;
            }
            CardGroup group = stGroups[i];
            if (group.m_cards.Count >= 5)
            {
                AjustStraightMergeStruct merged = new AjustStraightMergeStruct();
                merged.m_color = color;
                merged.m_maxPoint = _getMaxPoint(group.m_cards, jokerPoint);
                merged.m_mergedCardNum = 5;
                merged.m_index1 = i;
                merged.m_index2 = -1;
                ajustMergeStraigtSts.Add(merged);
                usedIndexes.Add(i);
            }
            else
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    if (usedIndexes.Contains(j))
                    {
                        continue;
                    }
                    CardGroup otherGroup = stGroups[j];
                    AjustStraightMergeStruct merged = null;
                    bool canMerge = _tryMerge2Groups(color, group, otherGroup, jokerPoint, sortBuffer1, sortBuffer2, out merged);
                    if (canMerge && merged != null)
                    {
                        merged.m_index1 = i;
                        merged.m_index2 = j;
                        ajustMergeStraigtSts.Add(merged);
                        usedIndexes.Add(i);
                        usedIndexes.Add(j);
                    }
                }
            }
        }
        return ajustMergeStraigtSts.Count;
    }

    /// <summary>
    /// Runs _check2GroupsCanMerged on one suit's pre-straights.
    /// </summary>
    private int _check2GroupsInPreStraightCanMerged(int color, CalcBestCardStruct calcSt, int jokerPoint, List<AjustStraightMergeStruct> ajustMergeStraigtSts)
    {
        if (calcSt == null || ajustMergeStraigtSts == null)
        {
            return 0;
        }
        List<CardGroup> groups = calcSt.m_preStraightGroups;
        return _check2GroupsCanMerged(color, groups, jokerPoint, ajustMergeStraigtSts);
    }

    /// <summary>
    /// Fuses adjacent pre-straights of one suit whose combined cards still read as a run, while the
    /// adjust list has entries. An end card one point apart is dropped into the singles, the freed
    /// slot is refilled from the adjust list, and the scan restarts. Example: 3,5,P and 6,7,P read
    /// as a run with two jokers; the real cards 3,5,6,7 show 3 two below 5, so 3 becomes a single
    /// and the next group becomes 5,6,7,P. Returns the number of fusions.
    /// </summary>
    private int _adjustPreStraights(CalcBestCardStruct calcSt, Poker tmpJoker, int jokerPoint)
    {
        int adjusted = 0;
        if (calcSt == null)
        {
            return adjusted;
        }
        List<CardGroup> groups = calcSt.m_preStraightGroups;
        List<Poker> singleCards = calcSt.m_nonePreStraightCards;
        List<CardGroup> adjustGroups = calcSt.m_adjustPreStraights;
        if (adjustGroups.Count <= 0)
        {
            return adjusted;
        }
        List<Poker> buffer = new List<Poker>();
        int idx = 0;
        int loops = 0;
        // The adjustment can shuffle groups and reset idx to 0, so a hard cap of 10 passes ends
        // the loop even if merges keep happening.
        while (groups.Count >= 2 && idx < groups.Count - 1)
        {
            loops++;
            if (loops > 10)
            {
                break;
            }
            if (adjustGroups.Count <= 0)
            {
                break;
            }
            CardGroup current = groups[idx];
            CardGroup next = groups[idx + 1];
            buffer.Clear();
            buffer.AddRange(current.m_cards);
            buffer.AddRange(next.m_cards);
            buffer.Sort(CardComparison);
            // is_cards_straight needs the real cards ascending and of one suit, which the point
            // sort provides here; placeholders count as jokers.
            if (!is_cards_straight(buffer, jokerPoint))
            {
                idx++;
            }
            else
            {
                excludeJokerCard(buffer, jokerPoint);
                buffer.Sort(CardComparison);
                // Fewer than 4 real cards cannot give up an end card and still fill a run.
                if (buffer.Count < 4)
                {
                    idx++;
                }
                else
                {
                    int discardIdx = -1;
                    // After jokers are removed, a one-card gap at either end marks the end card
                    // that is dropped to a single. The placeholder joker then closes the rest.
                    if (buffer[0].m_point + 2 == buffer[1].m_point)
                    {
                        discardIdx = 0;
                    }
                    else if (buffer[buffer.Count - 2].m_point + 2 == buffer[buffer.Count - 1].m_point)
                    {
                        discardIdx = buffer.Count - 1;
                    }
                    if (discardIdx >= 0 && discardIdx < buffer.Count)
                    {
                        singleCards.Add(buffer[discardIdx]);
                        buffer.RemoveAt(discardIdx);
                        next.m_cards.Clear();
                        next.m_cards.AddRange(buffer);
                        next.m_cards.Add(tmpJoker);
                        // current is removed after next has been rebuilt, so next keeps the fused
                        // cards.
                        groups.RemoveAt(idx);
                        // Each merge frees a pre-straight slot, which is refilled from the
                        // adjusted list. The list is then sorted again and scanned from the start.
                        groups.Add(adjustGroups[adjustGroups.Count - 1]);
                        // Re-sorting by each group's top card puts neighbours side by side again
                        // for the restarted scan.
                        _cardGroupsSortByPoint(groups, jokerPoint);
                        adjustGroups.RemoveAt(adjustGroups.Count - 1);
                        idx = 0;
                        adjusted++;
                    }
                    else
                    {
                        idx++;
                    }
                }
            }
        }
        return adjusted;
    }

    /// <summary>
    /// Path for a hand whose jokers number no more than its pre-straights. Every pre-straight gets
    /// one placeholder joker. If jokers are short, singles are attached first and the weakest
    /// surplus pre-straights are set aside. Fusions may bring some of those back, and the ones
    /// still set aside return their real cards to the singles. Example: 4 pre-straights and 2
    /// jokers set 2 aside.
    /// </summary>
    private void _makeBestCardGroupsLessJokers(List<Poker> handCards, Dictionary<int, CalcBestCardStruct> calcCardsDic, List<CardGroup> pureKind3Group, List<CardGroup> pureKind4Group, List<Poker> allJokerCards, int jokerPoint, out CombinationInfo outComb)
    {
        int preStraightNum = 0;
        for (int color = 1; color <= 4; color++)
        {
            preStraightNum += calcCardsDic[color].m_preStraightGroups.Count;
        }
        if (allJokerCards.Count > preStraightNum)
        {
            outComb = null;
            return;
        }
        // This placeholder has color 0 and point 15, so is_joker treats it as a joker. It reserves
        // one slot per pre-straight until _makeBestCardComb swaps in real jokers.
        Poker tmpJoker = new Poker((byte)0, (byte)15);
        for (int color = 1; color <= 4; color++)
        {
            _fillTmpJokerCard(calcCardsDic[color], tmpJoker, 1);
        }
        // When there are fewer jokers than pre-straights, reduceNum is the number of pre-straights
        // that cannot get a joker. The smallest of them are moved to the adjust list.
        int reduceNum = preStraightNum - allJokerCards.Count;
        if (reduceNum > 0)
        {
            for (int color = 1; color <= 4; color++)
            {
                // Each call attaches at most one single per pre-straight, so two calls let a group
                // take up to two singles before the weakest are set aside.
                _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
                _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
            }
            // After this call, reduceNum pre-straights sit in the adjust lists.
            _reducePreStraights(calcCardsDic, jokerPoint, reduceNum);
            for (int color = 1; color <= 4; color++)
            {
                // Fusions can pull pre-straights back from the adjust lists into play.
                _adjustPreStraights(calcCardsDic[color], tmpJoker, jokerPoint);
            }
            for (int color = 1; color <= 4; color++)
            {
                CalcBestCardStruct calcSt = calcCardsDic[color];
                List<Poker> singleCards = calcSt.m_nonePreStraightCards;
                List<CardGroup> adjustGroups = calcSt.m_adjustPreStraights;
                for (int i = 0; i < adjustGroups.Count; i++)
                {
                    // Pre-straights that could not be used give their real cards back to the
                    // singles. Their placeholder jokers are discarded.
                    excludeJokerCard(adjustGroups[i].m_cards, jokerPoint);
                    singleCards.AddRange(adjustGroups[i].m_cards);
                }
                adjustGroups.Clear();
                singleCards.Sort(CardComparison);
                // Singles returned from the adjust lists get two more chances to join a straight.
                _tryAttachSingleCardToStraight(calcSt, jokerPoint);
                _tryAttachSingleCardToStraight(calcSt, jokerPoint);
            }
        }
        outComb = new CombinationInfo();
        // _makeBestCardComb replaces each placeholder with a real joker in order and builds the
        // final groups and score.
        _makeBestCardComb(handCards, calcCardsDic, pureKind3Group, pureKind4Group, allJokerCards, jokerPoint, outComb);
    }

    /// <summary>
    /// Splits one pure set of three into three same-suit pairs, each made of a set card and a
    /// single within two points of it, and returns whether a set was split. The result reflects the
    /// last set examined, so an empty set list returns false.
    /// </summary>
    private bool _tryMatch3Single3Joker3Kind(Dictionary<int, CalcBestCardStruct> calcCardsDic, List<CardGroup> pureKind3Group)
    {
        // The three pair groups are reused for each set tried. They are added only when every card
        // of that set found a partner.
        CardGroup[] newGroups = new CardGroup[3];
        newGroups[0] = new CardGroup();
        newGroups[1] = new CardGroup();
        newGroups[2] = new CardGroup();
        bool matched = false;
        for (int kindIdx = 0; kindIdx < pureKind3Group.Count; kindIdx++)
        {
            matched = true;
            CardGroup kindGroup = pureKind3Group[kindIdx];
            if (kindGroup.m_cards.Count != 3)
            {
                matched = false;
            }
            else
            {
                for (int i = 0; i < newGroups.Length; i++)
                {
                    newGroups[i].m_cards.Clear();
                }
                // Each card of the kind needs a same-suit single within two points. If any card
                // has none, the kind is left untouched.
                for (int cardIdx = 0; cardIdx < kindGroup.m_cards.Count; cardIdx++)
                {
                    Poker card = kindGroup.m_cards[cardIdx];
                    if (card == null || !card.is_valid_card())
                    {
                        matched = false;
                        break;
                    }
                    bool found = false;
                    // Singles are searched from the end of the suit's list, and the first one
                    // within two points wins.
                    List<Poker> singleCards = calcCardsDic[card.m_color].m_nonePreStraightCards;
                    for (int i = singleCards.Count - 1; i >= 0; i--)
                    {
                        found = _isCardsPreStraight(singleCards[i], card);
                        if (found)
                        {
                            newGroups[cardIdx].m_cards.Add(singleCards[i]);
                            newGroups[cardIdx].m_cards.Add(card);
                            break;
                        }
                    }
                    if (!found)
                    {
                        matched = false;
                        break;
                    }
                }
                if (matched)
                {
                    for (int cardIdx = 0; cardIdx < kindGroup.m_cards.Count; cardIdx++)
                    {
                        Poker card = kindGroup.m_cards[cardIdx];
                        CalcBestCardStruct calcSt = calcCardsDic[card.m_color];
                        List<Poker> singleCards = calcSt.m_nonePreStraightCards;
                        for (int i = singleCards.Count - 1; i >= 0; i--)
                        {
                            if (singleCards[i] != null && ReferenceEquals(singleCards[i], newGroups[cardIdx].m_cards[0]))
                            {
                                // This removes the matched single from the singles list, so it
                                // sits only in the new pair.
                                singleCards.RemoveAt(i);
                                break;
                            }
                        }
                        newGroups[cardIdx].m_cards.Sort(CardComparison);
                        calcSt.m_preStraightGroups.Add(newGroups[cardIdx]);
                    }
                    // Only the first kind that fits is split, so exactly three jokers are spent.
                    pureKind3Group.RemoveAt(kindIdx);
                    break;
                }
            }
        }
        return matched;
    }

    /// <summary>
    /// Takes one card from each four-card set that has a nearby single of its suit, pairing them
    /// into a new pre-straight at one joker each. It stops at leftJokerNum and returns the jokers
    /// spent.
    /// </summary>
    private int _tryMatch1Single1Joker4Kind(Dictionary<int, CalcBestCardStruct> calcCardsDic, List<CardGroup> pureKind4Group, int leftJokerNum)
    {
        int usedJokers = 0;
        for (int kindIdx = 0; kindIdx < pureKind4Group.Count; kindIdx++)
        {
            // The cap is checked before each set, so no more than leftJokerNum jokers are spent.
            if (leftJokerNum <= usedJokers)
            {
                break;
            }
            CardGroup kindGroup = pureKind4Group[kindIdx];
            if (kindGroup == null || kindGroup.m_cards.Count != 4)
            {
                continue;
            }
            for (int cardIdx = 0; cardIdx < kindGroup.m_cards.Count; cardIdx++)
            {
                Poker card = kindGroup.m_cards[cardIdx];
                if (card == null || !card.is_valid_card())
                {
                    continue;
                }
                bool found = false;
                CalcBestCardStruct calcSt = calcCardsDic[card.m_color];
                List<Poker> singleCards = calcSt.m_nonePreStraightCards;
                for (int i = 0; i < singleCards.Count; i++)
                {
                    found = _isCardsPreStraight(singleCards[i], card);
                    if (found)
                    {
                        CardGroup newGroup = new CardGroup();
                        newGroup.m_cards.Add(card);
                        newGroup.m_cards.Add(singleCards[i]);
                        newGroup.m_cards.Sort(CardComparison);
                        calcSt.m_preStraightGroups.Add(newGroup);
                        // One card leaves a four of a kind, which stays a valid three of a kind,
                        // and pairs with a single into a new pre-straight. This costs one joker.
                        kindGroup.m_cards.RemoveAt(cardIdx);
                        singleCards.RemoveAt(i);
                        usedJokers++;
                        break;
                    }
                }
                // At most one card is taken from each four of a kind.
                if (found)
                {
                    break;
                }
            }
        }
        return usedJokers;
    }

    /// <summary>
    /// Attaches singles to same-suit pre-straights with a two-point gap, one joker each, up to
    /// leftJokerNum, and returns the jokers spent. Singles and groups are both walked from the end,
    /// and a single joins at most one group.
    /// </summary>
    private int _tryAttach1Single1JokerToPreStraight(Dictionary<int, CalcBestCardStruct> calcCardsDic, int jokerPoint, int leftJokerNum)
    {
        int usedJokers = 0;
        for (int color = 1; color <= 4; color++)
        {
            CalcBestCardStruct calcSt = calcCardsDic[color];
            List<Poker> singleCards = calcSt.m_nonePreStraightCards;
            List<CardGroup> groups = calcSt.m_preStraightGroups;
            if (singleCards.Count <= 0 || groups.Count <= 0)
            {
                continue;
            }
            if (leftJokerNum <= usedJokers)
            {
                break;
            }
            for (int i = singleCards.Count - 1; i >= 0; i--)
            {
                if (leftJokerNum <= usedJokers)
                {
                    break;
                }
                for (int j = groups.Count - 1; j >= 0; j--)
                {
                    if (leftJokerNum <= usedJokers)
                    {
                        break;
                    }
                    CardGroup group = groups[j];
                    // Sorting first lets _tryAttachSingleCardToPreStraight read the ends of the
                    // group.
                    group.m_cards.Sort(CardComparison);
                    if (_tryAttachSingleCardToPreStraight(group.m_cards, singleCards[i], jokerPoint))
                    {
                        // Removing at i is safe inside the backward loop because the later
                        // positions were already visited.
                        singleCards.RemoveAt(i);
                        usedJokers++;
                        break;
                    }
                }
            }
        }
        return usedJokers;
    }

    /// <summary>
    /// Turns the last single of each suit into a new run of the single plus two placeholder jokers,
    /// at two jokers per run. Runs are created while leftJokerNum exceeds the jokers spent plus 2,
    /// with at most one new run per suit. Returns the jokers spent.
    /// </summary>
    private int _tryMake1Single2JokerToPreStraight(Dictionary<int, CalcBestCardStruct> calcCardsDic, int jokerPoint, int leftJokerNum)
    {
        int usedJokers = 0;
        for (int color = 1; color <= 4; color++)
        {
            CalcBestCardStruct calcSt = calcCardsDic[color];
            List<Poker> singleCards = calcSt.m_nonePreStraightCards;
            List<CardGroup> groups = calcSt.m_preStraightGroups;
            if (singleCards.Count <= 0)
            {
                continue;
            }
            // Each new run needs two jokers. The check uses <= usedJokers + 2, so the loop stops
            // with at least two unused jokers still in hand.
            if (leftJokerNum <= usedJokers + 2)
            {
                break;
            }
            int last = singleCards.Count - 1;
            if (last >= 0)
            {
                Poker tmpJoker = new Poker((byte)0, (byte)15);
                CardGroup newGroup = new CardGroup();
                newGroup.m_cards.Add(singleCards[last]);
                newGroup.m_cards.Add(tmpJoker);
                // The same placeholder instance is added twice. _makeBestCardComb strips both and
                // counts them as two joker slots.
                newGroup.m_cards.Add(tmpJoker);
                newGroup.m_type = 1;
                singleCards.RemoveAt(last);
                groups.Add(newGroup);
                usedJokers += 2;
                // Other singles of the suit may now extend the new run.
                _tryAttachSingleCardToStraight(calcSt, jokerPoint);
            }
        }
        return usedJokers;
    }

    /// <summary>
    /// Builds the final arrangement. For each suit in order 1 to 4, each pre-straight's joker slots
    /// are filled with real jokers from allJokerCards in order, and its groups are added. Then come
    /// the pure sets, then one invalid group holding the unused jokers and all singles. Example: 3
    /// jokers and groups needing 1, 1 and 2 slots: the first two take one joker each, the third
    /// would need 4 in total and keeps only its real cards, and the last joker goes to the invalid
    /// group.
    /// </summary>
    private void _makeBestCardComb(List<Poker> handCards, Dictionary<int, CalcBestCardStruct> calcCardsDic, List<CardGroup> pureKind3Group, List<CardGroup> pureKind4Group, List<Poker> allJokerCards, int jokerPoint, CombinationInfo outComb)
    {
        if (outComb == null)
        {
            return;
        }
        int usedJokers = 0;
        for (int color = 1; color <= 4; color++)
        {
            CalcBestCardStruct calcSt = calcCardsDic[color];
            for (int i = 0; i < calcSt.m_preStraightGroups.Count; i++)
            {
                CardGroup group = calcSt.m_preStraightGroups[i];
                int jokerSlots = 0;
                for (int j = group.m_cards.Count - 1; j >= 0; j--)
                {
                    if (is_joker(group.m_cards[j], jokerPoint))
                    {
                        // Placeholder and real jokers are stripped first and counted as slots,
                        // then refilled from allJokerCards in order. This keeps each real joker in
                        // exactly one group.
                        group.m_cards.RemoveAt(j);
                        jokerSlots++;
                    }
                }
                // The slots are filled only when every one of them can be covered. Otherwise the
                // group keeps its real cards without jokers, and the jokers not used stay in the
                // invalid group.
                if (usedJokers >= 0 && usedJokers < allJokerCards.Count && usedJokers + jokerSlots <= allJokerCards.Count)
                {
                    for (int j = usedJokers; j < usedJokers + jokerSlots; j++)
                    {
                        group.m_cards.Add(allJokerCards[j]);
                    }
                    usedJokers += jokerSlots;
                }
            }
            outComb.m_card_group.AddRange(calcSt.m_preStraightGroups);
        }
        List<Poker> leftJokers = null;
        if (usedJokers < allJokerCards.Count)
        {
            // The unused jokers are the tail of allJokerCards from usedJokers on.
            leftJokers = CopyRefToPokerList(allJokerCards, usedJokers, allJokerCards.Count - usedJokers);
        }
        outComb.m_card_group.AddRange(pureKind3Group);
        outComb.m_card_group.AddRange(pureKind4Group);
        CardGroup invalidGroup = new CardGroup();
        invalidGroup.m_type = 0;
        if (leftJokers != null)
        {
            invalidGroup.m_cards.AddRange(leftJokers);
        }
        for (int color = 1; color <= 4; color++)
        {
            invalidGroup.m_cards.AddRange(calcCardsDic[color].m_nonePreStraightCards);
        }
        outComb.m_card_group.Add(invalidGroup);
        // Leftover jokers sit in the invalid group but are subtracted here. The invalid count
        // therefore covers only the unmatched real cards; with 3 singles and 1 leftover joker it
        // is 3.
        outComb.m_invalidCardNum = invalidGroup.m_cards.Count - (allJokerCards.Count - usedJokers);
        // The score is taken over the whole hand, not just the invalid group. Every arrangement of
        // the same hand therefore gets the same score from this path.
        outComb.m_score = caculate_card_score(handCards, jokerPoint);
    }

    /// <summary>
    /// Path for a hand with more jokers than pre-straights; extraJokers is the surplus. It is spent
    /// in a fixed order: splitting a set of three (3 jokers), taking a card from sets of four (1
    /// each), attaching singles to pre-straights (1 each), then starting new runs from singles (2
    /// each), with passes that attach singles to straights in between. Example: 2 pre-straights and
    /// 5 jokers give 3 extra jokers.
    /// </summary>
    private void _makeBestCardGroupsMoreJokers(List<Poker> handCards, Dictionary<int, CalcBestCardStruct> calcCardsDic, List<CardGroup> pureKind3Group, List<CardGroup> pureKind4Group, List<Poker> allJokerCards, int jokerPoint, out CombinationInfo outComb)
    {
        outComb = null;
        int preStraightNum = 0;
        for (int color = 1; color <= 4; color++)
        {
            preStraightNum += calcCardsDic[color].m_preStraightGroups.Count;
        }
        if (allJokerCards.Count <= preStraightNum)
        {
            return;
        }
        int extraJokers = allJokerCards.Count - preStraightNum;
        int usedJokers = 0;
        int singleCount = 0;
        for (int color = 1; color <= 4; color++)
        {
            singleCount += calcCardsDic[color].m_nonePreStraightCards.Count;
        }
        // Three spare jokers can break a pure three of a kind into three suit pairs, each closed
        // by a joker. This is tried only when at least three singles exist.
        if (extraJokers >= 3 && singleCount >= 3 && pureKind3Group.Count > 0)
        {
            if (_tryMatch3Single3Joker3Kind(calcCardsDic, pureKind3Group))
            {
                usedJokers += 3;
            }
            for (int color = 1; color <= 4; color++)
            {
                _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
                _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
            }
        }
        singleCount = 0;
        for (int color = 1; color <= 4; color++)
        {
            singleCount += calcCardsDic[color].m_nonePreStraightCards.Count;
        }
        // The single count is taken again because the set split may have used singles.
        if (extraJokers > usedJokers && singleCount > 0 && pureKind4Group.Count > 0)
        {
            usedJokers += _tryMatch1Single1Joker4Kind(calcCardsDic, pureKind4Group, extraJokers - usedJokers);
        }
        if (extraJokers > usedJokers)
        {
            usedJokers += _tryAttach1Single1JokerToPreStraight(calcCardsDic, jokerPoint, extraJokers - usedJokers);
        }
        for (int color = 1; color <= 4; color++)
        {
            _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
            _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
        }
        if (extraJokers - usedJokers >= 2)
        {
            usedJokers += _tryMake1Single2JokerToPreStraight(calcCardsDic, jokerPoint, extraJokers - usedJokers);
        }
        for (int color = 1; color <= 4; color++)
        {
            _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
            _tryAttachSingleCardToStraight(calcCardsDic[color], jokerPoint);
        }
        outComb = new CombinationInfo();
        _makeBestCardComb(handCards, calcCardsDic, pureKind3Group, pureKind4Group, allJokerCards, jokerPoint, outComb);
    }

    /// <summary>
    /// Returns true when two cards of one suit are 1 or 2 points apart, so one joker can make a run
    /// of three. It also returns true when one card is an ace and the other a 2 or 3, with the ace
    /// read low. Equal points return false. Example: 9 and 7 of a suit give true, while 9 and 6
    /// give false.
    /// </summary>
    private static bool _isCardsPreStraight(Poker card1, Poker card2)
    {
        if (card1 == null || card2 == null)
        {
            return false;
        }
        if (card1.m_color != card2.m_color)
        {
            return false;
        }
        int gap = Math.Abs(card1.m_point - card2.m_point);
        bool result = gap == 1 || gap == 2;
        if (result)
        {
            return true;
        }
        result = card1.m_point == 14 && (card2.m_point == 2 || card2.m_point == 3);
        if (result)
        {
            return true;
        }
        result = card2.m_point == 14 && (card1.m_point == 2 || card1.m_point == 3);
        return result;
    }

    /// <summary>
    /// Adds newCard to destCards when it is exactly two points above the highest real card
    /// (appended) or two below the lowest (inserted at the front), leaving a gap for one joker.
    /// Only the outermost real card on each side is checked. Example: 5,6 with single 8 becomes
    /// 5,6,8, and with single 3 it becomes 3,5,6.
    /// </summary>
    private static bool _tryAttachSingleCardToPreStraight(List<Poker> destCards, Poker newCard, int jokerPoint)
    {
        bool attached = false;
        if (destCards == null || destCards.Count <= 0 || newCard == null)
        {
            return false;
        }
        for (int i = destCards.Count - 1; i >= 0; i--)
        {
            Poker card = destCards[i];
            if (card == null || is_joker(card, jokerPoint))
            {
                continue;
            }
            int gap = newCard.m_point - card.m_point;
            // A single joins at the top only when it sits two above the highest real card, leaving
            // room for one joker. Adjacent cards are handled by _tryAttachSingleCardToStraight.
            attached = card.m_color == newCard.m_color && gap == 2;
            if (attached)
            {
                destCards.Add(newCard);
                return true;
            }
            // Only the last real card is checked, so the loop ends after it.
            break;
        }
        for (int i = 0; i < destCards.Count; i++)
        {
            Poker card = destCards[i];
            if (card == null || is_joker(card, jokerPoint))
            {
                continue;
            }
            int gap = card.m_point - newCard.m_point;
            attached = card.m_color == newCard.m_color && gap == 2;
            if (attached)
            {
                destCards.Insert(0, newCard);
                return true;
            }
            // An ace joins a group starting at 3 as a low ace, leaving room for a joker at 2.
            attached = card.m_color == newCard.m_color && card.m_point == 3 && newCard.m_point == 14;
            if (attached)
            {
                destCards.Insert(0, newCard);
                return true;
            }
            break;
        }
        return attached;
    }

    /// <summary>
    /// Tries each single of the suit on each group, groups from the last and singles from the last;
    /// a group takes at most one single per call. Example: group 5,6,P with single 7 reads 5,6,P,7,
    /// whose real cards 5,6,7 form a run, so 7 stays at the end. A single 4 fails at the end but
    /// works at the front as 4,5,6,P.
    /// </summary>
    private static void _tryAttachSingleCardToStraight(CalcBestCardStruct calcCardsSt, int jokerPoint)
    {
        if (calcCardsSt == null)
        {
            return;
        }
        List<CardGroup> groups = calcCardsSt.m_preStraightGroups;
        List<Poker> singleCards = calcCardsSt.m_nonePreStraightCards;
        // Groups are walked backwards. Nothing is removed from groups, only from the singles list.
        for (int i = groups.Count - 1; i >= 0; i--)
        {
            List<Poker> cards = groups[i].m_cards;
            for (int j = singleCards.Count - 1; j >= 0; j--)
            {
                Poker single = singleCards[j];
                // The single is tried at the end, then at the front. It is kept only where the
                // list still reads as a straight in its current order.
                cards.Add(single);
                if (is_cards_straight(cards, jokerPoint))
                {
                    singleCards.RemoveAt(j);
                    break;
                }
                cards.RemoveAt(cards.Count - 1);
                cards.Insert(0, single);
                if (is_cards_straight(cards, jokerPoint))
                {
                    singleCards.RemoveAt(j);
                    break;
                }
                cards.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Sorts each group's cards by point with jokers moved to the front, then orders the groups
    /// with CardGroupComparison, which reads each group's last card.
    /// </summary>
    private static void _cardGroupsSortByPoint(List<CardGroup> groups, int jokerPoint)
    {
        if (groups == null)
        {
            return;
        }
        for (int i = 0; i < groups.Count; i++)
        {
            CardGroup group = groups[i];
            group.m_cards.Sort(CardComparison);
            for (int j = 0; j < group.m_cards.Count; j++)
            {
                Poker card = group.m_cards[j];
                // Jokers are moved to the front after the point sort. The comparison below then
                // uses the highest real card as the group's last card.
                if (is_joker(card, jokerPoint))
                {
                    group.m_cards.RemoveAt(j);
                    // Moving a card to index 0 shifts the earlier cards right but leaves later
                    // positions unchanged, so the forward scan still visits every card.
                    group.m_cards.Insert(0, card);
                }
            }
        }
        groups.Sort(CardGroupComparison);
    }

    private static int CardGroupComparison(CardGroup leftItem, CardGroup rightItem)
    {
        if (leftItem == null || rightItem == null)
        {
            return 0;
        }
        int result = 0;
        int leftPoint = 0;
        int leftColor = 0;
        if (leftItem.m_cards.Count > 0)
        {
            // Groups are ordered by their last card's point, then by size, then by suit. An empty
            // group sorts as point 0.
            leftPoint = leftItem.m_cards[leftItem.m_cards.Count - 1].m_point;
            leftColor = leftItem.m_cards[leftItem.m_cards.Count - 1].m_color;
        }
        int rightPoint = 0;
        int rightColor = 0;
        if (rightItem.m_cards.Count > 0)
        {
            rightPoint = rightItem.m_cards[rightItem.m_cards.Count - 1].m_point;
            rightColor = rightItem.m_cards[rightItem.m_cards.Count - 1].m_color;
        }
        // Example: groups ending in 7 and 9 put the 7 first. Two groups ending in 9 put the
        // smaller first, and equal sizes are ordered by the suit of the last card.
        if (leftPoint < rightPoint
            || (leftPoint == rightPoint && leftItem.m_cards.Count < rightItem.m_cards.Count)
            || (leftPoint == rightPoint && leftItem.m_cards.Count == rightItem.m_cards.Count && leftColor < rightColor))
        {
            result = -1;
        }
        else if (leftPoint == rightPoint && leftItem.m_cards.Count == rightItem.m_cards.Count && leftColor == rightColor)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Removes jokers and placeholders in place. Walking backwards keeps the unvisited indexes
    /// valid.
    /// </summary>
    private static void excludeJokerCard(List<Poker> cards, int jokerPoint)
    {
        if (cards == null)
        {
            return;
        }
        for (int i = cards.Count - 1; i >= 0; i--)
        {
            if (is_joker(cards[i], jokerPoint))
            {
                cards.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Orders pre-straights by card count, then top real point, then suit, then index, returning 0
    /// only for identical keys. Used to find the weakest pre-straights.
    /// </summary>
    private static int PreStraightComparisonByCardNum(PreStraightSortStruct leftItem, PreStraightSortStruct rightItem)
    {
        int result = 0;
        if (leftItem.m_cardNum < rightItem.m_cardNum
            || (leftItem.m_cardNum == rightItem.m_cardNum && leftItem.m_maxPoint < rightItem.m_maxPoint)
            || (leftItem.m_cardNum == rightItem.m_cardNum && leftItem.m_maxPoint == rightItem.m_maxPoint && leftItem.m_color < rightItem.m_color)
            || (leftItem.m_cardNum == rightItem.m_cardNum && leftItem.m_maxPoint == rightItem.m_maxPoint && leftItem.m_color == rightItem.m_color && leftItem.m_groupIdx < rightItem.m_groupIdx))
        {
            result = -1;
        }
        else if (leftItem.m_cardNum == rightItem.m_cardNum && leftItem.m_maxPoint == rightItem.m_maxPoint && leftItem.m_color == rightItem.m_color && leftItem.m_groupIdx == rightItem.m_groupIdx)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Returns the highest real point, ignoring jokers, placeholders and invalid cards, or 0 when
    /// there is none.
    /// </summary>
    private static int _getMaxPoint(List<Poker> cards, int jokerPoint)
    {
        if (cards == null || cards.Count <= 0)
        {
            return 0;
        }
        int maxPoint = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            Poker card = cards[i];
            if (card != null && card.is_valid_card() && !is_joker(card, jokerPoint) && card.m_point > maxPoint)
            {
                maxPoint = card.m_point;
            }
        }
        return maxPoint;
    }

    /// <summary>
    /// Orders by suit, then by index within the suit, so removals can run from the last entry back.
    /// </summary>
    private static int PreStraightComparisonByIndexInColorGroup(PreStraightSortStruct leftItem, PreStraightSortStruct rightItem)
    {
        int result = 0;
        if (leftItem.m_color < rightItem.m_color || (leftItem.m_color == rightItem.m_color && leftItem.m_groupIdx < rightItem.m_groupIdx))
        {
            result = -1;
        }
        else if (leftItem.m_color == rightItem.m_color && leftItem.m_groupIdx == rightItem.m_groupIdx)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Pairs cards of one suit that are 1 or 2 points apart into two-card groups and leaves the
    /// rest as singles. Example: 3,5,9,10,12: 10 and 12 pair first, the scan restarts and pairs 3
    /// and 5, and 9 stays single, giving groups (3,5) and (10,12). Equal points are never paired.
    /// </summary>
    private void _findPreStraight(List<Poker> cards, List<CardGroup> groups, List<Poker> singleCards)
    {
        if (cards == null || groups == null || singleCards == null)
        {
            return;
        }
        singleCards.AddRange(cards);
        singleCards.Sort(CardComparison);
        int idx = singleCards.Count - 1;
        while (singleCards.Count >= 2 && idx >= 1)
        {
            Poker upper = singleCards[idx];
            Poker lower = singleCards[idx - 1];
            // A gap of 1 or 2 lets one joker complete the pair into a run of three. For example,
            // 5,7 with a joker at 6.
            if (upper.m_point - lower.m_point == 1 || upper.m_point - lower.m_point == 2)
            {
                CardGroup group = new CardGroup();
                group.m_cards.Add(lower);
                group.m_cards.Add(upper);
                // Groups are inserted at the front while the scan moves down. The final list ends
                // up in ascending point order.
                groups.Insert(0, group);
                singleCards.RemoveAt(idx);
                singleCards.RemoveAt(idx - 1);
                // After a pair is removed the scan restarts from the top of the shrunken list, so
                // the highest remaining cards are paired first.
                idx = singleCards.Count - 1;
            }
            else
            {
                idx--;
            }
        }
    }

    /// <summary>
    /// Splits cards into pure sets. The distinct cards of each point form a set of 3 or 4, extra
    /// identical copies are grouped separately, and everything else goes to noneKindCards. A joker
    /// at the front with an empty run is never removed from remaining, so the input must hold no
    /// jokers; _makeBestCardGroupsWithout1Life removes them first.
    /// </summary>
    private void _findPureKindGroup(List<Poker> allCards, List<CardGroup> kind3Group, List<CardGroup> kind4Group, List<Poker> noneKindCards)
    {
        if (allCards == null || allCards.Count <= 0)
        {
            return;
        }
        List<Poker> remaining = new List<Poker>();
        remaining.AddRange(allCards);
        remaining.Sort(CardComparison);
        List<Poker> samePoint = new List<Poker>();
        List<Poker> repeated = new List<Poker>();
        // The condition Count >= 0 always holds. The loop ends only through the break once
        // remaining is empty, after the last run of points is flushed.
        while (remaining.Count >= 0)
        {
            if (remaining.Count > 0)
            {
                Poker card = remaining[0];
                // Cards of equal point collect until the point changes or a joker appears. Both
                // cases fall through to the flush below without consuming the card.
                if (samePoint.Count <= 0 || samePoint[0].m_point == card.m_point)
                {
                    if (!is_joker(card, m_joker_point))
                    {
                        // A second copy of the same card (same suit and point, from a second deck)
                        // goes to repeated. A kind never holds two identical cards.
                        if (is_card_in_group(card, samePoint))
                        {
                            repeated.Add(card);
                        }
                        else
                        {
                            samePoint.Add(card);
                        }
                        remaining.RemoveAt(0);
                        continue;
                    }
                }
            }
            // Groups of 3 or 4 become kinds. Smaller groups, and any group of 5 or more (possible
            // only with duplicates), are handled by _tryAddCardsToKindGroup.
            _tryAddCardsToKindGroup(samePoint, kind3Group, kind4Group, noneKindCards);
            _tryAddCardsToKindGroup(repeated, kind3Group, kind4Group, noneKindCards);
            samePoint.Clear();
            repeated.Clear();
            if (remaining.Count <= 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Turns 3 or 4 cards into a set (type 2) in the matching list; fewer than 3 cards go to
    /// noneKindCards.
    /// </summary>
    private void _tryAddCardsToKindGroup(List<Poker> cards, List<CardGroup> kind3Group, List<CardGroup> kind4Group, List<Poker> noneKindCards)
    {
        if (cards == null)
        {
            return;
        }
        // A group of 5 or more passes this test but matches neither size below. It is then
        // dropped, and its cards go to neither list.
        if (cards.Count >= 3)
        {
            CardGroup group = new CardGroup();
            group.m_cards.AddRange(cards);
            group.m_type = 2;
            if (cards.Count == 3 && kind3Group != null)
            {
                kind3Group.Add(group);
            }
            else if (cards.Count == 4 && kind4Group != null)
            {
                kind4Group.Add(group);
            }
        }
        else if (noneKindCards != null)
        {
            noneKindCards.AddRange(cards);
        }
    }

    /// <summary>
    /// Example: with 4 cards and n of 2, it yields positions (0,1), (0,2), (0,3), (1,2), (1,3) and
    /// (2,3), six lists in all.
    /// </summary>
    private void caculate_all_choices(List<Poker> arr, int start, List<int> index_result, int index, int n, List<List<Poker>> all_combines)
    {
        if (arr == null)
        {
            return;
        }
        int total = arr.Count;
        // This is the standard recursive n-choose-k. index counts down from n to 1 while start
        // rises, so each combination holds increasing positions.
        for (int i = start; i < total - index + 1; i++)
        {
            index_result[index - 1] = i;
            if (index - 1 == 0)
            {
                List<Poker> combine = new List<Poker>();
                // The indexes are read from the last slot down. The cards come out in ascending
                // position order, and index_result[n-1] is the first chosen.
                for (int j = n - 1; j >= 0; j--)
                {
                    combine.Add(arr[index_result[j]]);
                }
                all_combines.Add(combine);
            }
            else
            {
                caculate_all_choices(arr, i + 1, index_result, index - 1, n, all_combines);
            }
        }
    }

    /// <summary>
    /// Checks whether a 14-card hand can be declared and which card to discard. search_all_group
    /// runs with a stop value of 1, so once both lives are placed it ends on the first arrangement
    /// with at most one leftover card. The returned card may be a new Poker with the same suit and
    /// point rather than the hand's object, because some arrangements copy their leftovers by
    /// value. idxInGroups and idxInCards stay -1 when no one-card invalid group is found.
    /// </summary>
    public bool CheckCanDeclare(List<Poker> handCards, int joker_point, out List<CardGroup> groups, out Poker card, out int idxInGroups, out int idxInCards)
    {
        groups = null;
        card = null;
        idxInGroups = -1;
        idxInCards = -1;
        if (handCards == null || handCards.Count != 14)
        {
            return false;
        }
        // This reference copy lets the search work on the same card objects without touching the
        // caller's list.
        List<Poker> cards = CopyRefToPokerList(handCards, 0, handCards.Count);
        m_joker_point = joker_point;
        List<CombinationInfo> combs = null;
        search_all_group(cards, 1, out combs);
        if (combs == null || combs.Count <= 0)
        {
            return false;
        }
        // The last entry is checked because search_all_group returns right after adding the
        // arrangement that met the stop condition.
        CombinationInfo lastComb = combs[combs.Count - 1];
        groups = lastComb.m_card_group;
        if (groups == null)
        {
            return false;
        }
        // One leftover card is the card to discard for a declaration. Its position is the one-card
        // invalid group.
        if (lastComb.m_valid_cards.Count == 1)
        {
            card = lastComb.m_valid_cards[0];
            for (int i = 0; i < groups.Count; i++)
            {
                CardGroup group = groups[i];
                if (group.m_type == 0 && group.m_cards.Count == 1)
                {
                    idxInGroups = i;
                    idxInCards = 0;
                    break;
                }
            }
            return true;
        }
        // No leftovers with a zero score means 14 cards fill valid groups exactly. One card must
        // then be taken from a group of 4 or more.
        if (lastComb.m_score == 0 && lastComb.m_valid_cards.Count <= 0)
        {
            post_valid_group_biggest_card(groups, joker_point, out card, out idxInGroups, out idxInCards);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a declaration for a 13-card hand from search_all_group run with a stop value of 0.
    /// Any other hand size leaves score 0 and card_group null.
    /// </summary>
    public void default_declare(List<Poker> hand_card, int joker_point, out int score, out List<CardGroup> card_group)
    {
        score = 0;
        card_group = null;
        if (hand_card == null || hand_card.Count != 13)
        {
            return;
        }
        List<Poker> cards = CopyRefToPokerList(hand_card, 0, hand_card.Count);
        m_joker_point = joker_point;
        List<CombinationInfo> combs = null;
        search_all_group(cards, 0, out combs);
        if (combs == null || combs.Count <= 0)
        {
            return;
        }
        CombinationInfo lastComb = combs[combs.Count - 1];
        // A zero score on the last entry means search_all_group stopped on a complete arrangement.
        // Otherwise the lowest-scoring arrangement is taken, keeping the first one on a tie.
        if (lastComb.m_score == 0)
        {
            card_group = lastComb.m_card_group;
            score = lastComb.m_score;
            return;
        }
        CombinationInfo bestComb = combs[0];
        score = bestComb.m_score;
        // The strict < keeps the earliest arrangement among equal scores.
        for (int i = 0; i < combs.Count; i++)
        {
            CombinationInfo comb = combs[i];
            if (comb.m_score < score)
            {
                bestComb = comb;
                score = bestComb.m_score;
            }
        }
        card_group = bestComb.m_card_group;
    }

    /// <summary>
    /// Picks the arrangement to keep and the card to discard. Arrangements from search_all_group
    /// are sorted by lives and leftovers. Among those tied with the first, a lower score wins, and
    /// equal scores are settled group by group with _groupComparison. With no leftovers, the
    /// discard comes from a group of 4 or more; otherwise it is the leftover least related to the
    /// others. The card's position is then looked up in the chosen arrangement.
    /// </summary>
    public void post_best_card(List<Poker> hand_card, int joker_point, out CombinationInfo outComb, out Poker card, out int idxInGroups, out int idxInCards)
    {
        outComb = null;
        card = null;
        idxInGroups = -1;
        idxInCards = -1;
        if (hand_card == null)
        {
            return;
        }
        List<Poker> cards = CopyRefToPokerList(hand_card, 0, hand_card.Count);
        m_joker_point = joker_point;
        List<CombinationInfo> combs = null;
        // A stop value of 0 makes the search end on the first complete arrangement with no
        // leftovers.
        search_all_group(cards, 0, out combs);
        if (combs == null || combs.Count <= 0)
        {
            return;
        }
        // After sorting, arrangements with a first life come first, then those with a second life,
        // then those with fewer leftover cards.
        combs.Sort(sort_combine_func);
        CombinationInfo bestComb = combs[0];
        if (bestComb.m_valid_cards.Count <= 0)
        {
            post_valid_group_biggest_card(bestComb.m_card_group, joker_point, out card, out idxInGroups, out idxInCards);
            outComb = bestComb;
            return;
        }
        post_less_relation_card(bestComb.m_valid_cards, joker_point, out card);
        if (card == null)
        {
            // With no discard candidate, the first card of the copied hand is used. The group and
            // card indexes stay at -1.
            card = cards[0];
            return;
        }
        for (int i = 1; i < combs.Count; i++)
        {
            CombinationInfo comb = combs[i];
            // Only the run of arrangements that tie with the best on both lives and leftover count
            // is compared further.
            if (bestComb.m_is_has_firtlife != comb.m_is_has_firtlife || bestComb.m_is_has_secondelife != comb.m_is_has_secondelife || bestComb.m_valid_cards.Count != comb.m_valid_cards.Count)
            {
                break;
            }
            if (comb.m_valid_cards.Count <= 0)
            {
                post_valid_group_biggest_card(comb.m_card_group, joker_point, out card, out idxInGroups, out idxInCards);
                outComb = comb;
                return;
            }
            Poker discard = null;
            post_less_relation_card(comb.m_valid_cards, joker_point, out discard);
            if (discard == null)
            {
                card = cards[0];
                return;
            }
            // A lower score replaces the best and its discard. On an equal score the groups are
            // compared in order, and the discard follows the chosen arrangement.
            if (bestComb.m_score > comb.m_score)
            {
                // After a replacement bestComb is comb itself, so the equal-score check that
                // follows compares identical groups and changes nothing.
                bestComb = comb;
                card = discard;
            }
            if (bestComb.m_score == comb.m_score)
            {
                // Only as many groups as the shorter arrangement holds are compared.
                int count = bestComb.m_card_group.Count <= comb.m_card_group.Count ? bestComb.m_card_group.Count : comb.m_card_group.Count;
                for (int j = 0; j < count; j++)
                {
                    int compare = _groupComparison(bestComb.m_card_group[j], comb.m_card_group[j], joker_point);
                    if (compare == 0)
                    {
                        continue;
                    }
                    // A positive result means the best's group sorts after comb's, so comb takes
                    // over. The first differing group decides.
                    if (compare > 0)
                    {
                        bestComb = comb;
                        card = discard;
                    }
                    break;
                }
            }
        }
        if (bestComb == null || card == null)
        {
            return;
        }
        outComb = bestComb;
        // The discard's position is looked up only in invalid groups. A card that appears in both
        // a valid and an invalid group resolves to the invalid copy.
        for (int i = 0; i < outComb.m_card_group.Count; i++)
        {
            CardGroup group = outComb.m_card_group[i];
            if (group.m_type == 0 && group.m_cards.Count > 0)
            {
                for (int j = 0; j < group.m_cards.Count; j++)
                {
                    if (group.m_cards[j].isEqual(card))
                    {
                        idxInGroups = i;
                        idxInCards = j;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares two groups by their first real card (suit, then point, via CardCompareByColor),
    /// then by size, then by how many jokers lead the group. A group of only jokers has a null
    /// first card and sorts after one with a real card. Example: J,5♥,6♥ against 5♥,6♥,7♥ has the
    /// same first real card and size, so the leading joker's index of 1 makes the first group sort
    /// later.
    /// </summary>
    private int _groupComparison(CardGroup leftGroup, CardGroup rightGroup, int jokerPoint)
    {
        Poker leftCard = null;
        int leftIndex = 0;
        int rightIndex = 0;
        for (int i = 0; i < leftGroup.m_cards.Count; i++)
        {
            if (is_joker(leftGroup.m_cards[i], jokerPoint))
            {
                continue;
            }
            leftIndex = i;
            leftCard = leftGroup.m_cards[i];
            break;
        }
        Poker rightCard = null;
        for (int i = 0; i < rightGroup.m_cards.Count; i++)
        {
            if (is_joker(rightGroup.m_cards[i], jokerPoint))
            {
                continue;
            }
            rightIndex = i;
            rightCard = rightGroup.m_cards[i];
            break;
        }
        int result = CardCompareByColor(leftCard, rightCard);
        if (result == 0)
        {
            result = _compareTwoNum(leftGroup.m_cards.Count, rightGroup.m_cards.Count);
            if (result == 0)
            {
                result = _compareTwoNum(leftIndex, rightIndex);
            }
        }
        return result;
    }

    /// <summary>
    /// Three-way comparison that returns -1, 0 or 1.
    /// </summary>
    private int _compareTwoNum(int leftNum, int rightNum)
    {
        if (leftNum == rightNum)
        {
            return 0;
        }
        if (leftNum > rightNum)
        {
            return 1;
        }
        return -1;
    }

    private Poker _getPokerInGroupNotJoker(CardGroup group, Poker jokerPoker)
    {
        Poker result = null;
        for (int i = 0; i < group.m_cards.Count; i++)
        {
            Poker card = group.m_cards[i];
            if (is_joker(card, jokerPoker.m_point))
            {
                continue;
            }
        }
        return result;
    }

    /// <summary>
    /// Chooses the leftover card least connected to the others. Cards are sorted by point, jokers
    /// are skipped, and each card gets a relation degree from caculate_cards_relation. The lowest
    /// degree wins, and ties go to the higher penalty.
    /// </summary>
    private void post_less_relation_card(List<Poker> hand_card, int joker_point, out Poker card)
    {
        card = null;
        if (hand_card == null || hand_card.Count <= 0)
        {
            return;
        }
        List<Poker> cards = CopyRefToPokerList(hand_card, 0, hand_card.Count);
        cards.Sort(CardComparison);
        List<CardRelation> relations = new List<CardRelation>();
        List<CardRelation> repeatRelations = new List<CardRelation>();
        for (int i = 0; i < cards.Count; i++)
        {
            Poker current = cards[i];
            if (is_joker(current, joker_point))
            {
                continue;
            }
            CardRelation relation = new CardRelation();
            relation.m_card = current;
            relation.m_relate_degree = 0;
            int next = i + 1;
            if (next >= cards.Count)
            {
                relations.Add(relation);
                break;
            }
            // Two identical cards next to each other in sorted order get -1 and are scored among
            // themselves. A duplicate is therefore more likely to be discarded.
            if (cards[next].isEqual(current))
            {
                relation.m_relate_degree = -1;
                // A card lands here only when the card after it is identical, so the last copy in
                // a run of identical cards stays in relations.
                repeatRelations.Add(relation);
            }
            else
            {
                relations.Add(relation);
            }
        }
        // A hand of only jokers yields no relations. The highest card after sorting is discarded.
        if (relations.Count <= 0)
        {
            card = cards[cards.Count - 1];
            return;
        }
        // Repeats are scored only among themselves, starting from -1, and then join the main list
        // for the minimum search.
        caculate_cards_relation(relations);
        caculate_cards_relation(repeatRelations);
        relations.AddRange(repeatRelations);
        CardRelation least = relations[0];
        for (int i = 1; i < relations.Count; i++)
        {
            CardRelation relation = relations[i];
            // The card least connected to its neighbours is discarded. On a tie, the card with the
            // higher penalty score is discarded.
            if (relation.m_relate_degree < least.m_relate_degree)
            {
                least = relation;
            }
            else if (relation.m_relate_degree == least.m_relate_degree && relation.m_card.get_score(joker_point) > least.m_card.get_score(joker_point))
            {
                least = relation;
            }
        }
        card = least.m_card;
    }

    /// <summary>
    /// Lists arrangements of all_cards into card_combs. Each pure run is tried as the first life,
    /// then each run that fits the rest as the second life, then runs and sets from what is left as
    /// third and fourth groups; at each level an arrangement with the leftovers as an invalid group
    /// is recorded. Once both lives are placed, a valid_card_num_stop of 0 or more ends the search
    /// at the first complete arrangement or at one with at most that many leftovers. m_joker_point
    /// must be set first, and the joker fields are overwritten.
    /// </summary>
    public void search_all_group(List<Poker> all_cards, int valid_card_num_stop, out List<CombinationInfo> card_combs)
    {
        card_combs = new List<CombinationInfo>();
        List<CardGroup> straightGroups = new List<CardGroup>();
        List<CardGroup> pureGroups = new List<CardGroup>();
        List<Poker> jokerCards = new List<Poker>();
        search_joker_cards(all_cards, jokerCards, m_joker_point);
        List<List<Poker>> jokerCombines = new List<List<Poker>>();
        caculate_all_cards_combines(jokerCards, 1, jokerCards.Count, jokerCombines);
        m_joker_cards.Clear();
        m_joker_cards.AddRange(jokerCards);
        m_joker_combines.Clear();
        m_joker_combines.AddRange(jokerCombines);
        // Runs are listed with the joker subsets just stored, so the list includes joker-filled
        // runs.
        search_straight_flush(all_cards, straightGroups);
        search_pure_straight_flush(straightGroups, pureGroups);
        // Without a pure straight no first life exists. The whole hand is then one invalid group
        // scored in full.
        if (pureGroups.Count <= 0)
        {
            CombinationInfo comb = new CombinationInfo();
            comb.m_valid_cards.AddRange(all_cards);
            CardGroup leftGroup = new CardGroup();
            gen_valid_card_group(all_cards, leftGroup, out comb.m_score);
            comb.m_card_group.Add(leftGroup);
            card_combs.Add(comb);
            return;
        }
        for (int pureIdx = 0; pureIdx < pureGroups.Count; pureIdx++)
        {
            CardGroup firstLife = pureGroups[pureIdx];
            List<Poker> restCards = null;
            // Removing the life takes one equal card per group card from the hand, jokers
            // included.
            remove_cards(firstLife, all_cards, out restCards);
            List<Poker> restJokers = null;
            // Jokers used by the first life are removed from the pool passed down. The second-life
            // step starts from what is left.
            remove_cards(firstLife, jokerCards, out restJokers);
            if (restCards == null || restCards.Count <= 0)
            {
                continue;
            }
            List<CardGroup> secondCandidates = new List<CardGroup>();
            // Second-life candidates are the listed runs that fit entirely in the remaining cards.
            remove_card_group(restCards, straightGroups, secondCandidates);
            if (secondCandidates.Count <= 0)
            {
                CombinationInfo comb = new CombinationInfo();
                comb.m_is_has_firtlife = true;
                // Leftovers are copied by value here, so m_valid_cards holds new Poker objects,
                // unlike in the AddRange branches below.
                comb.m_valid_cards = CopyValueToPokerList(restCards);
                CardGroup leftGroup = new CardGroup();
                gen_valid_card_group(restCards, leftGroup, out comb.m_score);
                comb.m_card_group.Add(firstLife);
                comb.m_card_group.Add(leftGroup);
                card_combs.Add(comb);
                continue;
            }
            for (int secondIdx = 0; secondIdx < secondCandidates.Count; secondIdx++)
            {
                CardGroup secondLife = secondCandidates[secondIdx];
                List<Poker> restAfterSecond = null;
                remove_cards(secondLife, restCards, out restAfterSecond);
                List<Poker> jokersAfterSecond = null;
                remove_cards(secondLife, restJokers, out jokersAfterSecond);
                if (restAfterSecond == null || restAfterSecond.Count <= 0)
                {
                    CombinationInfo comb = new CombinationInfo();
                    comb.m_is_has_firtlife = true;
                    comb.m_is_has_secondelife = true;
                    comb.m_card_group.Add(firstLife);
                    comb.m_card_group.Add(secondLife);
                    card_combs.Add(comb);
                    // A stop value of zero or more ends the search on the first complete
                    // arrangement with no leftovers. A negative value enumerates everything.
                    if (valid_card_num_stop >= 0)
                    {
                        return;
                    }
                    continue;
                }
                // The joker pool and its combinations are rebuilt only when the second-life group
                // consumed jokers. Later straight and kind searches then cannot reuse them.
                if (!isPokerListEqual(m_joker_cards, jokersAfterSecond))
                {
                    m_joker_cards.Clear();
                    m_joker_combines.Clear();
                    if (jokersAfterSecond != null)
                    {
                        m_joker_cards.AddRange(jokersAfterSecond);
                        caculate_all_cards_combines(jokersAfterSecond, 1, jokersAfterSecond.Count, m_joker_combines);
                    }
                }
                List<CardGroup> otherGroups = new List<CardGroup>();
                // Third-level candidates are the runs and sets from the cards left after both
                // lives, in one list.
                search_straight_flush(restAfterSecond, otherGroups);
                search_three_of_kind(restAfterSecond, otherGroups);
                if (otherGroups.Count <= 0)
                {
                    CombinationInfo comb = new CombinationInfo();
                    comb.m_is_has_firtlife = true;
                    comb.m_is_has_secondelife = true;
                    comb.m_valid_cards.AddRange(restAfterSecond);
                    CardGroup leftGroup = new CardGroup();
                    gen_valid_card_group(restAfterSecond, leftGroup, out comb.m_score);
                    comb.m_card_group.Add(firstLife);
                    comb.m_card_group.Add(secondLife);
                    comb.m_card_group.Add(leftGroup);
                    card_combs.Add(comb);
                    // A stop value is also met when the leftovers are no more than it.
                    // CheckCanDeclare passes 1, so 14 cards with one spare card to discard count
                    // as declarable.
                    if (valid_card_num_stop >= 0 && valid_card_num_stop >= restAfterSecond.Count)
                    {
                        return;
                    }
                    continue;
                }
                for (int thirdIdx = 0; thirdIdx < otherGroups.Count; thirdIdx++)
                {
                    CardGroup thirdGroup = otherGroups[thirdIdx];
                    List<Poker> restAfterThird = null;
                    remove_cards(thirdGroup, restAfterSecond, out restAfterThird);
                    if (restAfterThird == null || restAfterThird.Count <= 0)
                    {
                        CombinationInfo comb = new CombinationInfo();
                        comb.m_is_has_firtlife = true;
                        comb.m_is_has_secondelife = true;
                        comb.m_card_group.Add(firstLife);
                        comb.m_card_group.Add(secondLife);
                        comb.m_card_group.Add(thirdGroup);
                        card_combs.Add(comb);
                        if (valid_card_num_stop >= 0)
                        {
                            return;
                        }
                        continue;
                    }
                    List<CardGroup> fourthCandidates = new List<CardGroup>();
                    // Fourth-level candidates come from the same list, limited to groups that
                    // still fit after the third group.
                    remove_card_group(restAfterThird, otherGroups, fourthCandidates);
                    if (fourthCandidates.Count <= 0)
                    {
                        CombinationInfo comb = new CombinationInfo();
                        comb.m_is_has_firtlife = true;
                        comb.m_is_has_secondelife = true;
                        comb.m_valid_cards = CopyValueToPokerList(restAfterThird);
                        CardGroup leftGroup = new CardGroup();
                        gen_valid_card_group(restAfterThird, leftGroup, out comb.m_score);
                        comb.m_card_group.Add(firstLife);
                        comb.m_card_group.Add(secondLife);
                        comb.m_card_group.Add(thirdGroup);
                        comb.m_card_group.Add(leftGroup);
                        card_combs.Add(comb);
                        if (valid_card_num_stop >= 0 && valid_card_num_stop >= restAfterThird.Count)
                        {
                            return;
                        }
                        continue;
                    }
                    for (int fourthIdx = 0; fourthIdx < fourthCandidates.Count; fourthIdx++)
                    {
                        CardGroup fourthGroup = fourthCandidates[fourthIdx];
                        List<Poker> restAfterFourth = null;
                        remove_cards(fourthGroup, restAfterThird, out restAfterFourth);
                        if (restAfterFourth == null || restAfterFourth.Count <= 0)
                        {
                            CombinationInfo comb = new CombinationInfo();
                            comb.m_is_has_firtlife = true;
                            comb.m_is_has_secondelife = true;
                            comb.m_card_group.Add(firstLife);
                            comb.m_card_group.Add(secondLife);
                            comb.m_card_group.Add(thirdGroup);
                            comb.m_card_group.Add(fourthGroup);
                            card_combs.Add(comb);
                            if (valid_card_num_stop >= 0)
                            {
                                return;
                            }
                        }
                        else
                        {
                            // Four groups leaving 1 or 2 cards count as a near-complete
                            // arrangement. Three or more leftovers are skipped, since another
                            // group could still form from them.
                            if (restAfterFourth.Count <= 0 || restAfterFourth.Count >= 3)
                            {
                                continue;
                            }
                            CombinationInfo comb = new CombinationInfo();
                            comb.m_is_has_firtlife = true;
                            comb.m_is_has_secondelife = true;
                            comb.m_valid_cards.AddRange(restAfterFourth);
                            CardGroup leftGroup = new CardGroup();
                            gen_valid_card_group(restAfterFourth, leftGroup, out comb.m_score);
                            comb.m_card_group.Add(firstLife);
                            comb.m_card_group.Add(secondLife);
                            comb.m_card_group.Add(thirdGroup);
                            comb.m_card_group.Add(fourthGroup);
                            comb.m_card_group.Add(leftGroup);
                            card_combs.Add(comb);
                            if (valid_card_num_stop >= 0 && valid_card_num_stop >= restAfterFourth.Count)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lists sets among all_cards into card_group. Cards are sorted by point, distinct cards of
    /// each point are collected into a run, and identical copies go to repeated. Each run of at
    /// least two cards is then expanded by search_three_of_kind_i.
    /// </summary>
    private void search_three_of_kind(List<Poker> all_cards, List<CardGroup> card_group)
    {
        List<Poker> remaining = CopyRefToPokerList(all_cards, 0, all_cards.Count);
        remaining.Sort(CardComparison);
        List<Poker> samePoint = new List<Poker>();
        List<Poker> repeated = new List<Poker>();
        // Unlike _findPureKindGroup, this version takes the card that breaks the run as the start
        // of the next run. Each card is therefore looked at once.
        while (remaining.Count > 0)
        {
            if (samePoint.Count <= 0 || samePoint[0].m_point == remaining[0].m_point)
            {
                // A joker that arrives while samePoint matches still falls through. It then starts
                // a new samePoint run of its own and may be grouped with later cards.
                if (!is_joker(remaining[0], m_joker_point))
                {
                    if (is_card_in_group(remaining[0], samePoint))
                    {
                        repeated.Add(remaining[0]);
                    }
                    else
                    {
                        samePoint.Add(remaining[0]);
                    }
                    remaining.RemoveAt(0);
                    continue;
                }
            }
            // A pair is enough here because search_three_of_kind_select_n fills the rest with
            // joker combinations.
            if (samePoint.Count >= 2)
            {
                search_three_of_kind_i(samePoint, repeated, card_group);
            }
            samePoint.Clear();
            samePoint.Add(remaining[0]);
            remaining.RemoveAt(0);
            repeated.Clear();
        }
        if (samePoint.Count >= 2)
        {
            search_three_of_kind_i(samePoint, repeated, card_group);
        }
    }

    /// <summary>
    /// Adds joker-filled runs for a set of real cards. For each joker count from the minimum needed
    /// up to all jokers, each joker subset of that size from m_joker_combines is appended, and the
    /// group is sorted and typed as a run. Example: 5♥,7♥ with jokers J1 and J2 needs 1 joker, so
    /// it yields 5,7,J1, then 5,7,J2, then 5,7,J1,J2.
    /// </summary>
    private void combine_with_joker_card(List<Poker> all_cards, List<CardGroup> card_group)
    {
        int minJokers = 0;
        int maxJokers = 0;
        to_straight_fill_joker_num(all_cards, out minJokers, out maxJokers);
        // A minimum of zero here means either no joker is needed or not enough jokers exist.
        // to_straight_fill_joker_num forces at least one needed gap, so zero always means too few
        // jokers.
        if (minJokers == 0)
        {
            return;
        }
        for (int jokerNum = minJokers; jokerNum <= maxJokers; jokerNum++)
        {
            for (int i = 0; i < m_joker_combines.Count; i++)
            {
                List<Poker> jokers = m_joker_combines[i];
                if (jokers.Count != jokerNum)
                {
                    continue;
                }
                CardGroup group = new CardGroup();
                group.m_cards.AddRange(all_cards);
                group.m_cards.AddRange(jokers);
                group.m_cards.Sort(CardComparison);
                group.m_type = 1;
                card_group.Add(group);
            }
        }
    }

    /// <summary>
    /// Tries every select_n-card combination of one suit's distinct cards as a run. Pure
    /// combinations are added as they are, and every combination also gets joker-filled versions.
    /// Combinations keep the input order, which is ascending by point, and the gap counting relies
    /// on that.
    /// </summary>
    private void search_straight_flush_select_n(List<Poker> all_cards, int select_n, List<CardGroup> card_group)
    {
        if (select_n < 1 || select_n > 14)
        {
            return;
        }
        if (all_cards == null || all_cards.Count < select_n)
        {
            return;
        }
        List<List<Poker>> combines = new List<List<Poker>>();
        List<Poker> cards = CopyRefToPokerList(all_cards, 0, all_cards.Count);
        select_card_combine(cards, select_n, combines);
        for (int i = 0; i < combines.Count; i++)
        {
            List<Poker> combine = combines[i];
            if (is_cards_pure_straight(combine))
            {
                CardGroup group = new CardGroup();
                group.m_cards.AddRange(combine);
                group.m_type = 1;
                card_group.Add(group);
            }
            combine_with_joker_card(combine, card_group);
            // When the top card is an ace, a copy of the combine is made with the ace moved to the
            // front. Joker fills are then also tried with the ace low, e.g. A,2,4 plus a joker.
            if (combine.Count > 1 && combine[combine.Count - 1].m_point == 14)
            {
                // aceLow starts as [A] plus the whole combine, then drops its trailing ace. The
                // result is A,x,y,... with the same cards.
                List<Poker> aceLow = new List<Poker>();
                aceLow.Add(combine[combine.Count - 1]);
                aceLow.AddRange(combine);
                if (aceLow.Count > 0)
                {
                    aceLow.RemoveAt(aceLow.Count - 1);
                }
                combine_with_joker_card(aceLow, card_group);
            }
        }
    }

    /// <summary>
    /// Adds sets built from select_n cards of one point: combinations of 3 or 4 cards on their own,
    /// and every combination with each joker subset appended. The cards are value copies, so these
    /// groups do not hold the hand's objects.
    /// </summary>
    private void search_three_of_kind_select_n(List<Poker> all_cards, int select_n, List<CardGroup> card_group)
    {
        if (select_n < 2 || select_n > 4)
        {
            return;
        }
        if (all_cards == null || all_cards.Count < select_n)
        {
            return;
        }
        List<List<Poker>> combines = new List<List<Poker>>();
        List<Poker> cards = CopyValueToPokerList(all_cards);
        select_card_combine(cards, select_n, combines);
        for (int i = 0; i < combines.Count; i++)
        {
            List<Poker> combine = combines[i];
            // Sets of 2 real cards are stored only with jokers added. A bare pair is never emitted
            // as a group.
            if (combine.Count > 2)
            {
                CardGroup group = new CardGroup();
                group.m_cards.AddRange(combine);
                group.m_type = 2;
                card_group.Add(group);
            }
            // Every joker combination is appended, including ones that push a group past 4 cards.
            // is_cards_three_of_kind rejects those later when declaring.
            for (int j = 0; j < m_joker_combines.Count; j++)
            {
                List<Poker> jokers = m_joker_combines[j];
                CardGroup group = new CardGroup();
                group.m_cards.AddRange(combine);
                group.m_cards.AddRange(jokers);
                group.m_type = 2;
                card_group.Add(group);
            }
        }
    }

    /// <summary>
    /// Expands one point's cards into sets: 2 to 4 distinct cards with or without jokers, and 3 or
    /// 4 identical copies from repeated without jokers.
    /// </summary>
    private void search_three_of_kind_i(List<Poker> all_cards, List<Poker> reteat_card, List<CardGroup> card_group)
    {
        for (int n = 2; n <= 4; n++)
        {
            search_three_of_kind_select_n(all_cards, n, card_group);
        }
        List<List<Poker>> combines = new List<List<Poker>>();
        List<Poker> repeatCards = CopyValueToPokerList(reteat_card);
        for (int n = 3; n <= 4; n++)
        {
            combines.Clear();
            select_card_combine(repeatCards, n, combines);
            for (int i = 0; i < combines.Count; i++)
            {
                CardGroup group = new CardGroup();
                group.m_cards.AddRange(combines[i]);
                group.m_type = 2;
                card_group.Add(group);
            }
        }
    }

    private void select_card_combine(List<Poker> all_cards, int select_n, List<List<Poker>> all_combines)
    {
        if (all_cards == null || all_cards.Count <= 0 || select_n > all_cards.Count)
        {
            return;
        }
        List<int> indexResult = new List<int>();
        // The slot list must be sized to select_n before the recursion, because
        // caculate_all_choices writes by index rather than adding.
        indexResult.AddRange(Enumerable.Repeat(0, select_n));
        caculate_all_choices(all_cards, 0, indexResult, select_n, select_n, all_combines);
    }

    /// <summary>
    /// Fills card_group, which is expected to be empty, with all_cards as an invalid group (type
    /// 0).
    /// </summary>
    private void gen_valid_card_group(List<Poker> all_cards, CardGroup card_group, out int score)
    {
        card_group.m_cards.AddRange(all_cards);
        card_group.m_type = 0;
        // The invalid group's score is the sum of penalty points, with jokers scored through
        // get_score.
        score = caculate_card_score(all_cards, m_joker_point);
    }

    /// <summary>
    /// Lists candidate runs into card_group. Cards are split by suit, each suit is sorted by point
    /// with jokers and repeated points set aside, and search_straight_flush_i tries the rest. Joker
    /// subsets of 3 or more are also added as runs of their own. Example: hearts 5,5,6,7 give flush
    /// cards 5,6,7 and a repeated 5.
    /// </summary>
    private void search_straight_flush(List<Poker> all_cards, List<CardGroup> card_group)
    {
        if (all_cards == null || card_group == null)
        {
            return;
        }
        Dictionary<byte, List<Poker>> cardsByColor = new Dictionary<byte, List<Poker>>();
        for (int i = 0; i < all_cards.Count; i++)
        {
            Poker card = all_cards[i];
            if (card == null)
            {
                continue;
            }
            List<Poker> colorCards = null;
            bool found = cardsByColor.TryGetValue(card.m_color, out colorCards);
            if (!found || colorCards == null)
            {
                colorCards = new List<Poker>();
                cardsByColor[card.m_color] = colorCards;
            }
            colorCards.Add(card);
        }
        foreach (KeyValuePair<byte, List<Poker>> pair in cardsByColor)
        {
            List<Poker> sorted = CopyRefToPokerList(pair.Value, 0, pair.Value.Count);
            sorted.Sort(CardComparison);
            List<Poker> flushCards = new List<Poker>();
            List<Poker> repeated = new List<Poker>();
            for (int i = 0; i < sorted.Count; i++)
            {
                Poker card = sorted[i];
                // Cards at the joker point are left out of the suit lists; they take part only
                // through the joker subsets.
                if (!is_joker(card, m_joker_point))
                {
                    if (flushCards.Count <= 0)
                    {
                        flushCards.Add(card);
                    }
                    else if (flushCards[flushCards.Count - 1].m_point == card.m_point)
                    {
                        repeated.Add(card);
                    }
                    else
                    {
                        flushCards.Add(card);
                    }
                }
            }
            search_straight_flush_i(flushCards, repeated, card_group);
        }
        // Three or more jokers alone form a straight group of their own.
        for (int i = 0; i < m_joker_combines.Count; i++)
        {
            List<Poker> jokers = m_joker_combines[i];
            if (jokers.Count < 3)
            {
                continue;
            }
            CardGroup group = new CardGroup();
            group.m_cards.AddRange(jokers);
            group.m_type = 1;
            card_group.Add(group);
        }
    }

    private void search_straight_flush_i(List<Poker> flush_cards, List<Poker> reteat_card, List<CardGroup> card_group)
    {
        // The upper bound counts jokers, but select_n cannot exceed flush_cards.Count.
        // select_card_combine returns nothing for larger sizes, so those extra iterations add no
        // groups.
        for (int n = 1; n <= flush_cards.Count + m_joker_cards.Count; n++)
        {
            search_straight_flush_select_n(flush_cards, n, card_group);
        }
        List<List<Poker>> combines = new List<List<Poker>>();
        List<Poker> repeatCards = CopyRefToPokerList(reteat_card, 0, reteat_card.Count);
        // Identical copies are tried alone and count only when they form a pure run by themselves.
        for (int n = 1; n <= reteat_card.Count; n++)
        {
            combines.Clear();
            select_card_combine(repeatCards, n, combines);
            for (int i = 0; i < combines.Count; i++)
            {
                List<Poker> combine = combines[i];
                if (is_cards_pure_straight(combine))
                {
                    CardGroup group = new CardGroup();
                    group.m_cards.AddRange(combine);
                    group.m_type = 1;
                    card_group.Add(group);
                }
            }
        }
    }

    /// <summary>
    /// Computes how many jokers a combination of real cards, ascending by point, can take to become
    /// a run. min_num fills every missing point and pads short runs to 3, and max_num adds all
    /// spare jokers; both are 0 when the jokers do not suffice. Example: 5,8 has 2 gaps and length
    /// 4, so with 3 jokers the minimum is 2 and the maximum 3.
    /// </summary>
    private void to_straight_fill_joker_num(List<Poker> cards, out int min_num, out int max_num)
    {
        min_num = 0;
        max_num = 0;
        if (cards == null || cards.Count <= 0)
        {
            return;
        }
        int gaps = 0;
        Poker previous = cards[0];
        for (int i = 1; i < cards.Count; i++)
        {
            Poker current = cards[i];
            if (previous.m_point == 14)
            {
                // An ace as the previous card is read as point 1. The gap to the next card is then
                // current - 2; for example A then 3 gives one gap.
                gaps += current.m_point - 1 - 1;
            }
            else
            {
                gaps += current.m_point - previous.m_point - 1;
            }
            previous = current;
        }
        int jokerCount = m_joker_cards.Count;
        int length = cards.Count + gaps;
        // Runs shorter than 3 are padded with jokers. A single card needs 2 jokers and two
        // adjacent cards need 1.
        if (length < 3)
        {
            gaps += 3 - length;
            length = 3;
        }
        // A run that is already complete still asks for one joker. Combinations holding only real
        // cards are emitted by the pure-straight check, not here.
        if (gaps == 0)
        {
            gaps = 1;
        }
        if (gaps > jokerCount)
        {
            min_num = 0;
            max_num = 0;
            return;
        }
        jokerCount -= gaps;
        min_num = gaps;
        // The range runs from the jokers needed to fill gaps up to all available jokers. For
        // example, 3 needed gaps with 5 jokers gives min 3 and max 5.
        max_num = gaps + jokerCount;
    }

    /// <summary>
    /// Keeps the groups that are pure runs when a sorted copy is checked. The original group
    /// objects are added, in their own card order.
    /// </summary>
    private void search_pure_straight_flush(List<CardGroup> card_group, List<CardGroup> pure_group)
    {
        List<Poker> buffer = new List<Poker>();
        for (int i = 0; i < card_group.Count; i++)
        {
            CardGroup group = card_group[i];
            buffer.Clear();
            buffer.AddRange(group.m_cards);
            buffer.Sort(CardComparison);
            if (is_cards_pure_straight(buffer))
            {
                pure_group.Add(group);
            }
        }
    }

    /// <summary>
    /// Returns a copy of all_cards with one equal card removed for each card of one_group. Group
    /// cards that are not found are skipped, so callers compare counts to see whether the whole
    /// group fit. Null inputs give null, and an empty all_cards gives an empty list.
    /// </summary>
    private void remove_cards(CardGroup one_group, List<Poker> all_cards, out List<Poker> out_cards)
    {
        out_cards = null;
        if (one_group == null || all_cards == null)
        {
            return;
        }
        out_cards = new List<Poker>();
        out_cards.AddRange(all_cards);
        if (out_cards.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < one_group.m_cards.Count; i++)
        {
            Poker card = one_group.m_cards[i];
            for (int j = 0; j < out_cards.Count; j++)
            {
                if (out_cards[j].isEqual(card))
                {
                    out_cards.RemoveAt(j);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same as the CardGroup overload, for a plain list of selected cards.
    /// </summary>
    private void remove_cards(List<Poker> selectedCards, List<Poker> all_cards, out List<Poker> out_cards)
    {
        out_cards = null;
        if (selectedCards == null || all_cards == null)
        {
            return;
        }
        out_cards = new List<Poker>();
        out_cards.AddRange(all_cards);
        if (out_cards.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < selectedCards.Count; i++)
        {
            Poker card = selectedCards[i];
            for (int j = 0; j < out_cards.Count; j++)
            {
                if (out_cards[j].isEqual(card))
                {
                    out_cards.RemoveAt(j);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Copies into out_group each group whose cards can all be matched one-to-one against
    /// all_cards.
    /// </summary>
    private void remove_card_group(List<Poker> all_cards, List<CardGroup> card_group, List<CardGroup> out_group)
    {
        if (all_cards == null || card_group == null || out_group == null)
        {
            return;
        }
        for (int i = 0; i < card_group.Count; i++)
        {
            CardGroup group = card_group[i];
            // A group larger than the remaining cards cannot fit and is skipped early.
            if (group.m_cards.Count > all_cards.Count)
            {
                continue;
            }
            // Each group card consumes one matching hand card, so a group needing two identical
            // cards requires both in the hand.
            bool contained = true;
            List<Poker> remaining = CopyRefToPokerList(all_cards, 0, all_cards.Count);
            if (remaining == null)
            {
                continue;
            }
            for (int j = 0; j < group.m_cards.Count; j++)
            {
                Poker card = group.m_cards[j];
                int foundIdx = -1;
                for (int k = 0; k < remaining.Count; k++)
                {
                    if (card.isEqual(remaining[k]))
                    {
                        foundIdx = k;
                        break;
                    }
                }
                if (foundIdx < 0 || foundIdx >= remaining.Count)
                {
                    contained = false;
                    break;
                }
                remaining.RemoveAt(foundIdx);
            }
            if (contained)
            {
                out_group.Add(group);
            }
        }
    }

    /// <summary>
    /// Appends to out_combines without clearing it. Example: 3 jokers with sizes 1 to 3 give 3+3+1
    /// = 7 subsets.
    /// </summary>
    private void caculate_all_cards_combines(List<Poker> all_cards, int min_select, int max_select, List<List<Poker>> out_combines)
    {
        if (all_cards == null || all_cards.Count <= 0)
        {
            return;
        }
        // This builds every joker subset from size min_select up to max_select.
        for (int n = min_select; n <= max_select; n++)
        {
            select_card_combine(all_cards, n, out_combines);
        }
    }

    /// <summary>
    /// Checks that the groups of a declaration that did not finish are allowed, and sums the
    /// penalty of its invalid groups into score. Runs and sets must be valid, and a run is allowed
    /// only when a pure run is present. The pure test reads each group in its stored order, so a
    /// pure run counts only if its cards are kept ascending. On false, score holds whatever had
    /// been summed so far.
    /// </summary>
    public bool check_lose_declare(List<CardGroup> groups, int joker_point, out int score)
    {
        int pureStraightNum = 0;
        int straightNum = 0;
        score = 0;
        foreach (CardGroup group in groups)
        {
            if (group.m_type == 1)
            {
                if (IsUnorderedCardsStraight(group.m_cards, joker_point))
                {
                    straightNum++;
                }
                else
                {
                    // One invalid straight rejects the whole declaration.
                    return false;
                }
                if (is_cards_pure_straight(group.m_cards))
                {
                    pureStraightNum++;
                }
            }
        }
        foreach (CardGroup group in groups)
        {
            if (group.m_type == 0)
            {
                score = score + caculate_card_score(group.m_cards, joker_point);
            }
            else if (group.m_type == 1)
            {
                if (pureStraightNum < 1)
                {
                    return false;
                }
            }
            else if (group.m_type == 2)
            {
                // A set counts only with one pure straight and at least two straights in total.
                if (pureStraightNum < 1 || straightNum < 2)
                {
                    return false;
                }
                if (!is_cards_three_of_kind(group.m_cards, joker_point))
                {
                    return false;
                }
            }
            else
            {
                // Any group type other than 0, 1 or 2 rejects the declaration.
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true when every group is a valid run or set, none is invalid, and there is at least
    /// one pure run among at least two runs. As in check_lose_declare, the pure test uses each
    /// group's stored order.
    /// </summary>
    public bool is_groups_declare(List<CardGroup> groups, int joker_point)
    {
        int pureStraightNum = 0;
        int straightNum = 0;
        foreach (CardGroup group in groups)
        {
            if (group.m_type == 0)
            {
                return false;
            }
            if (group.m_type == 1)
            {
                if (IsUnorderedCardsStraight(group.m_cards, joker_point))
                {
                    straightNum++;
                }
                else
                {
                    return false;
                }
                if (is_cards_pure_straight(group.m_cards))
                {
                    pureStraightNum++;
                }
            }
            if (group.m_type == 2 && !is_cards_three_of_kind(group.m_cards, joker_point))
            {
                return false;
            }
        }
        // A declaration needs at least one pure straight among at least two straights.
        if (pureStraightNum < 1 || straightNum < 2)
        {
            return false;
        }
        return true;
    }

    private CombinationInfo _splitCardsToCombOf3Groups(List<Poker> handCards, int idx, int count, CardGroup.ModelType destType)
    {
        // The range [idx, idx+count) must lie inside the hand. Cards before and after it become
        // separate invalid groups.
        if (handCards == null || idx < 0 || idx >= handCards.Count || idx + count > handCards.Count)
        {
            return null;
        }
        CombinationInfo comb = new CombinationInfo();
        if (idx > 0)
        {
            CardGroup headGroup = new CardGroup();
            headGroup.m_type = 0;
            CopyRefToPokerList(handCards, 0, idx, headGroup.m_cards);
            comb.m_card_group.Add(headGroup);
        }
        CardGroup middleGroup = new CardGroup();
        middleGroup.m_type = (int)destType;
        CopyRefToPokerList(handCards, idx, count, middleGroup.m_cards);
        comb.m_card_group.Add(middleGroup);
        if (idx + count < handCards.Count)
        {
            CardGroup tailGroup = new CardGroup();
            tailGroup.m_type = 0;
            int tailStart = idx + count;
            CopyRefToPokerList(handCards, tailStart, handCards.Count - tailStart, tailGroup.m_cards);
            comb.m_card_group.Add(tailGroup);
        }
        return comb;
    }

    /// <summary>
    /// Appends comb to the list for cardNum, creating that list on first use.
    /// </summary>
    private void _addCombToDic(Dictionary<int, List<CombinationInfo>> dic, int cardNum, CombinationInfo comb)
    {
        if (dic == null || comb == null)
        {
            return;
        }
        List<CombinationInfo> combs = null;
        bool found = dic.TryGetValue(cardNum, out combs);
        if (!found || combs == null)
        {
            combs = new List<CombinationInfo>();
            dic[cardNum] = combs;
        }
        combs.Add(comb);
    }

    /// <summary>
    /// Tests every window of 3 or more consecutive hand cards. Pure runs go into pureStraightCombs,
    /// and until the first pure run is found, other runs go into straightCombs. Each hit becomes a
    /// split of the hand into head, run and tail, keyed by window size. Windows are value copies
    /// sorted for the test, so the hand is not reordered.
    /// </summary>
    private void _findStraightCombs(List<Poker> handCards, int jokerPoint, out int straightNum, out int pureStraightNum, out Dictionary<int, List<CombinationInfo>> straightCombs, out Dictionary<int, List<CombinationInfo>> pureStraightCombs)
    {
        straightNum = 0;
        pureStraightNum = 0;
        straightCombs = new Dictionary<int, List<CombinationInfo>>();
        pureStraightCombs = new Dictionary<int, List<CombinationInfo>>();
        if (handCards == null)
        {
            return;
        }
        int total = handCards.Count;
        // Every contiguous window of 3 or more cards, in the hand's current order, is tested. The
        // hand order therefore affects the results.
        for (int size = 3; size <= total; size++)
        {
            for (int start = 0; start <= total - size; start++)
            {
                List<Poker> cards = CopyValueToPokerList(handCards, start, size);
                cards.Sort(CardComparison);
                if (is_cards_pure_straight(cards))
                {
                    pureStraightNum = pureStraightNum + 1;
                    CombinationInfo comb = _splitCardsToCombOf3Groups(handCards, start, size, CardGroup.ModelType.GROUP_STAIGHT);
                    comb.m_is_has_firtlife = true;
                    _addCombToDic(pureStraightCombs, size, comb);
                }
                else if (pureStraightNum <= 0)
                {
                    if (IsUnorderedCardsStraight(cards, jokerPoint))
                    {
                        straightNum = straightNum + 1;
                        CombinationInfo comb = _splitCardsToCombOf3Groups(handCards, start, size, CardGroup.ModelType.GROUP_STAIGHT);
                        comb.m_is_has_firtlife = false;
                        _addCombToDic(straightCombs, size, comb);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same windowing for sets of exactly 3 or 4 consecutive cards. The set test does not
    /// depend on order, so windows are not sorted.
    /// </summary>
    private void _findThreeOfKindCombs(List<Poker> handCards, int jokerPoint, out int threeOfKindNum, out Dictionary<int, List<CombinationInfo>> threeOfKindCombs)
    {
        threeOfKindNum = 0;
        threeOfKindCombs = new Dictionary<int, List<CombinationInfo>>();
        if (handCards == null)
        {
            return;
        }
        int total = handCards.Count;
        // Sets use windows of exactly 3 or 4 cards.
        for (int size = 3; size <= total && size <= 4; size++)
        {
            for (int start = 0; start <= total - size; start++)
            {
                List<Poker> cards = CopyRefToPokerList(handCards, start, size);
                if (!is_cards_three_of_kind(cards, jokerPoint))
                {
                    continue;
                }
                threeOfKindNum = threeOfKindNum + 1;
                CombinationInfo comb = _splitCardsToCombOf3Groups(handCards, start, size, CardGroup.ModelType.GROUP_THREE_KIND);
                _addCombToDic(threeOfKindCombs, size, comb);
            }
        }
    }

    /// <summary>
    /// Lists every way to cut cards[startIndex .. startIndex+count) into consecutive invalid
    /// groups; count cards give 2^(count-1) ways. Example: a,b,c gives [a][b][c], [ab][c], [abc]
    /// and [a][bc]. The same lastGroup and tailGroup objects are added to every entry they extend,
    /// so the results share group instances.
    /// </summary>
    private List<CombinationInfo> _genAllCombsOfSeqCards(List<Poker> cards, int startIndex, int count)
    {
        if (cards == null || startIndex < 0 || startIndex >= cards.Count || count <= 0 || startIndex + count > cards.Count)
        {
            return null;
        }
        if (count == 1)
        {
            CardGroup singleGroup = new CardGroup();
            singleGroup.m_type = 0;
            CopyRefToPokerList(cards, startIndex, count, singleGroup.m_cards);
            CombinationInfo singleComb = new CombinationInfo();
            singleComb.m_card_group.Add(singleGroup);
            return new List<CombinationInfo> { singleComb };
        }
        List<CombinationInfo> result = _genAllCombsOfSeqCards(cards, startIndex, count - 1);
        if (result == null)
        {
            return null;
        }
        CardGroup lastGroup = new CardGroup();
        lastGroup.m_type = 0;
        CopyRefToPokerList(cards, startIndex + count - 1, 1, lastGroup.m_cards);
        for (int i = 0; i < result.Count; i++)
        {
            result[i].m_card_group.Add(lastGroup);
        }
        CardGroup wholeGroup = new CardGroup();
        wholeGroup.m_type = 0;
        CopyRefToPokerList(cards, startIndex, count, wholeGroup.m_cards);
        CombinationInfo wholeComb = new CombinationInfo();
        wholeComb.m_card_group.Add(wholeGroup);
        result.Add(wholeComb);
        // Splits are made for every head length from 1 to count-2. Together with the single-card
        // and whole-group cases, this lists every way to cut the sequence into consecutive pieces.
        for (int headCount = 1; headCount < count - 1; headCount++)
        {
            List<CombinationInfo> headCombs = _genAllCombsOfSeqCards(cards, startIndex, headCount);
            if (headCombs == null)
            {
                continue;
            }
            CardGroup tailGroup = new CardGroup();
            tailGroup.m_type = 0;
            CopyRefToPokerList(cards, startIndex + headCount, count - headCount, tailGroup.m_cards);
            for (int i = 0; i < headCombs.Count; i++)
            {
                headCombs[i].m_card_group.Add(tailGroup);
            }
            result.AddRange(headCombs);
        }
        return result;
    }

    /// <summary>
    /// Expands a head/run/tail split into every arrangement in which the head and tail are cut into
    /// consecutive invalid pieces while the run stays whole; the run's position is recorded as the
    /// life index. A one-group split passes through, and a two-group split expands only its invalid
    /// side. Example: a 4-card head and a 6-card tail give 8 × 32 = 256 arrangements.
    /// </summary>
    private void _genAllCombsOf3Groups(CombinationInfo comb, List<CombinationInfo> resultCombs)
    {
        if (comb == null || comb.m_card_group == null || comb.m_card_group.Count <= 0 || resultCombs == null)
        {
            return;
        }
        if (comb.m_card_group.Count == 1)
        {
            resultCombs.Add(comb);
            return;
        }
        if (comb.m_card_group.Count == 2)
        {
            CardGroup firstGroup = comb.m_card_group[0];
            CardGroup secondGroup = comb.m_card_group[1];
            if (firstGroup == null || secondGroup == null)
            {
                resultCombs.Add(comb);
                return;
            }
            if (secondGroup.m_type != 0)
            {
                List<CombinationInfo> headCombs = null;
                if (firstGroup.m_cards != null)
                {
                    headCombs = _genAllCombsOfSeqCards(firstGroup.m_cards, 0, firstGroup.m_cards.Count);
                }
                if (headCombs == null)
                {
                    resultCombs.Add(comb);
                }
                else
                {
                    for (int i = 0; i < headCombs.Count; i++)
                    {
                        headCombs[i].m_card_group.Add(secondGroup);
                        headCombs[i].m_is_has_firtlife = comb.m_is_has_firtlife;
                        headCombs[i].m_is_has_secondelife = comb.m_is_has_secondelife;
                        if (comb.m_is_has_firtlife)
                        {
                            // The run is the last group, after the head's pieces.
                            headCombs[i].m_firstlife_index = headCombs[i].m_card_group.Count - 1;
                        }
                        else if (comb.m_is_has_secondelife)
                        {
                            headCombs[i].m_secondlife_index = headCombs[i].m_card_group.Count - 1;
                        }
                    }
                    resultCombs.AddRange(headCombs);
                }
            }
            else if (firstGroup.m_type != 0)
            {
                List<CombinationInfo> tailCombs = null;
                if (secondGroup.m_cards != null)
                {
                    tailCombs = _genAllCombsOfSeqCards(secondGroup.m_cards, 0, secondGroup.m_cards.Count);
                }
                if (tailCombs == null)
                {
                    resultCombs.Add(comb);
                }
                else
                {
                    for (int i = 0; i < tailCombs.Count; i++)
                    {
                        tailCombs[i].m_card_group.Insert(0, firstGroup);
                        tailCombs[i].m_is_has_firtlife = comb.m_is_has_firtlife;
                        tailCombs[i].m_is_has_secondelife = comb.m_is_has_secondelife;
                        if (comb.m_is_has_firtlife)
                        {
                            tailCombs[i].m_firstlife_index = 0;
                        }
                        else if (comb.m_is_has_secondelife)
                        {
                            tailCombs[i].m_secondlife_index = 0;
                        }
                    }
                    resultCombs.AddRange(tailCombs);
                }
            }
            return;
        }
        CardGroup headGroup = comb.m_card_group[0];
        CardGroup middleGroup = comb.m_card_group[1];
        CardGroup tailGroup = comb.m_card_group[2];
        if (headGroup == null || middleGroup == null || tailGroup == null || headGroup.m_cards == null || middleGroup.m_cards == null || tailGroup.m_cards == null)
        {
            resultCombs.Add(comb);
            return;
        }
        List<CombinationInfo> headList = _genAllCombsOfSeqCards(headGroup.m_cards, 0, headGroup.m_cards.Count);
        List<CombinationInfo> tailList = _genAllCombsOfSeqCards(tailGroup.m_cards, 0, tailGroup.m_cards.Count);
        if (headList == null || headList.Count <= 0 || tailList == null || tailList.Count <= 0)
        {
            resultCombs.Add(comb);
            return;
        }
        for (int i = 0; i < headList.Count; i++)
        {
            for (int j = 0; j < tailList.Count; j++)
            {
                CombinationInfo newComb = new CombinationInfo();
                newComb.m_card_group.AddRange(headList[i].m_card_group);
                newComb.m_card_group.Add(middleGroup);
                newComb.m_card_group.AddRange(tailList[j].m_card_group);
                newComb.m_is_has_firtlife = comb.m_is_has_firtlife;
                newComb.m_is_has_secondelife = comb.m_is_has_secondelife;
                if (comb.m_is_has_firtlife)
                {
                    // The life index is the position of the middle group, right after the pieces
                    // of the head.
                    newComb.m_firstlife_index = headList[i].m_card_group.Count;
                }
                else if (comb.m_is_has_secondelife)
                {
                    newComb.m_secondlife_index = headList[i].m_card_group.Count;
                }
                resultCombs.Add(newComb);
            }
        }
    }

    /// <summary>
    /// Sums the penalty of a group list and counts invalid cards. Lives are free, invalid groups
    /// always count, runs count only without a first life, and sets only without a second life.
    /// Returns -1 for a null or empty list. Example: a first life at 0, an invalid group of 3 cards
    /// and a set, with no second life: the invalid cards and the set are scored, and invalidCardNum
    /// is 3.
    /// </summary>
    public int CalcGroupListScore(List<CardGroup> groups, int jokerPoint, int firstLifeIndex, int secondLifeIndex, out int invalidCardNum)
    {
        invalidCardNum = 0;
        if (groups == null || groups.Count <= 0)
        {
            return -1;
        }
        int score = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            CardGroup group = groups[i];
            if (group == null || group.m_cards == null)
            {
                continue;
            }
            // The groups holding the lives are never scored.
            if (firstLifeIndex == i || secondLifeIndex == i)
            {
                continue;
            }
            if (group.m_type == 0)
            {
                score += caculate_card_score(group.m_cards, jokerPoint);
                invalidCardNum = invalidCardNum + group.m_cards.Count;
            }
            else if (group.m_type == 1)
            {
                // Straights are scored as penalty only when there is no first life.
                if (firstLifeIndex < 0)
                {
                    score += caculate_card_score(group.m_cards, jokerPoint);
                }
            }
            else if (group.m_type == 2)
            {
                // Sets are scored only when there is no second life.
                if (secondLifeIndex < 0)
                {
                    score += caculate_card_score(group.m_cards, jokerPoint);
                }
            }
        }
        return score;
    }

    /// <summary>
    /// Classifies and scores one arrangement in place. The first life comes from the stored index,
    /// or else from the first pure run. Every other group of 3 or more is retyped as a run or set,
    /// and the first qualifying one becomes the second life. Groups of fewer than 3 cards keep
    /// their type. The score and invalid count are stored on the arrangement and returned.
    /// </summary>
    private int _calcCombScore(CombinationInfo inputComb, int jokerPoint, out int invalidCardNum)
    {
        invalidCardNum = 0;
        if (inputComb == null || inputComb.m_card_group == null || inputComb.m_card_group.Count <= 0)
        {
            return -1;
        }
        int firstLifeIndex = -1;
        if (inputComb.m_is_has_firtlife && inputComb.m_firstlife_index >= 0 && inputComb.m_firstlife_index < inputComb.m_card_group.Count)
        {
            firstLifeIndex = inputComb.m_firstlife_index;
        }
        if (firstLifeIndex < 0)
        {
            for (int i = 0; i < inputComb.m_card_group.Count; i++)
            {
                CardGroup group = inputComb.m_card_group[i];
                if (group == null || group.m_cards == null || group.m_cards.Count < 3)
                {
                    continue;
                }
                List<Poker> sorted = CopyRefToPokerList(group.m_cards, 0, group.m_cards.Count);
                sorted.Sort(CardComparison);
                if (is_cards_pure_straight(sorted))
                {
                    // Without a known first life, the first pure run of 3 or more is taken as it.
                    group.m_type = 1;
                    firstLifeIndex = i;
                    inputComb.m_is_has_firtlife = true;
                    inputComb.m_firstlife_index = i;
                    break;
                }
            }
        }
        int secondLifeIndex = -1;
        if (inputComb.m_is_has_secondelife && inputComb.m_secondlife_index >= 0 && inputComb.m_secondlife_index < inputComb.m_card_group.Count)
        {
            secondLifeIndex = inputComb.m_secondlife_index;
        }
        for (int i = 0; i < inputComb.m_card_group.Count; i++)
        {
            CardGroup group = inputComb.m_card_group[i];
            if (group == null || group.m_cards == null || group.m_cards.Count < 3)
            {
                continue;
            }
            if (firstLifeIndex == i || secondLifeIndex == i)
            {
                continue;
            }
            List<Poker> sorted = CopyRefToPokerList(group.m_cards, 0, group.m_cards.Count);
            sorted.Sort(CardComparison);
            if (is_cards_pure_straight(sorted))
            {
                group.m_type = 1;
                // Only the first extra pure run becomes the second life.
                if (secondLifeIndex < 0)
                {
                    secondLifeIndex = i;
                    inputComb.m_is_has_secondelife = true;
                    inputComb.m_secondlife_index = i;
                }
            }
            else if (IsUnorderedCardsStraight(sorted, jokerPoint))
            {
                group.m_type = 1;
                // An impure run becomes the second life only when a first life exists.
                if (firstLifeIndex >= 0 && secondLifeIndex < 0)
                {
                    secondLifeIndex = i;
                    inputComb.m_is_has_secondelife = true;
                    inputComb.m_secondlife_index = i;
                }
            }
            else if (is_cards_three_of_kind(sorted, jokerPoint))
            {
                group.m_type = 2;
            }
        }
        int score = CalcGroupListScore(inputComb.m_card_group, jokerPoint, firstLifeIndex, secondLifeIndex, out invalidCardNum);
        inputComb.m_score = score;
        inputComb.m_invalidCardNum = invalidCardNum;
        return score;
    }

    /// <summary>
    /// Returns the arrangement with the lowest score, with ties going to fewer invalid cards and
    /// then to the earliest. The first non-null arrangement is the starting best whatever its
    /// score; later ones are compared only when both scores are 0 or more.
    /// </summary>
    private CombinationInfo _getMinScoreComb(List<CombinationInfo> allResultPureCombs, int jokerPoint)
    {
        if (allResultPureCombs == null)
        {
            return null;
        }
        CombinationInfo minComb = null;
        int minScore = -1;
        int minInvalidNum = 0;
        for (int i = 0; i < allResultPureCombs.Count; i++)
        {
            CombinationInfo comb = allResultPureCombs[i];
            if (comb == null)
            {
                continue;
            }
            int invalidNum = 0;
            int score = _calcCombScore(comb, jokerPoint, out invalidNum);
            if (minComb == null)
            {
                minComb = comb;
                minScore = score;
                minInvalidNum = invalidNum;
            }
            else if (score >= 0 && minScore >= 0)
            {
                if (score < minScore || (score == minScore && invalidNum < minInvalidNum))
                {
                    minComb = comb;
                    minScore = score;
                    minInvalidNum = invalidNum;
                }
            }
        }
        return minComb;
    }

    /// <summary>
    /// Expands every stored split into its arrangements and returns the lowest-scoring one.
    /// </summary>
    private CombinationInfo _getMinScoreCombOf3Group(Dictionary<int, List<CombinationInfo>> combsOf3Group, int jokerPoint)
    {
        if (combsOf3Group == null)
        {
            return null;
        }
        List<CombinationInfo> allCombs = new List<CombinationInfo>();
        foreach (KeyValuePair<int, List<CombinationInfo>> pair in combsOf3Group)
        {
            List<CombinationInfo> combs = pair.Value;
            for (int i = 0; i < combs.Count; i++)
            {
                _genAllCombsOf3Groups(combs[i], allCombs);
            }
        }
        return _getMinScoreComb(allCombs, jokerPoint);
    }

    /// <summary>
    /// Arranges a hand of up to 14 cards from windows of consecutive cards in its current order.
    /// Empty input gives an arrangement with no groups and a score of 0.
    /// </summary>
    public void GenBestSequenceGroups(List<Poker> handCards, int jokerPoint, out CombinationInfo resultComb)
    {
        resultComb = null;
        if (handCards == null || handCards.Count > 14)
        {
            return;
        }
        int straightNum = 0;
        int pureStraightNum = 0;
        Dictionary<int, List<CombinationInfo>> straightCombs = null;
        Dictionary<int, List<CombinationInfo>> pureStraightCombs = null;
        _findStraightCombs(handCards, jokerPoint, out straightNum, out pureStraightNum, out straightCombs, out pureStraightCombs);
        // The order of preference is pure runs, then any runs, then sets. If none exist, every
        // card is its own invalid group.
        if (pureStraightNum > 0 && pureStraightCombs != null)
        {
            resultComb = _getMinScoreCombOf3Group(pureStraightCombs, jokerPoint);
            return;
        }
        if (straightNum > 0 && straightCombs != null)
        {
            resultComb = _getMinScoreCombOf3Group(straightCombs, jokerPoint);
            return;
        }
        int threeOfKindNum = 0;
        Dictionary<int, List<CombinationInfo>> threeOfKindCombs = null;
        _findThreeOfKindCombs(handCards, jokerPoint, out threeOfKindNum, out threeOfKindCombs);
        if (threeOfKindNum > 0 && threeOfKindCombs != null)
        {
            resultComb = _getMinScoreCombOf3Group(threeOfKindCombs, jokerPoint);
            return;
        }
        resultComb = new CombinationInfo();
        resultComb.m_score = caculate_card_score(handCards, jokerPoint);
        for (int i = 0; i < handCards.Count; i++)
        {
            CardGroup group = new CardGroup();
            group.m_type = 0;
            group.m_cards.Add(handCards[i]);
            resultComb.m_card_group.Add(group);
        }
        resultComb.m_invalidCardNum = handCards.Count;
    }

    /// <summary>
    /// Requires at least 3 cards and then defers to the range overload.
    /// </summary>
    public static bool is_cards_straight(List<Poker> cards, int joker_point)
    {
        if (cards == null || cards.Count < 3)
        {
            return false;
        }
        return is_cards_straight(cards, 0, cards.Count, joker_point);
    }

    /// <summary>
    /// Tests whether cards[startIndex .. startIndex+count) form a run: all real cards share a suit
    /// and rise strictly in the given order, and the jokers cover every missing point. Jokers may
    /// sit anywhere in the range. If that test fails and the top real card is an ace, the ace is
    /// tried as 1. A range of only jokers passes because it has no gaps.
    /// </summary>
    public static bool is_cards_straight(List<Poker> cards, int startIndex, int count, int joker_point)
    {
        if (cards == null || cards.Count < 3 || startIndex < 0 || startIndex >= cards.Count || count < 3 || startIndex + count > cards.Count)
        {
            return false;
        }
        int jokerCount = 0;
        int gaps = 0;
        List<Poker> normalCards = new List<Poker>();
        Poker previous = null;
        for (int i = startIndex; i < cards.Count && i < startIndex + count; i++)
        {
            Poker card = cards[i];
            if (!card.is_valid_card())
            {
                return false;
            }
            if (is_joker(card, joker_point))
            {
                jokerCount++;
            }
            else
            {
                normalCards.Add(card);
                if (previous == null)
                {
                    previous = card;
                }
                else
                {
                    if (previous.m_color != card.m_color)
                    {
                        return false;
                    }
                    int gap = card.m_point - previous.m_point;
                    if (gap <= 0)
                    {
                        return false;
                    }
                    gaps += gap - 1;
                    previous = card;
                }
            }
        }
        // Each missing point between neighbouring real cards needs one joker. For example, 4,7 of
        // a suit with two jokers gives 2 gaps <= 2, so it counts as a straight.
        if (gaps <= jokerCount)
        {
            return true;
        }
        // The ace-low retry only runs when the ace is not itself the joker point and the highest
        // non-joker card is an ace. With a joker point of 14, aces count as jokers and never reach
        // this list.
        if (joker_point == 14 || normalCards[normalCards.Count - 1].m_point != 14)
        {
            return false;
        }
        // The cards are copied by value because the ace's point is rewritten to 1 below; rewriting
        // the caller's cards would corrupt the hand.
        List<Poker> aceLowCards = CopyValueToPokerList(normalCards);
        if (aceLowCards == null)
        {
            return false;
        }
        for (int i = 0; i < aceLowCards.Count; i++)
        {
            Poker card = aceLowCards[i];
            if (card.m_point == 14)
            {
                // Only the first ace is moved low. With A,2,3 of one suit, the gaps become 0 after
                // the re-sort to 1,2,3.
                card.m_point = 1;
                break;
            }
        }
        aceLowCards.Sort(CardComparison);
        gaps = 0;
        previous = null;
        for (int i = 0; i < aceLowCards.Count; i++)
        {
            Poker card = aceLowCards[i];
            if (previous == null)
            {
                previous = card;
            }
            else
            {
                if (previous.m_color != card.m_color)
                {
                    return false;
                }
                int gap = card.m_point - previous.m_point;
                // The first pass rejected gap <= 0; this pass rejects only 0. After the re-sort
                // the points ascend, so a negative gap cannot occur here.
                if (gap == 0)
                {
                    return false;
                }
                gaps += gap - 1;
                previous = card;
            }
        }
        if (gaps <= jokerCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tests for a run in any order by sorting a value copy first, so the caller's cards are
    /// untouched. Null gives an empty copy and false.
    /// </summary>
    public static bool IsUnorderedCardsStraight(List<Poker> cards, int jokerPoint)
    {
        List<Poker> sorted = CopyValueToPokerList(cards);
        if (sorted == null)
        {
            return false;
        }
        sorted.Sort(CardComparison);
        return is_cards_straight(sorted, jokerPoint);
    }

    /// <summary>
    /// Tests an ascending list of at least 3 real cards for a pure run of one suit. The joker point
    /// plays no part, so a card at that point counts at its own rank. Example: 2,3,A passes as
    /// A,2,3 and Q,K,A passes as a plain rise, but 2,3,5 fails.
    /// </summary>
    public static bool is_cards_pure_straight(List<Poker> cards)
    {
        if (cards == null || cards.Count < 3)
        {
            return false;
        }
        Poker previous = cards[0];
        for (int i = 1; i < cards.Count; i++)
        {
            Poker card = cards[i];
            // A point of 15 or more marks a printed joker (see is_joker). Any such card makes the
            // run impure.
            if (previous.m_color != card.m_color || previous.m_point >= 15 || card.m_point >= 15)
            {
                return false;
            }
            // The only break in the run allowed in a pure straight is a trailing ace after a run
            // that starts at 2. Sorted 2,3,A passes; 3,4,A and 2,3,A,K do not.
            if (previous.m_point + 1 != card.m_point)
            {
                if (card.m_point != 14)
                {
                    return false;
                }
                Poker first = cards[0];
                // The ace must be the last card and the run must start at 2. Only then does the
                // sorted list form A-2-3... with the ace wrapped to the low end.
                if (first.m_point == 2 && i == cards.Count - 1)
                {
                    return true;
                }
                return false;
            }
            previous = card;
        }
        return true;
    }

    /// <summary>
    /// Runs the pure-run test in any order, on a sorted reference copy.
    /// </summary>
    public static bool IsUnorderedCardsPureStraight(List<Poker> cards)
    {
        if (cards == null)
        {
            return false;
        }
        List<Poker> sorted = CopyRefToPokerList(cards, 0, cards.Count);
        if (sorted == null)
        {
            return false;
        }
        sorted.Sort(CardComparison);
        return is_cards_pure_straight(sorted);
    }

    /// <summary>
    /// Runs a run test in any order, taking the joker point from the cards themselves: the first
    /// card flagged IsWildcardPoker supplies it. Without such a card the pure test is used.
    /// </summary>
    public static bool IsUnorderedCardStraight(List<Poker> cards)
    {
        if (cards == null)
        {
            return false;
        }
        List<Poker> sorted = CopyRefToPokerList(cards, 0, cards.Count);
        if (sorted == null)
        {
            return false;
        }
        int wildPoint = -1;
        foreach (Poker card in cards)
        {
            if (card.IsWildcardPoker)
            {
                wildPoint = card.m_point;
                break;
            }
        }
        sorted.Sort(CardComparison);
        if (wildPoint != -1)
        {
            return is_cards_straight(sorted, wildPoint);
        }
        return is_cards_pure_straight(sorted);
    }

    /// <summary>
    /// Returns true for 3 or 4 cards whose real cards share a point, come from distinct suits 1 to
    /// 4, and number at least two, with jokers filling the rest. Example: 7♠, 7♥ and a joker pass,
    /// but 7♠, 7♠ and a joker fail.
    /// </summary>
    public static bool is_cards_three_of_kind(List<Poker> one_group, int joker_point)
    {
        if (one_group == null || one_group.Count < 3 || one_group.Count > 4)
        {
            return false;
        }
        int normalCount = 0;
        int point = 0;
        int[] colorCounts = new int[4];
        for (int i = 0; i < one_group.Count; i++)
        {
            Poker card = one_group[i];
            if (!card.is_valid_card())
            {
                return false;
            }
            if (is_joker(card, joker_point))
            {
                continue;
            }
            normalCount++;
            int colorIdx = card.m_color - 1;
            // Each suit may appear only once among the real cards, and a suit outside 1 to 4
            // rejects the set.
            if (colorIdx < 0 || colorIdx >= colorCounts.Length || colorCounts[colorIdx] > 0)
            {
                return false;
            }
            colorCounts[colorIdx]++;
            if (point == 0)
            {
                point = card.m_point;
            }
            else if (card.m_point != point)
            {
                return false;
            }
        }
        // At least two real cards are required, so a set cannot be made from jokers alone.
        if (normalCount < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sums each card's get_score for the joker point; an empty list scores 0.
    /// </summary>
    public static int caculate_card_score(List<Poker> cards, int joker_point)
    {
        int score = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            score += cards[i].get_score(joker_point);
        }
        return score;
    }

    public static int sort_combine_func(CombinationInfo left_comb, CombinationInfo right_comb)
    {
        if (left_comb.m_is_has_firtlife == right_comb.m_is_has_firtlife)
        {
            // The second life decides the order only when both arrangements have a first life, and
            // the one holding it sorts first.
            if (left_comb.m_is_has_firtlife && left_comb.m_is_has_secondelife != right_comb.m_is_has_secondelife)
            {
                return left_comb.m_is_has_secondelife ? -1 : 1;
            }
            // Within equal lives, fewer leftover cards sort first.
            return left_comb.m_valid_cards.Count - right_comb.m_valid_cards.Count;
        }
        // Arrangements with a first life come before those without.
        return left_comb.m_is_has_firtlife ? -1 : 1;
    }

    /// <summary>
    /// Sorts by isSmallerByPoint, treating isEqual pairs as equal and every other pair as greater.
    /// </summary>
    public static void SorPokerListByPoint(List<Poker> list)
    {
        if (list == null)
        {
            return;
        }
        list.Sort((Poker p1, Poker p2) =>
        {
            if (p1.isSmallerByPoint(p2))
            {
                return -1;
            }
            if (p1.isEqual(p2))
            {
                return 0;
            }
            return 1;
        });
    }

    /// <summary>
    /// Sorts by isSmallerByColor, treating isEqual pairs as equal and every other pair as greater.
    /// </summary>
    public static void SortPokerListByColor(List<Poker> list)
    {
        if (list == null)
        {
            return;
        }
        list.Sort((Poker p1, Poker p2) =>
        {
            if (p1.isSmallerByColor(p2))
            {
                return -1;
            }
            if (p1.isEqual(p2))
            {
                return 0;
            }
            return 1;
        });
    }

    /// <summary>
    /// Compares element by element in order with isEqual. A null list on either side, or on both,
    /// returns false.
    /// </summary>
    public static bool isPokerListEqual(List<Poker> listA, List<Poker> listB)
    {
        if (listA == null || listB == null)
        {
            return false;
        }
        if (listA.Count != listB.Count)
        {
            return false;
        }
        for (int i = 0; i < listA.Count; i++)
        {
            if (!listA[i].isEqual(listB[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Orders by point first; suit decides only when CardComparison returns 0.
    /// </summary>
    public static int CardCompareByColorAndNumber(Poker left, Poker right)
    {
        int result = CardComparison(left, right);
        if (result == 0)
        {
            result = left.m_color.CompareTo(right.m_color);
        }
        return result;
    }

    /// <summary>
    /// Maps isSmallerByPoint to -1 and isEqual to 0; any other pair returns 1.
    /// </summary>
    public static int CardComparison(Poker leftCard, Poker rightCard)
    {
        int result = 0;
        if (leftCard.isSmallerByPoint(rightCard))
        {
            result = -1;
        }
        else if (leftCard.isEqual(rightCard))
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    public static int CardCompareByColor(Poker leftCard, Poker rightCard)
    {
        if (leftCard == null && rightCard == null)
        {
            return 0;
        }
        if (leftCard == null)
        {
            return 1;
        }
        // Null cards sort after all real cards.
        if (rightCard == null)
        {
            return -1;
        }
        if (leftCard.isEqual(rightCard))
        {
            return 0;
        }
        int result = 0;
        // Cards are ordered by suit first, then by point.
        if (leftCard.m_color < rightCard.m_color || (leftCard.m_color == rightCard.m_color && leftCard.m_point < rightCard.m_point))
        {
            result = -1;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    public static bool is_joker(Poker card, int joker_point)
    {
        // A card counts as a joker either by matching the round's joker point or by having a point
        // of 15 or more. Printed jokers and the placeholder Poker(0,15) used in this class both
        // satisfy the second test.
        return card != null && (card.m_point == joker_point || card.m_point >= 15);
    }

    /// <summary>
    /// Copies count cards as new Poker objects holding only suit and point. Example: start 2 and
    /// count 3 on 13 cards copy positions 2 to 4.
    /// </summary>
    public static List<Poker> CopyValueToPokerList(List<Poker> srcList, int startIndex, int count)
    {
        List<Poker> result = new List<Poker>();
        // An out-of-range start or count returns an empty list, not null.
        if (srcList == null || startIndex < 0 || startIndex >= srcList.Count || startIndex + count > srcList.Count)
        {
            return result;
        }
        for (int i = 0; i < count; i++)
        {
            int srcIdx = startIndex + i;
            result.Add(new Poker(srcList[srcIdx].m_color, srcList[srcIdx].m_point));
        }
        return result;
    }

    /// <summary>
    /// Copies the whole list by value; null gives an empty list.
    /// </summary>
    public static List<Poker> CopyValueToPokerList(List<Poker> srcList)
    {
        if (srcList == null)
        {
            return new List<Poker>();
        }
        return CopyValueToPokerList(srcList, 0, srcList.Count);
    }

    public static bool CopyPokerListValue(List<Poker> srcList, int startIndex, int count, List<Poker> destList)
    {
        // Values are copied into the existing card objects of destList, which must already hold at
        // least count cards.
        if (srcList == null || destList == null || startIndex < 0 || startIndex >= srcList.Count || startIndex + count > srcList.Count || count > destList.Count)
        {
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            int srcIdx = startIndex + i;
            Poker dest = destList[i];
            if (srcIdx >= srcList.Count || dest == null)
            {
                return false;
            }
            dest.m_color = srcList[srcIdx].m_color;
            dest.m_point = srcList[srcIdx].m_point;
        }
        return true;
    }

    public static List<Poker> CopyRefToPokerList(List<Poker> srcList, int startIndex, int count)
    {
        // Unlike the value copy, out-of-range input returns null, and the new list shares the same
        // card objects.
        if (srcList == null || startIndex < 0 || startIndex >= srcList.Count || startIndex + count > srcList.Count)
        {
            // startIndex must be below the count, so an empty source returns null even when count
            // is 0.
            return null;
        }
        List<Poker> result = new List<Poker>();
        for (int i = 0; i < count; i++)
        {
            result.Add(srcList[startIndex + i]);
        }
        return result;
    }

    /// <summary>
    /// Appends the range to destList by reference. Bad input returns false, including an empty
    /// source.
    /// </summary>
    public static bool CopyRefToPokerList(List<Poker> srcList, int startIndex, int count, List<Poker> destList)
    {
        if (srcList == null || destList == null || startIndex < 0 || startIndex >= srcList.Count || startIndex + count > srcList.Count)
        {
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            destList.Add(srcList[startIndex + i]);
        }
        return true;
    }

    /// <summary>
    /// Adds pairwise relation weights between cards. The list must be sorted by point, because the
    /// inner scan stops at the first card more than 2 points away. Example: 5♥, 6♥ and 7♥ give the
    /// pairs 5-6 and 6-7 four each and the pair 5-7 three each, so 6 ends with 8 and the other two
    /// with 7.
    /// </summary>
    private void caculate_cards_relation(List<CardRelation> card_relatin)
    {
        for (int i = 0; i < card_relatin.Count; i++)
        {
            CardRelation current = card_relatin[i];
            for (int j = i + 1; j < card_relatin.Count; j++)
            {
                CardRelation other = card_relatin[j];
                // The weights are 2 for the same point, 3 for a one-card gap in the same suit and
                // 4 for adjacency in the same suit. For example, 5 and 6 of hearts each gain 4.
                if (other.m_card.m_point == current.m_card.m_point)
                {
                    current.m_relate_degree += 2;
                    other.m_relate_degree += 2;
                }
                else if (Math.Abs(other.m_card.m_point - current.m_card.m_point) == 2 && other.m_card.m_color == current.m_card.m_color)
                {
                    current.m_relate_degree += 3;
                    other.m_relate_degree += 3;
                }
                else if (Math.Abs(other.m_card.m_point - current.m_card.m_point) == 1 && other.m_card.m_color == current.m_card.m_color)
                {
                    current.m_relate_degree += 4;
                    other.m_relate_degree += 4;
                }
                else if (Math.Abs(other.m_card.m_point - current.m_card.m_point) > 2)
                {
                    break;
                }
            }
            // An ace also links low to a 2 (weight 4) or a 3 (weight 3) of its suit. The scan
            // stops at the first card above 3.
            if (current.m_card.m_point == 14)
            {
                // Example: A♥ with 2♥ and 3♥ gains 4 + 3 = 7 here, on top of any weights from the
                // main scan.
                for (int j = 0; j < card_relatin.Count; j++)
                {
                    CardRelation other = card_relatin[j];
                    if (other.m_card.m_point > 3)
                    {
                        break;
                    }
                    if (other.m_card.m_color == current.m_card.m_color && other.m_card.m_point == 2)
                    {
                        current.m_relate_degree += 4;
                        other.m_relate_degree += 4;
                    }
                    else if (other.m_card.m_color == current.m_card.m_color && other.m_card.m_point == 3)
                    {
                        current.m_relate_degree += 3;
                        other.m_relate_degree += 3;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear isEqual search; a null card or list gives false.
    /// </summary>
    public static bool is_card_in_group(Poker card, List<Poker> all_cards)
    {
        if (card == null || all_cards == null)
        {
            return false;
        }
        for (int i = 0; i < all_cards.Count; i++)
        {
            if (all_cards[i].isEqual(card))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the jokers of all_cards and their positions, skipping null cards.
    /// </summary>
    private void search_joker_cards(List<Poker> all_cards, List<Poker> joker_cards, List<int> all_joker_index, int jokerPoint)
    {
        if (all_cards == null || joker_cards == null)
        {
            return;
        }
        for (int i = 0; i < all_cards.Count; i++)
        {
            Poker card = all_cards[i];
            if (card == null)
            {
                continue;
            }
            if (is_joker(card, jokerPoint))
            {
                // all_joker_index holds the position in all_cards, so callers can map jokers back
                // to hand slots.
                joker_cards.Add(card);
                all_joker_index.Add(i);
            }
        }
    }

    /// <summary>
    /// Adds the jokers from all_cards; is_joker returns false for null cards.
    /// </summary>
    private void search_joker_cards(List<Poker> all_cards, List<Poker> joker_cards, int jokerPoint)
    {
        if (all_cards == null || joker_cards == null)
        {
            return;
        }
        foreach (Poker card in all_cards)
        {
            if (is_joker(card, jokerPoint))
            {
                joker_cards.Add(card);
            }
        }
    }

    /// <summary>
    /// Counts jokers and placeholders in a list; null gives 0.
    /// </summary>
    private static int _getJokerCardNum(List<Poker> all_cards, int jokerPoint)
    {
        if (all_cards == null)
        {
            return 0;
        }
        int count = 0;
        foreach (Poker card in all_cards)
        {
            if (is_joker(card, jokerPoint))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Chooses a card to take out of a complete arrangement: the card with the highest get_score
    /// among groups of 4 or more, with the first one winning ties. A group holding one real card is
    /// used only while nothing has been chosen, and then only its first zero-scoring card; a later
    /// group can still replace that choice with a higher-scoring card. The chosen card stays in its
    /// group. The group is returned and may be retyped as a run.
    /// </summary>
    public static CardGroup post_valid_group_biggest_card(List<CardGroup> card_groups, int joker_point, out Poker card, out int idxInGroups, out int idxInCards)
    {
        card = null;
        idxInGroups = -1;
        idxInCards = -1;
        CardGroup chosenGroup = null;
        // A bestScore of -1 means nothing has been chosen yet.
        int bestScore = -1;
        for (int i = 0; i < card_groups.Count; i++)
        {
            CardGroup group = card_groups[i];
            // Only groups of 4 or more can give up a card and still stay valid.
            if (group == null || group.m_cards == null || group.m_cards.Count < 4)
            {
                continue;
            }
            int jokerNum = _getJokerCardNum(group.m_cards, joker_point);
            // A group of 4 with only one real card is kept intact unless nothing else is found.
            // From it, only a zero-scoring card (a joker) is taken.
            bool onlyOneNormal = jokerNum + 1 == group.m_cards.Count;
            if (bestScore >= 0 && onlyOneNormal)
            {
                continue;
            }
            for (int j = 0; j < group.m_cards.Count; j++)
            {
                Poker current = group.m_cards[j];
                if (current == null)
                {
                    continue;
                }
                int score = current.get_score(joker_point);
                if (onlyOneNormal)
                {
                    if (bestScore < 0 && score == 0)
                    {
                        card = current;
                        bestScore = score;
                        idxInGroups = i;
                        idxInCards = j;
                        chosenGroup = group;
                        break;
                    }
                }
                else if (score > bestScore)
                {
                    card = current;
                    bestScore = score;
                    idxInGroups = i;
                    idxInCards = j;
                    chosenGroup = group;
                }
            }
        }
        // Taking one card from a group of 4 that leaves a single real card marks the group as a
        // straight. Three cards holding one real card and two jokers are read as a run.
        if (chosenGroup.m_cards.Count == 4)
        {
            int normalLeft = 0;
            for (int i = 0; i < chosenGroup.m_cards.Count; i++)
            {
                Poker current = chosenGroup.m_cards[i];
                if (!current.isEqual(card) && !is_joker(current, joker_point))
                {
                    normalLeft++;
                }
            }
            if (normalLeft == 1)
            {
                chosenGroup.m_type = 1;
            }
        }
        return chosenGroup;
    }

    /// <summary>
    /// Describes a possible fusion of pre-straights: suit, top real point, number of slots after
    /// fusing, real cards to drop and the indexes of the groups involved, with m_index2 set to -1
    /// for a single group of 5 or more.
    /// </summary>
    private class AjustStraightMergeStruct
    {
        public int m_maxPoint;
        public int m_mergedCardNum;
        public int m_color = 1;
        public List<Poker> m_cardsDiscarded = new List<Poker>();
        public int m_index1 = -1;
        public int m_index2 = -1;
    }
}
