/*
 * Represents one playing card for Rummy as a color byte and a point byte, plus a wildcard flag.
 * The constructors and CopyFrom all set the card through CreateFrom, except the first two.
 * Validity, scoring, equality and the two sort orders all work only on the raw bytes. Copies made
 * from another Poker or from a network card always have the wildcard flag set to false.
 */
using ObdaVel.Public;
using UnityEngine;

namespace ObdaVel.Poker_Card.Rummy{
    /// <summary>
    /// A plain mutable class; equality is through isEqual, not the == operator.
    /// </summary>
    public class Poker
    {
        /// <summary>
        /// 是否是百搭牌
        /// </summary>
        public bool IsWildcardPoker;
        /// <summary>
        /// Matches the PokerColor values 1 to 4; 0 means unset.
        /// </summary>
        public byte m_color;
        /// <summary>
        /// Matches the PokerPoint values 2 to 16. Aces are high at 14, and 15 and 16 are jokers.
        /// </summary>
        public byte m_point;
        #region 花色枚举
        public enum PokerColor {
            spades = 1,
            hearts = 2,
            clubs = 3,
            diamonds = 4,
        }
        #endregion

        #region 点数枚举
        public enum PokerPoint {
            P2        = 2,
            P3        = 3,
            P4        = 4,
            P5        = 5,
            P6        = 6,
            P7        = 7,
            P8        = 8,
            P9        = 9,
            P10       = 10,
            J         = 11,
            Q         = 12,
            K         = 13,
            A         = 14,
            JOKER1    = 15,
            JOKER2    = 16,
        }
        #endregion
        public Poker() {
            m_color = 0;
            m_point = 0;
            IsWildcardPoker = false;
        }
        public Poker(byte color, byte point) {
            m_color = color;
            m_point = point;
            IsWildcardPoker = false;
        }
        public Poker(byte color, byte point,bool IsWildcardPoker) {
            CreateFrom(color, point, IsWildcardPoker);
        }
        /// <summary>
        /// With a null card, no fields are assigned, so the result has color 0, point 0 and no
        /// wildcard flag.
        /// </summary>
        public Poker(Poker card)
        {
            //此构造方法多用来做备份，不做牌型计算所以IsWildcardPoker直接赋值为false
            if (card != null)
            {
                CreateFrom(card.m_color, card.m_point, false);
            }
        }
        public Poker(GG_GameMsg.GG_PokerCard card)
        {
            if (card != null)
            {
                CreateFrom((byte)card.color, (byte)card.point, false);
            }
        }

        /// <summary>
        /// card must be non-null, because its color and point are read directly. Returns this
        /// object.
        /// </summary>
        public Poker CopyFrom(GG_GameMsg.GG_PokerCard card)
        {            
            return CreateFrom((byte)card.color, (byte)card.point, false);
        }
        /// <summary>
        /// Returns this, so a call can be chained straight after new Poker().
        /// </summary>
        public Poker CreateFrom(byte color, byte point,bool IsWildcardPoker = false) {
            this.m_color = color;
            this.m_point = point;
            this.IsWildcardPoker = IsWildcardPoker;
            return this;
        }
        public bool is_valid_card()
        {
            // A card is valid if it has a color from 1 to 4 and a point from 2 to 14, or if its
            // point is 15 or 16 with any color. For example, color 0 with point 15 is valid, and
            // color 2 with point 1 is not.
            return ((m_color >= 1 && m_color <= 4 && m_point >= 2 && m_point <= 14)
                || m_point == 15
                || m_point == 16);
        }
        public bool isValid() {
            // Same test as is_valid_card.
            return ((m_color >= 1 && m_color <= 4 && m_point >= 2 && m_point <= 14)
                    || m_point == 15
                    || m_point == 16);
        }
        public int get_score(int joker_point) {
            // Points 2 to 10 score their face value, and J, Q, K and A (11 to 14) score 10. The
            // joker rank, points 15 and 16, and out-of-range points score 0. For example, with
            // joker_point 5, a 5 scores 0 and a K scores 10.
            if (m_point >= 2 && m_point <= 14 && m_point != joker_point) {
                int point = m_point;
                if(point>10) {
                    point = 10;
                }
                return point;
			}else {
				return 0;
			}
        }
        /// <summary>
        /// 牌是否相等(百搭牌参与计算)
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool isEqual(Poker other){
			if (other == null) {
				return false;
			}
			// Compares color and point only, so two cards that differ only in IsWildcardPoker
			// count as equal.
			return m_color == other.m_color
				&& m_point == other.m_point
                ;
        }
        public bool isEqual(GG_GameMsg.GG_PokerCard other)
        {
            if (other == null)
            {
                return false;
            }
            return m_color == other.color
                && m_point == other.point
                ;
        }
        /// <summary>
        /// 牌是否不相等(百搭牌参与计算)
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool isNotEqual(Poker other) {
			// A null other gives true, because isEqual returns false for null.
			return !isEqual (other);
		}
        /// <summary>
        /// 牌是否小于(百搭牌参与计算)
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true:代表自己的牌色小于other;false: 代表自己的牌色大于等于other</returns>
        public bool isSmallerByPoint(Poker other) {
			if (other == null) {
				return false;
			}
			// Sorts by point, then by color. [hearts,5] comes before [spades,6]. With equal
			// points, spades (1) comes before hearts (2).
			if (m_point != other.m_point) {
				return m_point <other.m_point;
			} else {
				return m_color < other.m_color;
			}
		}
        public bool isSmallerByColor(Poker other) {
            if (other == null) {
                return false;
            }
            // Sorts by color first, then by point, so all spades come before any hearts.
            if (m_color != other.m_color) {
                return m_color < other.m_color;
            }
            else {
                return m_point < other.m_point;
            }
        }
        public static bool isJoker(Poker card, int jokerPoint) {
            // Counts as joker any card whose point equals jokerPoint, in any suit, and every card
            // with point 15 or 16. A null card gives false.
            return card != null && (card.m_point == jokerPoint || card.m_point >= (int)PokerPoint.JOKER1);
        }

        public override string ToString() {
            // Casts the raw bytes to the enums. Values outside the enums, such as color 0, print
            // as numbers.
            return string.Format("[{0},{1}]", (PokerColor)this.m_color, (PokerPoint)this.m_point);
        }
    }
}
