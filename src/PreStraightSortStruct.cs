/// <summary>
/// Holds four integers per group: card count, maximum point, colour and group index.
/// </summary>
internal class PreStraightSortStruct
    {
        public int m_cardNum;
        public int m_maxPoint;
        public int m_color;
        public int m_groupIdx;
    }
