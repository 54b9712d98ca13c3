/*
 * Renders one card's visuals from a Poker record by switching child GameObjects on and off and
 * assigning sprites taken from the PokerSpriteManager singleton. UpdatePokerInfo stores the card
 * and its big- or small-card property. Init then calls Reset to put the view back in a face-up,
 * white, non-wildcard state before it picks a layout from the point value. Points 2 to 14 get
 * number and suit sprites, 15 and 16 get a king face, and any other point keeps only the reset
 * state. PokerSpriteManager.Instance must be set before a point from 2 to 14 is drawn, because the
 * sprite helpers read it without a null check.
 */
using UnityEngine;
using ObdaVel.Poker_Card.Rummy;
using Gaple;
using ObdaVel;
using UnityEngine.UI;

namespace ObdaVel.Table.Rummy {
    /// <summary>
    /// Displays a single playing card.
    /// </summary>
    public class PokerScripts : MonoBehaviour {

        #region 数据(卡牌数据)

        //Real data.
        public Poker m_poker;
        #endregion

        /// <summary>
        /// goPokerFace and goPokerBack are switched as a pair by ShowPokerFace and ShowPokerBack,
        /// and goPanel follows the face.
        /// </summary>
        public GameObject goPokerFace;
        public GameObject goPokerBack;
        public GameObject goJoker;
        /// <summary>
        /// ShowKingPoker sets goKingJoker and goNotKingJoker to opposite states.
        /// </summary>
        public GameObject goKingJoker;
        public GameObject goNotKingJoker;
        /// <summary>
        /// ShowImgJoker switches goImageJoker, goJokerFace and goNormalPokerFace together, and the
        /// normal face shows whenever the joker pieces are hidden.
        /// </summary>
        public GameObject goImageJoker;
        public GameObject goPanel;
        public GameObject goJokerFace;
        public GameObject goNormalPokerFace;

        /// <summary>
        /// Every UpdatePokerInfo call sets these to NORMAL and DISABLE_LISTEN_EVENT, even when the
        /// card is null or unchanged.
        /// </summary>
        public CardType m_curType;
        public CardListenState m_listenState;

        /// <summary>
        /// ShowBigKingPoker always sets these two to opposite states.
        /// </summary>
        public GameObject goBigKingPoker;             //大王脸
        public GameObject goSmallKingPoker;         //小王脸

        /// <summary>
        /// The sprite helpers fill these images, and only one of imgBigPokerFlowerColor and
        /// imgBigCharacterPokerFlowerColor is left active, depending on the point.
        /// </summary>
        public Image imgPokerNum;
        public Image imgSmallPokerFlowerColor;
        public Image imgBigPokerFlowerColor;
        public Image imgBigCharacterPokerFlowerColor;

        //牌的属性：大牌或小牌
        private CardProperty cardProperty;

        /// <summary>
        /// 显示背面
        /// </summary>
        public void ShowPokerBack() {
            // Each object is null-checked, so a prefab without a back, face or panel does not
            // throw here; the panel is hidden along with the face.
            if (null != goPokerBack) {
                goPokerBack.SetActive(true);
            }
            if (null != goPokerFace) {
                goPokerFace.SetActive(false);
            }
            if (null != goPanel) {
                goPanel.SetActive(false);
            }
        }

        /// <summary>
        /// 显示彩头图片
        /// </summary>
        public void ShowImgJoker(bool isShow = true)
        {
            // The checks run in order and each missing object returns early, so a missing
            // goJokerFace leaves goImageJoker already switched and goNormalPokerFace untouched.
            if (null == goImageJoker)
            {
                TFDebugLog.Error("PokerSprites:ShowJoker,goJoker is null");
                return;
            }
            goImageJoker.SetActive(isShow);
            if (null == goJokerFace)
            {
                TFDebugLog.Error("PokerSprites:ShowJoker,goJokerFace is null");
                return;
            }
            goJokerFace.SetActive(isShow);
            if (null == goNormalPokerFace)
            {
                TFDebugLog.Error("PokerSprites:ShowJoker,goJokerFace is null");
                return;
            }
            // Inverted so the normal face shows exactly when the wildcard pieces are hidden.
            goNormalPokerFace.SetActive(!isShow);
        }

        /// <summary>
        /// 显示正面
        /// </summary>
        public void ShowPokerFace() {
            if (null != goPokerBack) {
                goPokerBack.SetActive(false);
            }
            if (null != goPokerFace) {
                goPokerFace.SetActive(true);
            }
            // enable panel 
            if (null != goPanel) {
                goPanel.SetActive(true);
            }
        }

        /// <summary>
        /// 显示上方一半王牌
        /// </summary>
        public void ShowKingPoker(bool isShow) {
            if (null != goKingJoker) {
                goKingJoker.SetActive(isShow);
            }
            if (null != goNotKingJoker) {
                goNotKingJoker.SetActive(!isShow);
            }
        }

        /// <summary>
        /// 显示大王或小王
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowBigKingPoker(bool isShow) {
            // Passing true shows the big-king face and hides the small one; Init passes true only
            // for point 16.
            if (null != goBigKingPoker) {
                goBigKingPoker.SetActive(isShow);
            }
            if (null != goSmallKingPoker) {
                goSmallKingPoker.SetActive(!isShow);
            }
        }

        /// <summary>
        /// 彩头
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowJokerPoker(bool isShow) {
            // Only goJoker is switched here; the pieces handled by ShowImgJoker keep their state.
            if (null != goJoker) {
                goJoker.SetActive(isShow);
            }
        }

        /// <summary>
        /// 更新卡牌信息
        /// </summary>
        /// <param name="m_poker">卡牌数据</param>
        public void UpdatePokerInfo(Poker m_poker, CardProperty cardProperty = CardProperty.BIG_CARD) {
            // These three fields are written before the null and same-card checks, so they change
            // even when nothing is redrawn.
            this.cardProperty = cardProperty;
            m_curType = CardType.NORMAL;
            // disable listen event
            m_listenState = CardListenState.DISABLE_LISTEN_EVENT;

            if (null == m_poker) {
                return;
            }

            // The object cast forces a reference comparison, so passing the same Poker instance
            // again skips Init and its sprites are not rebuilt.
            if ((object)this.m_poker == m_poker) {
                return;
            }

            this.m_poker = m_poker;

            Init(m_poker);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="poker"></param>
        public void Init(Poker poker) {
            if (null == poker) {
                return;
            }

            // Reset runs first, so a reused view drops the tint, wildcard image and king half left
            // by the previous card.
            Reset();

            // The wildcard image is toggled only when goJoker is assigned; ShowImgJoker itself
            // checks goImageJoker.
            if (null != goJoker)
            {
                if (m_poker.IsWildcardPoker) {
                    ShowImgJoker(true);
                } else {
                    ShowImgJoker(false);
                }
            }

            int num = m_poker.m_point;

            // For example, point 10 hides the king half and draws number index 8 plus the suit
            // sprites. Point 16 shows the king half with the big-king face, and point 15 shows the
            // small-king face. Points outside 2 to 16 keep the reset state.
            if (num >= 2 && num <= 14) {
                ShowKingPoker(false);

                //设置卡牌数字图片
                _setNumSprite();

                //设置卡牌小花色图片
                _setSmallFlowerColorSprite();

                //设置卡牌大花色图片
                _setBigFlowerColorSprite();
            } else if (num == 15 || num == 16) {
                ShowKingPoker(true);
                ShowBigKingPoker(16 == num);
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset() {
            ShowPokerFace();

            //把当前脚本下的所有图片变白，为了复用脚本
            _resetImgColor();

            ShowImgJoker(false);

            //隐藏上方一半王牌
            ShowKingPoker(false);
        }

        /// <summary>
        /// 把当前脚本下的所有图片变白，为了复用脚本
        /// </summary>
        public void _resetImgColor() {
            // Passing true includes inactive children, so images hidden for the current card are
            // also set back to white before reuse. The result also includes an Image on this
            // object itself.
            var comps = this.GetComponentsInChildren<Image>(true);
            for (int i = 0; i < comps.Length; i++) {
                comps[i].color = Color.white;
            }
        }

        /// <summary>
        /// 设置卡牌数字图片
        /// </summary>
        private void _setNumSprite() {
            // Point 2 maps to index 0 and point 14 to index 12; an index out of range returns and
            // leaves the previous sprite in place.
            int num = m_poker.m_point - 2;
            if (num < 0 || num > PokerSpriteManager.Instance.sprRedNums.Length - 1 || num > PokerSpriteManager.Instance.sprBlackNums.Length - 1) {
                return;
            }
            // A color other than the four listed falls to default and leaves imgPokerNum
            // unchanged.
            switch (m_poker.m_color) {
                case (int)CardColor.HeiTao:
                case (int)CardColor.MeiHua:
                    if (cardProperty == CardProperty.BIG_CARD) {
                        imgPokerNum.sprite = PokerSpriteManager.Instance.sprBlackNums[num];
                    } else {
                        imgPokerNum.sprite = PokerSpriteManager.Instance.sprSmallPokerBlackNums[num];
                    }
                    break;
                case (int)CardColor.HongTao:
                case (int)CardColor.FangKuai:
                    if (cardProperty == CardProperty.BIG_CARD) {
                        imgPokerNum.sprite = PokerSpriteManager.Instance.sprRedNums[num];
                    } else {
                        imgPokerNum.sprite = PokerSpriteManager.Instance.sprSmallPokerRedNums[num];
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置卡牌小花色图片
        /// </summary>
        private void _setSmallFlowerColorSprite() {
            // Color 1 maps to index 0; color 0, or a color past the end of the chosen array,
            // returns without changing the sprite.
            int indexColor = m_poker.m_color - 1;
            if (cardProperty == CardProperty.BIG_CARD) {
                if (indexColor < 0 || indexColor > PokerSpriteManager.Instance.sprSmallFlowerColor.Length - 1) {
                    return;
                }
                imgSmallPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprSmallFlowerColor[indexColor];
            } else {
                if (indexColor < 0 || indexColor > PokerSpriteManager.Instance.sprSmallPokerSmallFlowerColor.Length - 1) {
                    return;
                }
                imgSmallPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprSmallPokerSmallFlowerColor[indexColor];
            }
        }

        /// <summary>
        /// 设置卡牌大花色图片
        /// </summary>
        private void _setBigFlowerColorSprite() {
            int indexColor = -1;
            int indexNum = m_poker.m_point;
            // Points below 11 and point 14 use a suit sprite chosen by color, while points 11 to
            // 13 use a character sprite.
            if (indexNum < 11 || indexNum == 14) {
                indexColor = m_poker.m_color - 1;
                if (cardProperty == CardProperty.BIG_CARD) {
                    if (indexColor < 0 || indexColor > PokerSpriteManager.Instance.sprBigFlowerColor.Length - 1) {
                        return;
                    }
                    imgBigPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprBigFlowerColor[indexColor];
                } else {
                    if (indexColor < 0 || indexColor > PokerSpriteManager.Instance.sprSmallPokerBigFlowerColor.Length - 1) {
                        return;
                    }
                    imgBigPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprSmallPokerBigFlowerColor[indexColor];
                }
                // Reached only after a valid sprite was assigned; an out-of-range color returns
                // earlier and keeps both images' active states from the previous card.
                imgBigPokerFlowerColor.gameObject.SetActive(true);
                imgBigCharacterPokerFlowerColor.gameObject.SetActive(false);
            } else if (indexNum >= 11 && indexNum < 14) {
                // Maps points 11, 12 and 13 to indices 0, 1 and 2; for example, 12 % 10 - 1 = 1.
                indexColor = indexNum % 10 - 1;
                if (cardProperty == CardProperty.BIG_CARD) {
                    // Both the black and the red arrays are checked, because which one is read
                    // depends on the color switch below.
                    if (indexColor < 0 || indexColor > PokerSpriteManager.Instance.sprBlackCharacter.Length - 1 || indexColor > PokerSpriteManager.Instance.sprRedCharacter.Length - 1) {
                        return;
                    }
                } else {
                    if (indexColor < 0 || indexColor > PokerSpriteManager.Instance.sprSmallPokerBlackCharacter.Length - 1 || indexColor > PokerSpriteManager.Instance.sprSmallPokerRedCharacter.Length - 1) {
                        return;
                    }
                }
                // The images are switched before the color switch, so an unlisted color still
                // shows the character image with its previous sprite.
                imgBigPokerFlowerColor.gameObject.SetActive(false);
                imgBigCharacterPokerFlowerColor.gameObject.SetActive(true);
                switch (m_poker.m_color) {
                    case (int)CardColor.HeiTao:
                    case (int)CardColor.MeiHua:
                        if (cardProperty == CardProperty.BIG_CARD) {
                            imgBigCharacterPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprBlackCharacter[indexColor];
                        } else {
                            imgBigCharacterPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprSmallPokerBlackCharacter[indexColor];
                        }
                        break;
                    case (int)CardColor.HongTao:
                    case (int)CardColor.FangKuai:
                        if (cardProperty == CardProperty.BIG_CARD) {
                            imgBigCharacterPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprRedCharacter[indexColor];

                        } else {
                            imgBigCharacterPokerFlowerColor.sprite = PokerSpriteManager.Instance.sprSmallPokerRedCharacter[indexColor];
                        }
                        break;
                    default:

                        break;
                }
            }

        }

    }
}
