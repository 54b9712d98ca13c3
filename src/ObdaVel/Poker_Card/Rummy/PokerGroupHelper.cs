/*
 * Keeps a rummy hand as an ordered list of card groups and reshapes it as the player moves cards.
 * Card positions are flat indexes counted across all groups in order, and GetGroupPosByIndex turns
 * one into a group index and a position inside that group. The move, insert and remove methods all
 * rely on that lookup. A group typed Invalid, InvalideThree or InvalidStraight counts as disabled.
 * The extension methods merge, split and regroup disabled groups, UpdateGroup assigns the life and
 * meld types, and UpdateScore writes Score.
 */
namespace ObdaVel.Poker_Card.Rummy
{
  using System.Collections.Generic;
  using System.Text;

  public static class PokerGroupHelper
  {
    /// <summary>
    /// Merges each run of adjacent disabled groups into one new Invalid group that holds their
    /// cards in order. For example, [A valid, B Invalid, C InvalidStraight, D valid] becomes [A,
    /// B+C, D]. A run that reaches the end of the list is closed by j equal to Count.
    /// </summary>
    public static void BuildInvalidGroup(this PokerModelCombination combination)
    {
      List<PokerModelGroup> ModelGroups = combination.ModelGroups;
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        if (!IsEnableGroup(ModelGroups[i]))
        {
          for (int j = i + 1; j < ModelGroups.Count + 1; j++)
          {
            if (j == ModelGroups.Count || IsEnableGroup(ModelGroups[j]))
            {
              PokerModelGroup invalidModelGroup = new PokerModelGroup();
              invalidModelGroup.Type = PokerModelType.Invalid;
              for (int x = i; x < j; x++)
              {
                invalidModelGroup.Cards.AddRange(ModelGroups[x].Cards);
              }
              ModelGroups.RemoveRange(i, j - i);
              ModelGroups.Insert(i, invalidModelGroup);
              // Steps past the merged group so the scan resumes after it.
              i = i + 1;
              break;
            }
          }
        }
      }
    }
    /// <summary>
    /// Normalizes the disabled groups first. If flat index pos then falls in a disabled group, it
    /// looks for a contiguous slice of that group that contains the card, has at least three cards,
    /// and forms a straight or a three of a kind with the joker. A found slice becomes a returned
    /// UserGroup, placed between Invalid groups holding the cards before and after it. If no slice
    /// is found, the method returns null and the list stays as BuildInvalidGroup left it.
    /// </summary>
    public static PokerModelGroup UpdateInvalidGroup(this PokerModelCombination combination, int pos, int joker)
    {
      BuildInvalidGroup(combination);
      List<PokerModelGroup> ModelGroups = combination.ModelGroups;

      int idx ;
      int groupPos;

      if (combination.GetGroupPosByIndex(pos, out idx, out groupPos))
      {
        PokerModelGroup modelGroup = ModelGroups[idx];
        if (!IsEnableGroup(modelGroup))
        {
          Poker minPoker = modelGroup.Cards[(groupPos)];
          List<Poker> cards = new List<Poker>();
          cards.AddRange(modelGroup.Cards);

          int InvalidMinPos = -1;
          for (int i = 0; i < cards.Count; i++)
          {
            if (cards[i] == minPoker)
            {
              InvalidMinPos = i;
              break;
            }
          }
          // Right starts at the last card and moves down to the card; for each right, left moves
          // up from 0 to the card, and the first match wins. With 5 cards and the card at 2, the
          // slices tried are 0-4, 1-4, 2-4, 0-3, 1-3, then 0-2.
          int right = cards.Count - 1;
          int left = 0;
          do
          {
            left = 0;
            do
            {
              List<Poker> listA = cards.GetRange(left, right - left + 1);

              // A slice only gets shorter as left grows, so once one has fewer than three cards,
              // the rest for this right do too.
              if (listA.Count < 3)
              {
                break;
              }
              if (GG_Combination.IsUnorderedCardsStraight(listA, joker) || GG_Combination.is_cards_three_of_kind(listA, joker))
              {
                List<Poker> listB = cards.GetRange(0, left);
                List<Poker> listC = cards.GetRange(right + 1, cards.Count - right - 1);

                PokerModelGroup RecreatedGroup = new PokerModelGroup()
                {
                  Cards = listA,
                  Type = PokerModelType.UserGroup
                };
                ModelGroups.RemoveAt(idx);
                ModelGroups.Insert(idx, new PokerModelGroup()
                {
                  Cards = listB,
                  Type = PokerModelType.Invalid,
                });
                ModelGroups.Insert(idx + 1, RecreatedGroup);
                ModelGroups.Insert(idx + 2, new PokerModelGroup()
                {
                  Cards = listC,
                  Type = PokerModelType.Invalid,
                });
                // Drops the prefix or suffix group when the slice reached an edge of the group,
                // along with any other empty group in the list.
                for (int i = 0; i < ModelGroups.Count; i++)
                {
                  if (ModelGroups[i].Cards.Count == 0)
                  {
                    ModelGroups.RemoveAt(i);
                    i--;
                  }
                }
                return RecreatedGroup;
              }
              left++;
            } while (left <= InvalidMinPos);
            right--;
          } while (right >= InvalidMinPos);
        }
      }
      return null;
    }
    /// <summary>
    /// Splits each disabled group into runs of adjacent cards with the same m_color and appends
    /// each run as a new UserGroup at the end. It then removes every disabled group. Only adjacent
    /// cards are joined: colors H, H, S, H give the runs [H,H], [S] and [H].
    /// </summary>
    public static void AutoGroupByColor(this PokerModelCombination combination)
    {
      List<PokerModelGroup> ModelGroups = combination.ModelGroups;
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (IsEnableGroup(model))
          continue;

        // The appended groups are UserGroup, so this loop skips them when it reaches them.
        int cardNum = 0;
        int start = 0;
        for (int j = 0; j < model.Cards.Count; j++)
        {
          cardNum++;
          if (j == model.Cards.Count - 1 || model.Cards[j].m_color != model.Cards[j + 1].m_color)
          {
            List<Poker> cardList = new List<Poker>();
            cardList.AddRange(model.Cards.GetRange(start, cardNum));
            ModelGroups.Add(new PokerModelGroup() { Cards = cardList, Type = PokerModelType.UserGroup });
            cardNum = 0;
            start = j + 1;
          }
        }

      }
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (IsEnableGroup(model))
          continue;

        ModelGroups.Remove(model);
        i--;
      }
    }
    /// <summary>
    /// Demotes the given group from UserGroup to Invalid if it is still in the list. Other types,
    /// groups not in the list and null are left alone.
    /// </summary>
    public static void CheckAutoGroup(this PokerModelCombination combination, PokerModelGroup group)
    {
      if (group == null)
        return;
      List<PokerModelGroup> ModelGroups = combination.ModelGroups;
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        if (ModelGroups[i] != group)
          continue;
        if (group.Type == PokerModelType.UserGroup)
        {
          group.Type = PokerModelType.Invalid;
        }
        break;
      }
    }
    /// <summary>
    /// Only disabled groups and plain UserGroup groups add their card score. Groups typed as lives
    /// or as normal melds are not counted.
    /// </summary>
    public static void UpdateScore(this PokerModelCombination combination, int joker)
    {
      List<PokerModelGroup> ModelGroups = combination.ModelGroups;

      int score = 0;
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (!IsEnableGroup(model) || model.Type == PokerModelType.UserGroup)
          score += GG_Combination.caculate_card_score(model.Cards, joker);
      }
      combination.Score = score;
    }
    /// <summary>
    /// Assigns types in a fixed order: the first enabled pure straight becomes FirstLife, then the
    /// first other enabled straight, jokers allowed, becomes SecondLife. Without a first life,
    /// every enabled group becomes UserGroup; without a second life, all enabled groups except the
    /// first life do. When both exist, each remaining group is tested as a straight, then as a
    /// three of a kind, and becomes NormalStraight, NormalThree or stays UserGroup. The score is
    /// recomputed in every case.
    /// </summary>
    public static void UpdateGroup(this PokerModelCombination combination, int joker)
    {
      List<PokerModelGroup> ModelGroups = combination.ModelGroups;
      PokerModelGroup pureGroup = FindFirstGroup(ModelGroups);
      if (pureGroup == null)
      {
        ChangeToUserGroupWithOut(ModelGroups, new List<PokerModelGroup>());
        UpdateScore(combination, joker);
        return;
      }
      pureGroup.Type = PokerModelType.FirstLife;
      PokerModelGroup secondPureGroup = FindSecondGroup(ModelGroups, joker);
      if (secondPureGroup == null)
      {
        ChangeToUserGroupWithOut(ModelGroups, new List<PokerModelGroup>() { pureGroup });
        UpdateScore(combination, joker);
        return;
      }
      secondPureGroup.Type = PokerModelType.SecondLife;
      // Resets the other enabled groups first, so a NormalStraight or NormalThree type from an
      // earlier call does not survive.
      ChangeToUserGroupWithOut(ModelGroups, new List<PokerModelGroup>() { pureGroup, secondPureGroup });
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (!IsEnableGroup(model) || model.Type == PokerModelType.FirstLife || model.Type == PokerModelType.SecondLife)
          continue;
        if (GG_Combination.IsUnorderedCardsStraight(model.Cards, joker))
        {
          model.Type = PokerModelType.NormalStraight;
        }
        else if (GG_Combination.is_cards_three_of_kind(model.Cards, joker))
        {
          model.Type = PokerModelType.NormalThree;
        }
      }
      UpdateScore(combination, joker);
    }
    static PokerModelGroup FindFirstGroup(List<PokerModelGroup> ModelGroups)
    {
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (!IsEnableGroup(model))
          continue;
        if (GG_Combination.IsUnorderedCardsPureStraight(model.Cards))
        {
          return model;
        }
      }
      return null;
    }
    static void ChangeToUserGroupWithOut(List<PokerModelGroup> ModelGroups, List<PokerModelGroup> groups)
    {
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (!IsEnableGroup(model) || groups.Contains(model))
          continue;
        model.Type = PokerModelType.UserGroup;
      }
    }
    /// <summary>
    /// Skips groups already typed FirstLife, so the first life must be typed before this runs.
    /// </summary>
    static PokerModelGroup FindSecondGroup(List<PokerModelGroup> ModelGroups, int joker)
    {
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        PokerModelGroup model = ModelGroups[i];
        if (!IsEnableGroup(model) || model.Type == PokerModelType.FirstLife)
          continue;
        if (GG_Combination.IsUnorderedCardsStraight(model.Cards, joker))
        {
          return model;
        }
      }
      return null;
    }
    /// <summary>
    /// Enabled means the type is none of the three invalid types; PokerModelCombination keeps its
    /// own copy of the same test.
    /// </summary>
    static bool IsEnableGroup(PokerModelGroup model)
    {
      return model.Type != PokerModelType.Invalid && model.Type != PokerModelType.InvalideThree &&
             model.Type != PokerModelType.InvalidStraight;
    }

  }

  /// <summary>
  /// A new group starts as Invalid with no cards.
  /// </summary>
  public class PokerModelGroup
  {
    public PokerModelType Type = PokerModelType.Invalid;
    public List<Poker> Cards = new List<Poker>();

    public override string ToString()
    {
      StringBuilder cardStr = new StringBuilder();
      for (int i = 0; i < Cards.Count; i++)
      {
        cardStr.Append(Cards[i].ToString());
        cardStr.Append(" ");
      }
      return string.Format("{0}:{1}", Type.ToString(), cardStr.ToString());
    }
  }

  /// <summary>
  /// Score is written by UpdateScore. InvalidCardNum is only read here, by IsCanDeclare.
  /// </summary>
  public class PokerModelCombination
  {
    public int Score = 0;
    public int InvalidCardNum = 0;
    public List<PokerModelGroup> ModelGroups = new List<PokerModelGroup>();

    public override string ToString()
    {
      StringBuilder cardStr = new StringBuilder();
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        cardStr.Append(ModelGroups[i].ToString());
        cardStr.Append(" ");
      }

      return cardStr.ToString();
    }

    /// <summary>
    /// After a card change, resets an enabled group of two or more cards to UserGroup so an earlier
    /// meld type is dropped. Groups with one card or none, and disabled groups, keep their type.
    /// </summary>
    void CheckGroup(PokerModelGroup model)
    {
      if (model.Cards.Count == 1)
      {
      }
      else if (model.Cards.Count > 1 && IsEnableGroup(model))
      {
        model.Type = PokerModelType.UserGroup;
      }
    }

    bool IsEnableGroup(PokerModelGroup model)
    {
      return model.Type != PokerModelType.Invalid && model.Type != PokerModelType.InvalideThree &&
             model.Type != PokerModelType.InvalidStraight;
    }

    /// <summary>
    /// from and to are flat indexes, and the card inserted is the poker argument rather than one
    /// read from the group. Within one group, both positions come from the layout before the
    /// removal. Across groups, InsertCardByIndex resolves to again after the removal, in the layout
    /// without the moved card. Nothing moves if either index is past the last card, but the log
    /// line is written either way.
    /// </summary>
    public void MoveCard(int from, int to, Poker poker)
    {
      int fromIndex ;
      int fromGroupPos ;
      int toIndex ;
      int toGroupPos ;
      if (GetGroupPosByIndex(from, out fromIndex, out fromGroupPos)
        && GetGroupPosByIndex(to, out toIndex, out toGroupPos))
      {
        if (toIndex == fromIndex)
        {
          PokerModelGroup group = ModelGroups[fromIndex];
          group.Cards.RemoveAt(fromGroupPos);
          group.Cards.Insert(toGroupPos, poker);
        }
        else
        {
          RemoveCardByIndex(from);
          InsertCardByIndex(to, poker);
        }

      }
      Gaple.TFDebugLog.DebugLog("MoveCard: from =", from.ToString());
    }

    /// <summary>
    /// Removes only the first card for which isEqual is true, scanning groups in order. A group
    /// left empty is dropped, and a group left with one card becomes Invalid.
    /// </summary>
    public void RemoveCard(Poker poker)
    {
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        for (int j = 0; j < ModelGroups[i].Cards.Count; j++)
        {
          if (ModelGroups[i].Cards[j].isEqual(poker))
          {
            ModelGroups[i].Cards.RemoveAt(j);
            if (ModelGroups[i].Cards.Count == 0)
            {
              ModelGroups.RemoveAt(i);
            }
            else if (ModelGroups[i].Cards.Count == 1)
            {
              ModelGroups[i].Type = PokerModelType.Invalid;
            }
            return;
          }
        }
      }
    }
    /// <summary>
    /// An index past the last card does nothing. A group emptied by the removal is dropped after
    /// CheckGroup has run on it.
    /// </summary>
    public void RemoveCardByIndex(int idx)
    {
      int groupIndex;
      int groupPos;
      if (GetGroupPosByIndex(idx, out groupIndex, out groupPos))
      {
        PokerModelGroup group = ModelGroups[groupIndex];
        group.Cards.RemoveAt(groupPos);
        CheckGroup(group);
        if (group.Cards.Count == 0)
        {
          ModelGroups.Remove(group);
        }
      }

    }

    /// <summary>
    /// Records where a card sat before any removal happened.
    /// </summary>
    class stPokerInGroup
    {
      public int groupIndex;
      public int groupPos;
      public Poker poker;
    }
    /// <summary>
    /// Resolves every index against the unchanged layout first, so removing one card does not shift
    /// the others. For example, with group sizes 3 and 4 and indexes {1, 4}, the positions are
    /// (0,1) and (1,1). Each card is then removed with List.Remove from its recorded group. Touched
    /// groups are checked while the group indexes are still valid, and only then are empty groups
    /// dropped. Indexes past the last card are skipped.
    /// </summary>
    public void RemoveCardByIndexList(List<int> idxs)
    {
      List<stPokerInGroup> m_ToRemovePokers = new List<stPokerInGroup>();
      foreach (var index in idxs)
      {
        int groupIdx;
        int groupPos;
        if (GetGroupPosByIndex(index, out groupIdx, out groupPos))
        {
          m_ToRemovePokers.Add(new stPokerInGroup()
          {
            groupIndex = groupIdx,
            groupPos = groupPos,
            poker = ModelGroups[groupIdx].Cards[groupPos]
          });
        }
      }
      for (int i = 0, l = m_ToRemovePokers.Count; i < l; i++)
      {
        var stPoker = m_ToRemovePokers[i];
        var groupIndex = stPoker.groupIndex;
        var groupPos = stPoker.groupPos;
        var poker = stPoker.poker;
        ModelGroups[groupIndex].Cards.Remove(poker);
      }
      for (int i = 0; i < m_ToRemovePokers.Count; i++)
      {
        var stPoker = m_ToRemovePokers[i];
        var groupIndex = stPoker.groupIndex;
        var groupPos = stPoker.groupPos;
        CheckGroup(ModelGroups[groupIndex]);
      }
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        if (ModelGroups[i].Cards.Count == 0)
        {
          ModelGroups.RemoveAt(i);
          i--;
        }
      }
    }

    public void InsertGroup(int groupIndex, PokerModelGroup group)
    {
      ModelGroups.Insert(groupIndex, group);
    }
    /// <summary>
    /// Inserts the card so that it ends up at flat index idx. An enabled group then goes through
    /// CheckGroup, which resets it to UserGroup because it now holds at least two cards. An index
    /// past the last card appends to the last group if that group is disabled or a UserGroup, and
    /// otherwise puts the card in a new UserGroup so a meld is left as it was. That path reads the
    /// last group, so the list must not be empty.
    /// </summary>
    public void InsertCardByIndex(int idx, Poker poker)
    {
      int groupIndex;
      int groupPos;

      if (GetGroupPosByIndex(idx, out groupIndex, out groupPos))
      {
        PokerModelGroup group = ModelGroups[groupIndex];
        if (group.Type == PokerModelType.Invalid || group.Type == PokerModelType.InvalideThree ||
            group.Type == PokerModelType.InvalidStraight)
        {
          group.Cards.Insert(groupPos, poker);
        }
        else
        {
          group.Cards.Insert(groupPos, poker);
          CheckGroup(group);
        }
      }
      else
      {
        PokerModelGroup group = ModelGroups[ModelGroups.Count - 1];
        if (IsEnableGroup(group) && group.Type != PokerModelType.UserGroup)
        {
          ModelGroups.Add(new PokerModelGroup()
          {
            Type = PokerModelType.UserGroup,
            Cards = new List<Poker>() { poker }
          });
        }
        else
        {
          group.Cards.Add(poker);
        }
      }
    }

    /// <summary>
    /// Walks the groups with j as the running card count, and the first group whose running total
    /// exceeds idx holds the card. For sizes 3, 4, 2 and idx 5, j goes to 3 and then 7, giving
    /// groupIndex 1 and groupPos 4 + 5 - 7 = 2. An idx at or past the total returns false with both
    /// outputs set to -1.
    /// </summary>
    public bool GetGroupPosByIndex(int idx, out int groupIndex, out int groupPos)
    {
      int j = 0;
      for (int i = 0; i < ModelGroups.Count; i++)
      {
        List<Poker> list = ModelGroups[i].Cards;
        j = j + list.Count;
        if (idx < j)
        {
          groupPos = list.Count + idx - j;
          groupIndex = i;
          return true;
        }
      }
      {
        groupIndex = -1;
        groupPos = -1;
        return false;
      }
    }
    /// <summary>
    /// Decides whether the hand can be declared and which card goes with the declaration.
    /// InvalidCardNum must be at most 1 and equal the count of cards in groups typed exactly
    /// Invalid, and the hand must hold more than TABLE_MAX_RESERVED_HANDCARD_NUM cards. With Score
    /// 0, the card and its indexes come from post_valid_group_biggest_card, and a new Poker copy is
    /// returned. Otherwise the check passes only with exactly one invalid card, and that card sits
    /// alone in an Invalid group found by the scan.
    /// </summary>
    public bool IsCanDeclare(int jokerPoint, out Poker card, out int idxInGroups, out int idxInCards)
    {
      card = null;
      idxInGroups = -1;
      idxInCards = -1;

      if (ModelGroups == null || ModelGroups.Count <= 0) { return false; }
      if (InvalidCardNum > 1) { return false; }
      int totalCards = 0;
      int invalidCards = 0;
      for (int i = 0, l = ModelGroups.Count; i < l; i++)
      {
        PokerModelGroup group = ModelGroups[i];
        if (group == null || group.Cards == null) { continue; }
        totalCards += group.Cards.Count;
        if (group.Type == PokerModelType.Invalid)
        {
          invalidCards += group.Cards.Count;
          // A later single-card Invalid group overwrites an earlier one. When only one invalid
          // card exists, this is that card.
          if (group.Cards.Count == 1)
          {
            card = group.Cards[0];
            idxInGroups = i;
            idxInCards = 0;
          }
        }
      }
      if (invalidCards != InvalidCardNum) { return false; }
      if (totalCards <= ObdaVel.Table.Rummy.TableDefines.TABLE_MAX_RESERVED_HANDCARD_NUM) { return false; }
      if (Score == 0)
      {

        List<CardGroup> list = Gaple.Table.PokerCalculate.ConvertPokerModelGroupToCardGroups(ModelGroups);
        Poker biggestCard = new Poker();
        GG_Combination.post_valid_group_biggest_card(list, jokerPoint, out biggestCard, out idxInGroups, out idxInCards);
        if (biggestCard != null && idxInGroups >= 0 && idxInCards >= 0)
        {
          card = new Poker(biggestCard.m_color, biggestCard.m_point);
          return true;
        }
        return false;
      }
      else
      {
        return InvalidCardNum == 1;
      }
    }

    /// <summary>
    /// Appends, in group order, what CopyValueFromPokers returns for each group. Does nothing when
    /// either list is null.
    /// </summary>
    public void GetPokers(List<Poker> pokers)
    {
      if (pokers == null || ModelGroups == null) { return; }
      for (int i = 0, l = ModelGroups.Count; i < l; i++)
      {
        PokerModelGroup group = ModelGroups[i];
        if (group != null && group.Cards != null)
        {
          List<Poker> list = Gaple.Table.PokerCalculate.CopyValueFromPokers(group.Cards); // 需要将Poker复制一份放到参数中，不能直接取引用，引用外部对象会造成运算错误
          pokers.AddRange(list);
        }
      }
    }
    /// <summary>
    /// Appends the groups' own Poker objects, so changing one of them changes the card inside the
    /// combination.
    /// </summary>
    public void GetRefOfPokers(List<Poker> pokers)
    {
      if (pokers == null || ModelGroups == null) { return; }
      for (int i = 0, l = ModelGroups.Count; i < l; i++)
      {
        PokerModelGroup group = ModelGroups[i];
        if (group != null && group.Cards != null)
        {
          pokers.AddRange(group.Cards);
        }
      }
    }
  }

}
