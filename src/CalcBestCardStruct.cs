/*
 * Holds intermediate results of a card calculation as four public lists, each created empty, in
 * step order: cards, groups before adjustment, leftover cards, adjusted groups.
 */
using System.Collections.Generic;
using ObdaVel.Poker_Card.Rummy;

internal class CalcBestCardStruct
    {
        //步骤1
        public List<Poker> m_sameColorCards = new List<Poker>();

        //步骤2(调整前)
        public List<CardGroup> m_preStraightGroups = new List<CardGroup>();

        //步骤3
        public List<Poker> m_nonePreStraightCards = new List<Poker>();

        //步骤4(调整后)
        public List<CardGroup> m_adjustPreStraights = new List<CardGroup>();
    }
