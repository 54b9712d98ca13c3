/*
 * Turns protocol card messages (GG_GameMsg.GG_PokerCard, PB_CardGroup) into Poker, PokerModelGroup
 * and CardGroup values and back, and builds a scored PokerModelCombination for a hand.
 * MakeModelGroupFromPBCardGroup takes the groups as given. It picks a first and second life,
 * classifies every group through _genModelGroupFromPBCardGroup, moves an ace in front of a 2 in
 * straights with _adjustStraightCards, and scores CardGroup copies with
 * GG_Combination.CalcGroupListScore. GenBestModelGroup instead lets
 * GG_Combination.GenBestSequenceGroups choose the grouping, then runs the same classification.
 * Every method is static and no state is shared; the guidance and test methods return fixed hands
 * built fresh on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gaple.Table
{

    public class PokerCalculate
    {
        #region SystemRelated

        /// <summary>
        /// Holds no state: every method in the class is static, so this instance offers nothing the
        /// type itself does not.
        /// </summary>
        public readonly static PokerCalculate Instance = new PokerCalculate();

        /// <summary>
        /// Group type codes, compared with PB_CardGroup.type when groups are read and written to
        /// CardGroup.m_type by ConvertPokerModelGroupToCardGroups; any other code is classified as
        /// invalid.
        /// </summary>
        private const int GroupTypeInvalid = 0;
        private const int GroupTypeStraight = 1;
        private const int GroupTypeSet = 2;

        /// <summary>
        /// Ace is 14, so sorting puts it above the king, and _adjustStraightCards moves it ahead of
        /// a 2 when it plays low. Any point of 15 or more counts as a joker in IsJoker, whatever
        /// the wildcard point is.
        /// </summary>
        private const int PointTwo = 2;
        private const int PointThree = 3;
        private const int PointAce = 14;
        private const int PointJokerMin = 15;

        #endregion

        #region TestCalculate


        /// <summary>
        /// Builds a fixed 13-card hand from new objects on every call, so callers may change the
        /// cards freely. The card with point 16 is at or above PointJokerMin, so IsJoker treats it
        /// as a joker under any wildcard point.
        /// </summary>
        public static List<GG_GameMsg.GG_PokerCard> GetGuidanceHandCards()
        {
            List<GG_GameMsg.GG_PokerCard> guidanceCards = new List<GG_GameMsg.GG_PokerCard>();
            GG_GameMsg.GG_PokerCard card = GetGuidanceOneCard(1, 5);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(1, 6);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(1, 7);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 11);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 12);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 14);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(0, 16);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(3, 3);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(3, 9);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(3, 10);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(3, 12);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(4, 3);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(4, 8);
            guidanceCards.Add(card);




            return guidanceCards;
        }


        /// <summary>
        /// Builds a second fixed 13-card hand the same way; none of its points reach PointJokerMin,
        /// so IsJoker finds a joker here only when the wildcard point equals one of its points.
        /// </summary>
        public static List<GG_GameMsg.GG_PokerCard> GetGuidanceLoserHandCards()
        {
            List<GG_GameMsg.GG_PokerCard> guidanceCards = new List<GG_GameMsg.GG_PokerCard>();
            GG_GameMsg.GG_PokerCard card = GetGuidanceOneCard(1, 3);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(1, 4);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(1, 8);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(1, 13);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 5);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 7);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 8);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 11);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 13);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(2, 14);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(3, 2);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(3, 7);
            guidanceCards.Add(card);

            card = GetGuidanceOneCard(4, 13);
            guidanceCards.Add(card);


            return guidanceCards;
        }


        /// <summary>
        /// 取得一张牌的信
        /// </summary>
        /// <param name="color">花色</param>
        /// <param name="point">点数</param>
        public static GG_GameMsg.GG_PokerCard GetGuidanceOneCard(int color, int point)
        {
            // No range check is made, so any color and point are stored as given.
            GG_GameMsg.GG_PokerCard card = new GG_GameMsg.GG_PokerCard();
            card.color = color;
            card.point = point;
            return card;
        }


        #endregion

        /// <summary>
        /// 整理牌用
        /// </summary>
        public static List<ObdaVel.Poker_Card.Rummy.Poker> CopyValueFromPokers(List<ObdaVel.Poker_Card.Rummy.Poker> list)
        {
            // Makes one new Poker per element through the Poker(Poker) constructor; a null input
            // yields an empty list, unlike ConverGGPokersToPokers, which returns null.
            List<ObdaVel.Poker_Card.Rummy.Poker> newList = new List<ObdaVel.Poker_Card.Rummy.Poker>();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ObdaVel.Poker_Card.Rummy.Poker newPoker = new ObdaVel.Poker_Card.Rummy.Poker(list[i]);
                    newList.Add(newPoker);
                }
            }


            return newList;
        }


        /// <summary>
        /// 比较两个list是相等的
        /// </summary>
        public static bool isPokerListEqual(List<ObdaVel.Poker_Card.Rummy.Poker> listA, List<ObdaVel.Poker_Card.Rummy.Poker> listB)
        {
            // Two null lists still count as unequal.
            if (listA == null || listB == null)
            {
                return false;
            }

            if (listA.Count != listB.Count)
            {
                return false;
            }

            // Cards are compared by position, so the same cards in another order, such as [3, 4]
            // against [4, 3], give false.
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
		/// 转换牌的格式
		/// </summary>
		public static List<ObdaVel.Poker_Card.Rummy.Poker> ConverGGPokersToPokers(List<GG_GameMsg.GG_PokerCard> pokers)
		{
			// A null list maps to null, and _genModelGroupFromPBCardGroup then stores that null as
			// the group's Cards.
			if (pokers == null)
			{
				return null;
			}

			List<ObdaVel.Poker_Card.Rummy.Poker> newList = new List<ObdaVel.Poker_Card.Rummy.Poker>();
			for (int i = 0; i < pokers.Count; i++)
			{
				ObdaVel.Poker_Card.Rummy.Poker poker = ConverGGPokerToPoker(pokers[i]);
				newList.Add(poker);
			}

			return newList;
		}


		public static ObdaVel.Poker_Card.Rummy.Poker ConverGGPokerToPoker(GG_GameMsg.GG_PokerCard poker)
		{
			ObdaVel.Poker_Card.Rummy.Poker newpoker = new ObdaVel.Poker_Card.Rummy.Poker(poker);

			return newpoker;
		}



		/// <summary>
		/// 判定是否一组牌为纯顺子
		/// </summary>
		public static bool IsPureStraight(GG_GameMsg.PB_CardGroup group, ObdaVel.Poker_Card.Rummy.Poker wildcardPoker)
		{
			// Only type-1 groups can qualify, and a null wildcard makes the answer false for every
			// group, so MakeModelGroupFromPBCardGroup finds no first life when no wildcard is
			// given. The converted cards reach IsUnorderedCardsPureStraight unsorted, in the order
			// the group holds them.
			if (wildcardPoker == null || group == null || group.cards == null || group.type != GroupTypeStraight)
			{
				return false;
			}

			List<ObdaVel.Poker_Card.Rummy.Poker> pokers = ConverGGPokersToPokers(group.cards);
			bool isstraight = GG_Combination.IsUnorderedCardsPureStraight(pokers);

			return isstraight;
		}

		/// <summary>
		/// 分组
		/// </summary>
		public static List<ObdaVel.Poker_Card.Rummy.PokerModelGroup> _genModelGroupFromPBCardGroup(List<GG_GameMsg.PB_CardGroup> pbCardGroups, int firstLifeIdx, int secondLifeIdx)
		{
			// A straight at firstLifeIdx becomes FirstLife, and one at secondLifeIdx becomes
			// SecondLife. Any other straight is NormalStraight only when both indices lie inside
			// the list, and InvalidStraight otherwise. A set is NormalThree only when
			// secondLifeIdx lies inside the list. Example: four groups with firstLifeIdx 0 and
			// secondLifeIdx -1 leave a straight at index 2 as InvalidStraight and any set as
			// InvalideThree. A null list returns null.
			if (pbCardGroups == null)
			{
				return null;
			}

			// Valid means inside 0..Count-1, so -1, which callers pass when no life was found, is
			// never valid.
			bool isfirstvalid = (firstLifeIdx >= 0 && firstLifeIdx < pbCardGroups.Count);
			bool issecondvalid = (secondLifeIdx >= 0 && secondLifeIdx < pbCardGroups.Count);

			List<ObdaVel.Poker_Card.Rummy.PokerModelGroup> modelGroups = new List<ObdaVel.Poker_Card.Rummy.PokerModelGroup>();
			for (int i = 0; i < pbCardGroups.Count; i++)
			{
				GG_GameMsg.PB_CardGroup group = pbCardGroups[i];
				ObdaVel.Poker_Card.Rummy.PokerModelGroup model = new ObdaVel.Poker_Card.Rummy.PokerModelGroup();
				List<ObdaVel.Poker_Card.Rummy.Poker> pokers = ConverGGPokersToPokers(group.cards);
				model.Cards = pokers;

				if (group.type == GroupTypeStraight)
				{
					if (i == firstLifeIdx)
					{
						model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.FirstLife;
					}
					else if (i == secondLifeIdx)
					{
						model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.SecondLife;
					}
					else if (isfirstvalid && issecondvalid)
					{
						model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.NormalStraight;
					}
					else
					{
						model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.InvalidStraight;
					}
				}
				else if (group.type == GroupTypeSet)
				{
					// Set validity depends on the second index alone. A set sitting at
					// firstLifeIdx is still judged by these rules, because the type test comes
					// before the index tests.
					if (!issecondvalid)
					{
						model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.InvalideThree;
					}
					else
					{
						model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.NormalThree;
					}
				}
				else
				{
					model.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.Invalid;
				}

				modelGroups.Add(model);
			}

			return modelGroups;
		}


		/// <summary>
		/// 把顺子中的A和Joker特殊处理下
		/// </summary>
		/// <param name="modelGroupList"></param>
		/// <param name="jokerPoint"></param>
		private static void _adjustStraightCards(List<ObdaVel.Poker_Card.Rummy.PokerModelGroup> modelGroupList, int jokerPoint)
		{
			// Works in place on straight-type groups of three or more cards whose first card,
			// before any sorting, has point 2. Such a group is sorted with PokerComparison, and
			// then an ace that plays below the 2 is moved to the front.
			if (modelGroupList == null)
			{
				return;
			}

			for (int i = 0; i < modelGroupList.Count; i++)
			{
				ObdaVel.Poker_Card.Rummy.PokerModelGroup modelGroup = modelGroupList[i];
				if (modelGroup.Type != ObdaVel.Poker_Card.Rummy.PokerModelType.FirstLife && modelGroup.Type != ObdaVel.Poker_Card.Rummy.PokerModelType.SecondLife
					&& modelGroup.Type != ObdaVel.Poker_Card.Rummy.PokerModelType.InvalidStraight && modelGroup.Type != ObdaVel.Poker_Card.Rummy.PokerModelType.NormalStraight)
				{
					continue;
				}

				if (modelGroup.Cards.Count < 3 || modelGroup.Cards[0].m_point != PointTwo)
				{
					continue;
				}

				modelGroup.Cards.Sort(PokerComparison);

				//2,A,J的特殊处理 或者是2,A, Joker的情况
				if (modelGroup.Cards.Count == 3)
				{
					// For three cards, the last card moves to the front when the sorted list is 2,
					// ace, joker; 2, joker, ace; or 2, 3, ace. Example: [2, 3, 14] becomes [14, 2,
					// 3]; in the 2, ace, joker case the card moved is the joker.
					if (modelGroup.Cards[1].m_point == PointAce || modelGroup.Cards[2].m_point == PointAce)
					{
						if (modelGroup.Cards[1].m_point == PointAce && GG_Combination.is_joker(modelGroup.Cards[2], jokerPoint)
							|| modelGroup.Cards[2].m_point == PointAce && GG_Combination.is_joker(modelGroup.Cards[1], jokerPoint)
							|| modelGroup.Cards[1].m_point == PointThree && modelGroup.Cards[2].m_point == PointAce)
						{
							ObdaVel.Poker_Card.Rummy.Poker acard = modelGroup.Cards[2];
							modelGroup.Cards.RemoveAt(2);
							modelGroup.Cards.Insert(0, acard);
						}
					}

				}
				//A排在最后，且超过三张牌时需要调整位置，但是要判定是否是joker
				else
				{
					// With more than three cards and an ace last, the ace moves to the front only
					// if is_cards_straight, called with 0 and idx - 1, reports a straight.
					int idx = modelGroup.Cards.Count;
					ObdaVel.Poker_Card.Rummy.Poker aCard = modelGroup.Cards[idx - 1];
					if (aCard.m_point == PointAce)
					{
						bool isStraight = GG_Combination.is_cards_straight(modelGroup.Cards, 0, idx - 1, jokerPoint);
						if (isStraight)
						{
							modelGroup.Cards.RemoveAt(idx - 1);
							modelGroup.Cards.Insert(0, aCard);
						}
					}
					else if (aCard.m_point > PointAce)
					{
						int theAidx = -1;
						for (int n = 0; n < idx - 1; n++)
						{
							if (modelGroup.Cards[n].m_point == PointAce)
							{
								theAidx = n;
								break;
							}
						}

						if (theAidx >= 0 && theAidx < modelGroup.Cards.Count)
						{
							ObdaVel.Poker_Card.Rummy.Poker theAcard = modelGroup.Cards[theAidx];
							modelGroup.Cards.RemoveAt(theAidx);

							bool isStraight = GG_Combination.is_cards_straight(modelGroup.Cards, jokerPoint);

							//对12,13,14,14,J,K,2,3,4,5,6,7,8,9,10,11与A,14,J,Q,2,3,4,5,6,7,8,9,10,11,的处理
							if (isStraight)
							{
								modelGroup.Cards.Insert(0, theAcard);
							}
							else
							{
								modelGroup.Cards.Insert(theAidx, theAcard);
							}

						}

					}
				}
			}
		}



		#region CroupCard Information

		/// <summary>
		/// 创建一组牌
		/// </summary>
		public static ObdaVel.Poker_Card.Rummy.PokerModelCombination MakeModelGroupFromPBCardGroup(List<GG_GameMsg.PB_CardGroup> cardGroup, ObdaVel.Poker_Card.Rummy.Poker wildcardPoker)
		{
			// The first group that IsPureStraight accepts becomes the first life. The search for a
			// second life runs only after one is found, and it takes the first other group of
			// straight type, pure or not. cardGroup must not be null.
			bool isExistPureStraight = false;
			int pureStraightIdx = -1;
			bool isExistSecStraight = false;
			int secStraightIdx = -1;
			for (int i = 0; i < cardGroup.Count; i++)
			{
				GG_GameMsg.PB_CardGroup group = cardGroup[i];
				if (!isExistPureStraight)
				{
					isExistPureStraight = IsPureStraight(group, wildcardPoker);
					if (isExistPureStraight)
					{
						pureStraightIdx = i;
						break;
					}
				}
			}

			if (isExistPureStraight)
			{
				for (int i = 0; i < cardGroup.Count; i++)
				{
					GG_GameMsg.PB_CardGroup group = cardGroup[i];
					if (group.type == GroupTypeStraight && i != pureStraightIdx)
					{
						isExistSecStraight = true;
						secStraightIdx = i;
						break;
					}
				}
			}



			// Without a wildcard, jokerPoint is 0, so only points of 15 or more count as jokers in
			// IsJoker.
			int jokerPoint = wildcardPoker != null ? wildcardPoker.m_point : 0;

			// The model groups hold newly converted Poker lists, so the reordering changes only
			// those lists and never cardGroup's own cards.
			List<ObdaVel.Poker_Card.Rummy.PokerModelGroup> group1 = _genModelGroupFromPBCardGroup(cardGroup, pureStraightIdx, secStraightIdx);
			_adjustStraightCards(group1, jokerPoint);

			ObdaVel.Poker_Card.Rummy.PokerModelCombination modelCombination = new ObdaVel.Poker_Card.Rummy.PokerModelCombination();
			if (modelCombination != null)
			{
				modelCombination.ModelGroups.AddRange(group1);
				// Scoring uses fresh CardGroup copies of cardGroup with the same life indices, so
				// it sees the original card order and not the reordered model lists.
				List<CardGroup> cardGroups = CopyFromPBGroup(cardGroup);
				GG_Combination combine = new GG_Combination();
				int invalidCount = 0;
				int score = combine.CalcGroupListScore(cardGroups, jokerPoint, pureStraightIdx, secStraightIdx, out invalidCount);
				modelCombination.Score = score;
				modelCombination.InvalidCardNum = invalidCount;
			}

			return modelCombination;
		}





		/// <summary>
		/// 生成最优组合
		/// </summary>
		public static ObdaVel.Poker_Card.Rummy.PokerModelCombination GenBestModelGroup(List<ObdaVel.Poker_Card.Rummy.Poker> pokers, ObdaVel.Poker_Card.Rummy.Poker wildcardPoker)
		{
			// A null list or more than 14 cards gives null before any search runs.
			if (pokers == null || pokers.Count > 14)
			{
				return null;
			}


			//拷贝牌，防止被析构了
			List<ObdaVel.Poker_Card.Rummy.Poker> newPokers = CopyPokerListValue(pokers);

			GG_Combination combination = new GG_Combination();
			CombinationInfo info = null;
			// A wildcard that is null or fails isValid leaves jokerPoint at 0.
			int jokerPoint = (wildcardPoker != null && wildcardPoker.isValid()) ? wildcardPoker.m_point : 0;

			combination.GenBestSequenceGroups(newPokers, jokerPoint, out info);
			if (info == null)
			{
				return null;
			}

			// The chosen groups pass through PB groups so that both paths share one classifier.
			// CopyFromGroup keeps only color and point, so IsWildcardPoker is dropped. Score and
			// invalid count come straight from info, and no ace reordering is applied on this
			// path.
			List<GG_GameMsg.PB_CardGroup> pbCardGroups = CopyFromGroup(info.m_card_group);
			List<ObdaVel.Poker_Card.Rummy.PokerModelGroup> group2 = _genModelGroupFromPBCardGroup(pbCardGroups, info.m_firstlife_index, info.m_secondlife_index);

			ObdaVel.Poker_Card.Rummy.PokerModelCombination modelCombination = new ObdaVel.Poker_Card.Rummy.PokerModelCombination();
			if (modelCombination != null)
			{
				modelCombination.ModelGroups.AddRange(group2);
				modelCombination.Score = info.m_score;
				modelCombination.InvalidCardNum = info.m_invalidCardNum;
			}

			return modelCombination;
		}


		/// <summary>
		/// 获取不改变位置的索引
		/// </summary>
		public static bool GetSortedDestIndex(List<ObdaVel.Poker_Card.Rummy.Poker> handcards, List<ObdaVel.Poker_Card.Rummy.Poker> sortedPokers, out int[] destIndexs)
		{
			// Maps each hand card to a position in sortedPokers. Each match blanks its slot in a
			// copy, so duplicate cards land on distinct positions and sortedPokers is left
			// untouched. Example: hand [A, B, A] against sorted [A, A, B] gives [0, 2, 1]. Null
			// lists or unequal counts return false with destIndexs null. A hand card with no
			// unused match returns false with destIndexs allocated but only partly filled.
			destIndexs = null;
			if (handcards == null || sortedPokers == null || handcards.Count != sortedPokers.Count)
			{
				return false;
			}

			List<ObdaVel.Poker_Card.Rummy.Poker> sortedCopy = new List<ObdaVel.Poker_Card.Rummy.Poker>();
			sortedCopy.AddRange(sortedPokers);

			destIndexs = new int[handcards.Count];
			for (int i = 0; i < handcards.Count; i++)
			{
				destIndexs[i] = -1;
				for (int j = 0; j < sortedCopy.Count; j++)
				{
					if (sortedCopy[j] != null && handcards[i].isEqual(sortedCopy[j]))
					{
						destIndexs[i] = j;
						sortedCopy[j] = null;
						break;
					}
				}

				if (destIndexs[i] < 0 || destIndexs[i] >= handcards.Count)
				{
					return false;
				}
			}

			return true;
		}


        #endregion


        #region DataTypeTranfer
        /// <summary>
        /// 拷贝poker列表
        /// </summary>
        public static List<ObdaVel.Poker_Card.Rummy.Poker> CopyPokerListValue(List<ObdaVel.Poker_Card.Rummy.Poker> pokerList)
		{
			// Copies only m_color, m_point and IsWildcardPoker into new Poker objects; pokerList
			// must not be null, because its Count is read without a check.
			List<ObdaVel.Poker_Card.Rummy.Poker> listNew = new List<ObdaVel.Poker_Card.Rummy.Poker>();
			for (int i = 0; i < pokerList.Count; i++)
			{
				ObdaVel.Poker_Card.Rummy.Poker card = new ObdaVel.Poker_Card.Rummy.Poker();
				card.m_color = pokerList[i].m_color;
				card.m_point = pokerList[i].m_point;
				card.IsWildcardPoker = pokerList[i].IsWildcardPoker;
				listNew.Add(card);
			}

			return listNew;
		}

		/// <summary>
		/// 根据group拷贝一个pbGroup
		/// </summary>
		public static List<GG_GameMsg.PB_CardGroup> CopyFromGroup(List<CardGroup> group)
		{
			// Builds new PB groups carrying type, color and point only; group must not be null.
			List<GG_GameMsg.PB_CardGroup> pbGroup = new List<GG_GameMsg.PB_CardGroup>();

			for (int i = 0; i < group.Count; i++)
			{
				GG_GameMsg.PB_CardGroup card = new GG_GameMsg.PB_CardGroup();
				card.type = group[i].m_type;
				for (int j = 0; j < group[i].m_cards.Count; j++)
				{
					GG_GameMsg.GG_PokerCard pokerCard = new GG_GameMsg.GG_PokerCard();
					pokerCard.color = group[i].m_cards[j].m_color;
					pokerCard.point = group[i].m_cards[j].m_point;
					card.cards.Add(pokerCard);
				}

				pbGroup.Add(card);
			}

			return pbGroup;
		}

		/// <summary>
		/// 拷贝Group
		/// </summary>
		public static List<CardGroup> CopyFromPBGroup(List<GG_GameMsg.PB_CardGroup> pbCardGroups)
		{
			// Colors and points are narrowed to byte, so in the default unchecked context a value
			// above 255 wraps instead of failing.
			if (pbCardGroups == null)
			{
				return null;
			}

			List<CardGroup> newGroup = new List<CardGroup>();
			for (int i = 0; i < pbCardGroups.Count; i++)
			{
				CardGroup cardgroup = new CardGroup();
				cardgroup.m_type = pbCardGroups[i].type;
				for (int j = 0; j < pbCardGroups[i].cards.Count; j++)
				{
					ObdaVel.Poker_Card.Rummy.Poker poker = new ObdaVel.Poker_Card.Rummy.Poker((byte)pbCardGroups[i].cards[j].color, (byte)pbCardGroups[i].cards[j].point);
					cardgroup.m_cards.Add(poker);
				}

				newGroup.Add(cardgroup);
			}

			return newGroup;
		}



		/// <summary>
		/// 将牌组类型转换成群组类型
		/// </summary>
		public static List<CardGroup> ConvertPokerModelGroupToCardGroups(List<ObdaVel.Poker_Card.Rummy.PokerModelGroup> modelGroups)
		{
			// Undoes the classification of _genModelGroupFromPBCardGroup only in part. A type-1
			// group marked InvalidStraight comes back as type 0 rather than 1, and any unlisted
			// model type also becomes 0. Cards are copied through CopyPokerListValue, so the
			// result shares no Poker objects with modelGroups.
			if (modelGroups == null)
			{
				return null;
			}

			List<CardGroup> cardGroups = new List<CardGroup>();
			for (int i = 0; i < modelGroups.Count; i++)
			{
				CardGroup singleGroup = new CardGroup();
				switch (modelGroups[i].Type)
				{
					case ObdaVel.Poker_Card.Rummy.PokerModelType.Invalid:
					case ObdaVel.Poker_Card.Rummy.PokerModelType.InvalidStraight:
					case ObdaVel.Poker_Card.Rummy.PokerModelType.InvalideThree:
						{
							singleGroup.m_type = GroupTypeInvalid;
							break;
						}
					case ObdaVel.Poker_Card.Rummy.PokerModelType.FirstLife:
					case ObdaVel.Poker_Card.Rummy.PokerModelType.SecondLife:
					case ObdaVel.Poker_Card.Rummy.PokerModelType.NormalStraight:
						{
							singleGroup.m_type = GroupTypeStraight;
							break;
						}
					case ObdaVel.Poker_Card.Rummy.PokerModelType.NormalThree:
						{
							singleGroup.m_type = GroupTypeSet;
							break;
						}
					default:
						{
							singleGroup.m_type = GroupTypeInvalid;
							break;
						}

				}

				singleGroup.m_cards = CopyPokerListValue(modelGroups[i].Cards);


				cardGroups.Add(singleGroup);
			}

			return cardGroups;
		}


		public static bool IsJoker(GG_GameMsg.GG_PokerCard card, int jokerPoint)
		{
			// A null card is never a joker; with jokerPoint 0, only points of 15 or more match
			// unless a card carries point 0.
			return (card != null) && (card.point == jokerPoint || card.point >= PointJokerMin);
		}
        #endregion

        #region SortOperation

        /// <summary>
        /// 比大小
        /// </summary>
        public static int PokerComparison(ObdaVel.Poker_Card.Rummy.Poker leftCard, ObdaVel.Poker_Card.Rummy.Poker rightCard)
		{
			// Returns -1 when isSmallerByPoint says left is lower, 0 when isEqual holds, and 1
			// otherwise; List.Sort in _adjustStraightCards uses it as its Comparison.
			int isbigger = 0;
			if (leftCard.isSmallerByPoint(rightCard))
			{
				isbigger = -1;
			}
			else if (leftCard.isEqual(rightCard))
			{
				isbigger = 0;
			}
			else
			{
				isbigger = 1;
			}

			return isbigger;
		}

        #endregion


        /// <summary>
        /// 测试用级别牌
        /// </summary>
        public static ObdaVel.Poker_Card.Rummy.Poker TestWildcardPoker()
		{
			// Color 0 and point 15, which equals PointJokerMin, so IsJoker treats this card as a
			// joker whatever jokerPoint is.
			ObdaVel.Poker_Card.Rummy.Poker poker = new ObdaVel.Poker_Card.Rummy.Poker((byte)0, (byte)15);
            return poker;
		}




		/// <summary>
		/// 制造测试牌，客户端用
		/// </summary>
		public static List<ObdaVel.Poker_Card.Rummy.Poker> TestMakePokers()
		{
			// Thirteen cards, within GenBestModelGroup's limit of 14; the color 4 cards 6, 7, 8
			// and 9 are listed out of order.
			List<ObdaVel.Poker_Card.Rummy.Poker> pokers = new List<ObdaVel.Poker_Card.Rummy.Poker>()
			{
				new ObdaVel.Poker_Card.Rummy.Poker((byte)4, (byte)8),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)4, (byte)7),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)4, (byte)9),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)4, (byte)6),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)2, (byte)2),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)2, (byte)5),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)2, (byte)7),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)2, (byte)14),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)2, (byte)13),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)3, (byte)7),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)1, (byte)3),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)3, (byte)11),
				new ObdaVel.Poker_Card.Rummy.Poker((byte)1, (byte)13)
			};

            return pokers;
		}


	}
}
