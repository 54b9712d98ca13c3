/*
 * Shows one of three coloured frames, green, red or yellow, over a group of hand cards according
 * to the group's PokerModelType, and records the chosen colour in tipType. ShowPokerGroupType
 * returns the frame it activated, and GetDetailObj later returns a frame based on the stored
 * tipType, so it reflects the last call. SetAnimationState can stop an attached Animation and put
 * the child "Panel" back to a y of 0.
 */
using UnityEngine;
using UnityEngine.UI;

using ObdaVel.Poker_Card;
using ObdaVel.Poker_Card.Rummy;

public class RummyGuidanceHandPokerGroupTip : MonoBehaviour {
    public Sprite sprFirst;
    public Sprite sprSecond;
    public Image goImgTextTip;
    public GameObject goGreenPokerGroupTip;
    public GameObject goRedPokerGroupTip;
    public GameObject goYellowPokerGroupTip;
    public PokerGroupTipType tipType;

    public GameObject ShowPokerGroupType(PokerModelType type, bool isYellowGroup = false)
    {
        // Every frame is hidden and tipType is reset first, so a type matching no branch leaves
        // all frames hidden, tipType None and a null return.
        goGreenPokerGroupTip.SetActive(false);
        goRedPokerGroupTip.SetActive(false);
        goYellowPokerGroupTip.SetActive(false);
        tipType = PokerGroupTipType.None;
        GameObject obj = null;
        if (type == PokerModelType.FirstLife || type == PokerModelType.SecondLife
            || type == PokerModelType.NormalStraight || type == PokerModelType.NormalThree)
        {
            goGreenPokerGroupTip.SetActive(true);
            tipType = PokerGroupTipType.Green;
            // Only FirstLife and SecondLife show the text image, each with its own sprite. The
            // other green types hide it.
            if (type == PokerModelType.FirstLife) {
                _showImgTextTip(true);
                if (goImgTextTip != null) goImgTextTip.sprite = sprFirst;
            }
            else if (type == PokerModelType.SecondLife) {
                _showImgTextTip(true);
                if (goImgTextTip != null) goImgTextTip.sprite = sprSecond;
            }
            else {
                _showImgTextTip(false);
            }
            
            obj = goGreenPokerGroupTip;
        }
        else if (type == PokerModelType.InvalidStraight || type == PokerModelType.InvalideThree)
        {
            // This turns on red only when both the green and red references are set. The text
            // image keeps whatever state an earlier call left it in.
            _showGreenTips(false);
            tipType = PokerGroupTipType.Red;
            obj = goRedPokerGroupTip;
        }
        else if (type == PokerModelType.UserGroup) {
            // The caller chooses the colour of a user-made group: yellow when isYellowGroup is
            // true, red otherwise.
            if (isYellowGroup) {
                tipType = PokerGroupTipType.Yellow;
                goYellowPokerGroupTip.SetActive(true);
                obj = goYellowPokerGroupTip;
            }
            else {
                tipType = PokerGroupTipType.Red;
                goRedPokerGroupTip.SetActive(true);
                obj = goRedPokerGroupTip;
            }
        }

        return obj;
    }

    public void SetAnimationState(bool isEnable) {
        Animation anim = this.GetComponent<Animation>();
        if (null == anim) {
            return;
        }

        // Passing true does nothing. Passing false stops any playing clip and puts the Panel child
        // back at y 0, keeping its x and z.
        if (!isEnable) {
            if (anim.isPlaying) {
                anim.Stop();
            }

            Transform tfPanel = this.transform.Find("Panel");
            if (null == tfPanel) {
                return;
            }
            Vector3 vPanelPosition = tfPanel.localPosition;
            vPanelPosition.y = 0;
            tfPanel.localPosition = vPanelPosition;
        }
    }

    public GameObject GetDetailObj()
    {
        if (tipType == PokerGroupTipType.Green)
        {
            return goGreenPokerGroupTip;
        }
        else if (tipType == PokerGroupTipType.Red)
        {
            return goRedPokerGroupTip;
        }
        else if (tipType == PokerGroupTipType.Yellow) {
            return goYellowPokerGroupTip;
        }
        return null;
    }

    private void _showImgTextTip(bool isShow) {
        if (null == goImgTextTip) {
            return;
        }

        goImgTextTip.gameObject.SetActive(isShow);
    }

    private void _showGreenTips(bool isShow)
    {
        if (null == goGreenPokerGroupTip || null == goRedPokerGroupTip)
        {
            return;
        }
        goGreenPokerGroupTip.SetActive(isShow);
        goRedPokerGroupTip.SetActive(!isShow);
    }
}
