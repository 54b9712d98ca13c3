/*
 * Switches a hand-card group's highlight between green, red and yellow tip objects according to a
 * PokerModelType, and records the colour shown in tipType. ShowPokerGroupType first hides all
 * three objects and resets tipType, then activates at most one, so GetDetailObj afterwards returns
 * that same object. SetAnimationState separately stops the Animation on this object and resets a
 * child named Panel.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Poker_Card.Rummy;

public class HandPokerGroupTip : MonoBehaviour {
    public Sprite sprFirst;
    public Sprite sprSecond;
    public Image goImgTextTip;
    public GameObject goGreenPokerGroupTip;
    public GameObject goRedPokerGroupTip;
    public GameObject goYellowPokerGroupTip;
    /// <summary>
    /// Colour last chosen by ShowPokerGroupType, which GetDetailObj reads; it stays None when the
    /// type matches no branch.
    /// </summary>
    public PokerGroupTipType tipType;

    public GameObject ShowPokerGroupType(PokerModelType type,bool isYellowGroup = false)
    {
        //隐藏所有绿红黄三种绘图
        goGreenPokerGroupTip.SetActive(false);
        goRedPokerGroupTip.SetActive(false);
        goYellowPokerGroupTip.SetActive(false);
        tipType = PokerGroupTipType.None;
        GameObject tip_view = null;
        // The four valid group types share the green view; only FirstLife and SecondLife also show
        // the text image, with sprFirst or sprSecond, and the other two hide it.
        if(type == PokerModelType.FirstLife || 
            type == PokerModelType.SecondLife ||
            type == PokerModelType.NormalStraight || 
            type == PokerModelType.NormalThree)
        {
            //显示绿色绘图
            goGreenPokerGroupTip.SetActive(true);
            tipType = PokerGroupTipType.Green;
            if (type == PokerModelType.FirstLife)
            {
                //first life
                _showImgTextTip(true);
                if (goImgTextTip != null) goImgTextTip.sprite = sprFirst;
            }else if(type == PokerModelType.SecondLife)
            {
                //second life:
                _showImgTextTip(true);
                if (goImgTextTip != null) goImgTextTip.sprite = sprSecond;
            }else
            {
                _showImgTextTip(false);
            }
            tip_view = goGreenPokerGroupTip;
        }
        else if(type == PokerModelType.InvalidStraight || 
            type == PokerModelType.InvalideThree)
        {
            //显示红色绘图
            _showGreenTips(false);
            tipType = PokerGroupTipType.Red;
            tip_view = goRedPokerGroupTip;
        }else if(type == PokerModelType.UserGroup)
        {
            //显示黄色的绘图
            if (isYellowGroup)
            {
                tipType = PokerGroupTipType.Yellow;
                goYellowPokerGroupTip.SetActive(true);
                tip_view = goYellowPokerGroupTip;
            }else 
            {
                tipType = PokerGroupTipType.Red;
                goRedPokerGroupTip.SetActive(true);
                tip_view = goRedPokerGroupTip;
            }
        }

        // Null when the type matched no branch, with all three views left hidden.
        return tip_view;
    }

    private void _showImgTextTip(bool isShow)
    {
        if (goImgTextTip == null)
        {
            return;
        }

        goImgTextTip.gameObject.SetActive(isShow);
    }

    private void _showGreenTips(bool isShow)
    {
        if (goGreenPokerGroupTip == null || goRedPokerGroupTip == null)
        {
            return;
        }
        goGreenPokerGroupTip.SetActive(isShow);
        goRedPokerGroupTip.SetActive(!isShow);
    }

    /********隐藏/现实logo动画***********/
    public void SetAnimationState(bool isEnable)
    {
        Animation logo_animation = GetComponent<Animation>();
        if(logo_animation == null)
        {
            return;
        }
        // Only disabling does anything: it stops playback if running and puts the Panel child back
        // at local y 0, keeping x and z; passing true returns without change.
        if (!isEnable)
        {
            if (logo_animation.isPlaying)
            {
                logo_animation.Stop();
            }
            Transform panel = transform.Find("Panel");
            if(panel == null)
            {
                return;
            }
            Vector3 pos = panel.localPosition;
            pos.y = 0;
            panel.localPosition = pos;
        }
    }

    public GameObject GetDetailObj()
    {
        switch (tipType)
        {
            case PokerGroupTipType.Green:
                return goGreenPokerGroupTip;
            case PokerGroupTipType.Red:
                return goRedPokerGroupTip;
            case PokerGroupTipType.Yellow:
                return goYellowPokerGroupTip;
            default:
                break;
        }
        return null;
    }
}
