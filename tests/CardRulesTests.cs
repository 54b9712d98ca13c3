using System.Collections.Generic;
using System.Linq;
using Gaple.Table;
using GG_GameMsg;
using ObdaVel.Poker_Card.Rummy;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>
    /// Rummy card rules (GG_Combination, PokerCalculate, PokerGroupHelper) called the way the table code calls them.
    /// Cards are written "5H", "TC", "AS", "X" (printed joker); colours as the table encodes them: S=1 H=2 C=3 D=4,
    /// points 2..14 (A=14), printed joker point 16.
    /// </summary>
    public class CardRulesTests
    {
        static GG_PokerCard Card(string c)
        {
            if (c == "X")
            {
                return new GG_PokerCard { color = 0, point = 16 };
            }
            return new GG_PokerCard { point = "23456789TJQKA".IndexOf(c[0]) + 2, color = "SHCD".IndexOf(c[1]) + 1 };
        }

        // The hand as it comes from the server (ServiceMsgHandler: ConverGGPokersToPokers(request.handCard)).
        static List<Poker> Hand(string cards)
        {
            return PokerCalculate.ConverGGPokersToPokers(cards.Split(' ').Select(Card).ToList());
        }

        static string Text(IEnumerable<GG_PokerCard> cards)
        {
            return string.Join(" ", cards.Select(c => c.point == 16 ? "X" : "" + "23456789TJQKA"[c.point - 2] + "SHCD"[c.color - 1]));
        }

        static string Text(IEnumerable<Poker> cards)
        {
            return Text(cards.Select(p => new GG_PokerCard { color = p.m_color, point = p.m_point }));
        }

        // Wildcard of the round: every 4 is a joker (besides printed jokers).
        static readonly Poker Wildcard = new Poker(4, 4);

        public static IEnumerable<object[]> DeclareHands()
        {
            // pure 5-6-7H, impure 9C-JC with wild 4D, set of 8s, set of four Ks, 2S left over to drop
            yield return new object[] { "5H 6H 7H 9C JC 4D 8S 8H 8C KS KH KC KD 2S", "2S" };
            // the impure sequence may use a printed joker as well
            yield return new object[] { "5H 6H 7H 9C JC X 8S 8H 8C KS KH KC KD 2S", "2S" };
            // no pure sequence (5H-6H need the wild 4S): refused
            yield return new object[] { "5H 6H 4S 9C JC 4D 8S 8H 8C KS KH KC KD 2S", null };
            // pure sequence and sets but no second sequence: refused
            yield return new object[] { "5H 6H 7H 8S 8C 8D KS KH KC KD QS QC QD 2S", null };
            // two cards left over: refused
            yield return new object[] { "5H 6H 7H 9C JC 4D 8S 8H 8C KS KH KC QD 2S", null };
        }

        // ApplyDeclareCommand with 14 cards: CheckCanDeclare on a copy, then the drop card is taken out of the sent groups.
        [Theory]
        [MemberData(nameof(DeclareHands))]
        public void WinningDeclareNeedsPureAndSecondSequenceWithOneCardToDrop(string hand, string expectedDrop)
        {
            List<Poker> cards = PokerCalculate.CopyPokerListValue(Hand(hand));
            List<CardGroup> groups;
            Poker drop;
            int groupIndex, cardIndex;
            bool can = new GG_Combination().CheckCanDeclare(cards, Wildcard.m_point, out groups, out drop, out groupIndex, out cardIndex);

            if (expectedDrop == null)
            {
                Assert.False(can, hand);
                return;
            }
            Assert.True(can, hand);
            Assert.Equal(expectedDrop, Text(new[] { drop }));
            Assert.True(drop.isEqual(groups[groupIndex].m_cards[cardIndex]));

            List<PB_CardGroup> send = PokerCalculate.CopyFromGroup(groups);
            if (send[groupIndex].cards.Count == 1)
            {
                send.RemoveAt(groupIndex);
            }
            else
            {
                send[groupIndex].cards.RemoveAt(cardIndex);
            }
            // The 13 sent cards are all melded: no invalid group, the pure run is sent as a straight.
            Assert.Equal(13, send.Sum(g => g.cards.Count));
            Assert.DoesNotContain(send, g => g.type == 0);
            Assert.Contains(send, g => g.type == 1 && Text(g.cards.OrderBy(c => c.point)) == "5H 6H 7H");
        }

        static PB_CardGroup Group(int type, string cards)
        {
            PB_CardGroup g = new PB_CardGroup { type = type };
            g.cards.AddRange(cards.Split(' ').Select(Card));
            return g;
        }

        // Score of declared groups (ServiceMsgHandler: MakeModelGroupFromPBCardGroup(request.cardGroup, joker)):
        // with a pure sequence and a second sequence only the loose cards count (faces and aces 10, jokers 0);
        // without a pure sequence the sequences and sets count too.
        [Fact]
        public void DeclaredGroupsScoreOnlyLooseCardsOnceBothLivesExist()
        {
            List<PB_CardGroup> full = new List<PB_CardGroup>
            {
                Group(1, "9C 4D JC"), Group(1, "5H 6H 7H"), Group(2, "8S 8H 8C"), Group(0, "KS 2S 4S"),
            };
            PokerModelCombination comb = PokerCalculate.MakeModelGroupFromPBCardGroup(full, Wildcard);
            Assert.Equal(new[] { PokerModelType.SecondLife, PokerModelType.FirstLife, PokerModelType.NormalThree, PokerModelType.Invalid },
                comb.ModelGroups.Select(g => g.Type).ToArray());
            Assert.Equal(10 + 2 + 0, comb.Score);
            Assert.Equal(3, comb.InvalidCardNum);

            List<PB_CardGroup> noPure = new List<PB_CardGroup>
            {
                Group(1, "9C 4D JC"), Group(1, "5H 6H X"), Group(2, "8S 8H 8C"), Group(0, "KS 2S 4S"),
            };
            comb = PokerCalculate.MakeModelGroupFromPBCardGroup(noPure, Wildcard);
            Assert.Equal(new[] { PokerModelType.InvalidStraight, PokerModelType.InvalidStraight, PokerModelType.InvalideThree, PokerModelType.Invalid },
                comb.ModelGroups.Select(g => g.Type).ToArray());
            Assert.Equal((9 + 0 + 10) + (5 + 6 + 0) + (8 + 8 + 8) + (10 + 2 + 0), comb.Score);
        }

        // MoveHandCardCommand: after a move, UpdateInvalidGroup merges each run of loose groups, the runs after a
        // playable group too.
        [Fact]
        public void MovedCardMergesEveryRunOfLooseGroups()
        {
            List<PB_CardGroup> groups = new List<PB_CardGroup>
            {
                Group(0, "3H"), Group(0, "9C"), Group(1, "5S 6S 7S"), Group(0, "2D"), Group(0, "JH"),
            };
            PokerModelCombination comb = PokerCalculate.MakeModelGroupFromPBCardGroup(groups, Wildcard);
            Assert.Null(comb.UpdateInvalidGroup(6, Wildcard.m_point));
            Assert.Equal(new[] { "3H 9C", "5S 6S 7S", "2D JH" }, comb.ModelGroups.Select(g => Text(g.Cards)).ToArray());
        }

        // SortHandcardCommand: BestCardGroups -> CopyFromGroup -> MakeModelGroupFromPBCardGroup -> AutoGroupByColor.
        static PokerModelCombination SortHand(string hand, InvalidCardSortType sortType, out List<CardGroup> best)
        {
            List<Poker> cards = PokerCalculate.CopyPokerListValue(Hand(hand));
            CombinationInfo info;
            Poker invalidCard;
            new GG_Combination().BestCardGroups(cards, Wildcard.m_point, sortType, out info, out invalidCard, RoundStateType.WAITING_PLAYER_DRAW_CARD);
            best = info.m_card_group;
            PokerModelCombination comb = PokerCalculate.MakeModelGroupFromPBCardGroup(PokerCalculate.CopyFromGroup(info.m_card_group), Wildcard);
            comb.AutoGroupByColor();
            return comb;
        }

        // Without a pure sequence the whole hand is one loose group, ordered by colour then point (or by point then
        // colour); sorting by colour then splits it into one group per colour.
        [Fact]
        public void HandWithoutPureSequenceSortsLooseCardsByColourOrPoint()
        {
            const string hand = "KD 3H 9S 4C 2D JH 9C 5S QC 7D 9H 2S TD";
            List<CardGroup> best;
            PokerModelCombination comb = SortHand(hand, InvalidCardSortType.SortByPoint, out best);
            Assert.Equal("2S 2D 3H 4C 5S 7D 9S 9H 9C TD JH QC KD", Text(best.Single().m_cards));

            comb = SortHand(hand, InvalidCardSortType.SortByColor, out best);
            Assert.Equal("2S 5S 9S 3H 9H JH 4C 9C QC 2D 7D TD KD", Text(best.Single().m_cards));
            Assert.Equal(new[] { "2S 5S 9S", "3H 9H JH", "4C 9C QC", "2D 7D TD KD" }, comb.ModelGroups.Select(g => Text(g.Cards)).ToArray());
            Assert.All(comb.ModelGroups, g => Assert.Equal(PokerModelType.UserGroup, g.Type));
        }

        // With a pure sequence the sort keeps it as the first life and scores only the remaining loose cards.
        [Fact]
        public void HandSortKeepsPureSequenceAsFirstLife()
        {
            List<CardGroup> best;
            PokerModelCombination comb = SortHand("7H 5H KD 6H 2S 9C JC QS 3D AH 8D 3C TS", InvalidCardSortType.SortByColor, out best);
            PokerModelGroup first = comb.ModelGroups.Single(g => g.Type == PokerModelType.FirstLife);
            Assert.Equal("5H 6H 7H", Text(first.Cards.OrderBy(p => p.m_point)));
            Assert.Equal(13, comb.ModelGroups.Sum(g => g.Cards.Count));
            // 2S QS TS 9C JC 3C KD 8D 3D AH stay loose: 2+10+10+9+10+3+10+8+3+10
            Assert.Equal(75, comb.Score);
        }

        // ServiceMsgHandler resync: the local hand and the server's are the same cards in any order.
        [Fact]
        public void HandsCompareEqualWhateverTheOrderButNotWithAnotherColour()
        {
            List<Poker> local = Hand("KD 3H 9S X 2D");
            List<Poker> server = Hand("2D X 9S KD 3H");
            GG_Combination.SorPokerListByPoint(local);
            GG_Combination.SorPokerListByPoint(server);
            Assert.True(GG_Combination.isPokerListEqual(local, server));

            List<Poker> other = Hand("2D X 9C KD 3H");
            GG_Combination.SorPokerListByPoint(other);
            Assert.False(GG_Combination.isPokerListEqual(local, other));
        }
    }
}
