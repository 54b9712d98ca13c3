/*
 * Plain data holders for card-combination results: CardGroup pairs a group type with its cards,
 * CombinationInfo gathers a scored arrangement of groups plus life-card and invalid-card
 * bookkeeping, and CardRelation tags one card with a relatedness degree.
 */
using System.Collections.Generic;
using ObdaVel.Poker_Card.Rummy;
using GG_GameMsg;
using Gaple;

public class CardGroup
{
    public int m_type;
    public List<Poker> m_cards = new List<Poker>();
    /// <summary>
    /// Kinds of card group; GROUP_INVALID is 0, the same as the default of an unset int.
    /// </summary>
    public enum ModelType
    {
        GROUP_INVALID = 0,
        GROUP_STAIGHT = 1,
        GROUP_THREE_KIND = 2,
        GROUP_USER = 3,
    }
}
public class CombinationInfo
{
    public int m_score;
    public bool m_is_has_firtlife;
    public bool m_is_has_secondelife;
    public int m_firstlife_index;//第一张生命牌的索引
    public int m_secondlife_index;//第二张生命牌索引
    public int m_invalidCardNum; // 无效牌的张数
    public List<CardGroup> m_card_group = new List<CardGroup>();
    public List<Poker> m_valid_cards = new List<Poker>();
    public CombinationInfo()
    {
        m_score = 0;
        m_is_has_firtlife = false;
        m_is_has_secondelife = false;
        // An index of -1 means no such card has been set.
        m_firstlife_index = -1;//第一张生命牌的索引
        m_secondlife_index = -1;//第二张生命牌索引
        m_invalidCardNum = 0;
    }
}
public class CardRelation
{
    public Poker m_card = new Poker();
    public int m_relate_degree;
    public CardRelation()
    {
        m_relate_degree = 0;
    }
}
