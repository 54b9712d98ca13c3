/*
 * Displays a pooled hint panel in one of four styles. ShowTips sets the background sprite,
 * anchors, wrapped text and animation clip for the chosen TipsType. For FadeOutAndIn with a clip,
 * it schedules a DOTween sequence that returns the panel to the NonePanelCommonRes pool after
 * appearTime, fading top tips out first. ShowDetailInfoTips builds on ShowTips, then places the
 * panel beside a target UI element by briefly parenting it there to measure the offset. Such tips
 * are hidden by HideDetailInfoTips rather than the pool, and pool return also clears
 * TipsHelper.Instance.tips.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using ObdaVel.Main;
using ObdaVel.Lobby;
using strange.extensions.context.api;
using ObdaVel;

/// <summary>
/// 使用说明控件
/// </summary>
public class CommonTips : strange.extensions.mediation.impl.EventView
{
    public Image img_Bg;
    public Text textContent;

    public Sprite sprTopTips;

    public Sprite sprMiddleTips;

    public Sprite sprBubbleTips;

    public Sprite sprGoodsDetailInfoTips;

    //inject

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    public enum AppearType
    {
        FadeOutAndIn,
        PopUp
    }

    public enum TipsType
    {
        TopTips,        //右侧顶部显示的使用提示信息
        MiddleTips,     //中间显示的使用提示信息
        BubbleTips,
        GoodsDetailInfoTips,    //词条相关信息
    }

#region 词条信息提示框代码
    /// <summary>
    /// Parent the panel had before ShowDetailInfoTips moved it under the target; it is restored
    /// within the same call.
    /// </summary>
    private GameObject goParentObj;
    private Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// 显示词条详细信息
    /// </summary>
    /// <param name="descContent"></param>
    /// <param name="tipsType"></param>
    /// <param name="appearType"></param>
    /// <param name="goTarget"></param>
    public void ShowDetailInfoTips(string descContent, TipsType tipsType, AppearType appearType, GameObject goTarget)
    {
        // Called first so sprite and text are set. For GoodsDetailInfoTips no clip name is chosen,
        // so no timed pool return is scheduled even with FadeOutAndIn.
        ShowTips(descContent, tipsType, appearType);

        //因为Tips的显示模式，所以Tips需要依附于它的父类物体来展示自己
        //Tips自己的动画，以及消失都依赖动画播放完成后进行对象池的回收等操作
        //这1两种特性，决定了这里的代码比较特殊
        //因为在大部分展示使用场合，为了保持父类物体的控制力度，父类物体是不能改变的
        //但是，这个这种情况下，Tips的行为需要详细信息框的行为
        RectTransform rectTransformOfGo = goTarget.GetComponent<RectTransform>();
        goParentObj = transform.parent.gameObject;
        // SetParent keeps world position by default, so zeroing anchoredPosition below places the
        // panel at the target's anchor point; reparenting back then expresses that point in the
        // original parent's coordinates.
        transform.SetParent(rectTransformOfGo.transform);
        RectTransform selfRecTransfrom = (RectTransform)gameObject.transform;
        //计算出展示需要用到的数据
        float xRate = selfRecTransfrom.rect.size.x + rectTransformOfGo.rect.size.x;
        // Negative sum of both heights, so applying it moves the panel downward below the target.
        float yRate = (selfRecTransfrom.rect.size.y + rectTransformOfGo.rect.size.y) * -1;
        //先设置物体的初始化坐标
        targetPos = Vector2.zero;
        selfRecTransfrom.anchoredPosition = targetPos;
        //再恢复到原来的父类物体
        transform.SetParent(goParentObj.transform);
        targetPos.x = selfRecTransfrom.anchoredPosition.x;
        targetPos.y = selfRecTransfrom.anchoredPosition.y;
        // Example: x 200 with width 300 gives -100, so x becomes 200 + xRate.
        if (selfRecTransfrom.anchoredPosition.x - selfRecTransfrom.rect.size.x < 0)
        {
            targetPos.x += xRate;
        }
        // Likewise, when the top edge would rise above the anchor, the panel is pushed down by
        // yRate.
        if (selfRecTransfrom.anchoredPosition.y + selfRecTransfrom.rect.size.y > 0)
        {
            targetPos.y += yRate;
        }
        selfRecTransfrom.anchoredPosition = targetPos;
        //显示Tips
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 取消详情提示框的显示
    /// </summary>
    public void HideDetailInfoTips()
    {
        // Only deactivates; the panel is not despawned and TipsHelper is left untouched.
        gameObject.SetActive(false);
    }

#endregion 词条信息提示框代码

    public void ShowTips(string descContent, TipsType tipsType, AppearType appearType, float appearTime = 2f)
    {
        var anim = GetComponent<Animation>();
        string animName = string.Empty;
        // A previous TopTips run fades this group to 0 before despawning, so a reused instance
        // would otherwise stay invisible.
        CanvasGroup shownGroup = GetComponent<CanvasGroup>();
        if (null != shownGroup)
        {
            shownGroup.alpha = 1f;
        }

        switch (tipsType)
        {
            case TipsType.MiddleTips:       //中间显示的Tips
                {
                    // Modulus 0.6 gives _textWrap a width of 1136 * 0.6 - 60 = 621 units.
                    descContent = _textWrap(descContent, 0.6f);
                    img_Bg.sprite = sprMiddleTips;
                    img_Bg.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                    img_Bg.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                    img_Bg.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    animName = "Middle_Tips";
                    img_Bg.GetComponent<ContentSizeFitter>().enabled = true;
                    break;
                }
            case TipsType.TopTips:          //隐藏于右上角的Tips
                {
                    descContent = _textWrap(descContent, 0.7f);
                    img_Bg.sprite = sprTopTips;
                    img_Bg.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
                    img_Bg.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
                    img_Bg.GetComponent<RectTransform>().localPosition = new Vector3(0, -43.2f, 0);    //要下移1.5个按钮高度
                    animName = "Top_Tips";
                    // Top tips keep the fixed size set below; middle tips let the
                    // ContentSizeFitter resize to the text.
                    img_Bg.GetComponent<ContentSizeFitter>().enabled = false;
                    break;
                }
            case TipsType.BubbleTips:           //气泡式的提示信息
                {
                    // Bubble and detail styles only swap the sprite, keeping whatever anchors,
                    // position and fitter state the previous use left, and leave animName empty.
                    img_Bg.sprite = sprBubbleTips;
                    break;
                }
            case TipsType.GoodsDetailInfoTips:  //详细信息提示
                {
                    img_Bg.sprite = sprGoodsDetailInfoTips;
                    break;
                }
            default:
                break;
        }
        textContent.text = descContent;
        // 1136 * 0.7 gives a width of 795.2 with height 86.
        img_Bg.GetComponent<RectTransform>().sizeDelta = new Vector2(1136 * 0.7f, 86);
        switch (appearType)
        {
            case AppearType.FadeOutAndIn:
                {
                    // With no clip name (bubble and detail styles) nothing plays and nothing is
                    // scheduled.
                    if (!string.IsNullOrEmpty(animName))
                    {
                        anim.Play(animName);
                        //播放动画，及回收
                        Sequence seq = DOTween.Sequence();
                        seq.AppendInterval(appearTime).AppendCallback(() =>
                            {
                                //隐藏后，提示信息毫无行为
                                if (tipsType == TipsType.MiddleTips)
                                {
                                    onCompleteTipsAni();
                                }
                                else if (tipsType == TipsType.TopTips)
                                {
                                    CanvasGroup cg = transform.GetComponent<CanvasGroup>();
                                    if (null == cg)
                                    {
                                        cg = gameObject.AddComponent<CanvasGroup>();
                                    }
                                    // Fade lasts 1/6 second; the CanvasGroup is added if missing
                                    // so the fade has a target.
                                    cg.DOFade(0, 1.0F / 6F).OnComplete(onCompleteTipsAni);
                                }
                            });
                    }
                    break;
                }
            // No animation or timer, so the panel stays until other code hides it.
            case AppearType.PopUp:
                {
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the shared tip reference, despawns, then parents the transform under the pool's own
    /// transform.
    /// </summary>
    void onCompleteTipsAni()
    {
        TipsHelper.Instance.tips = null;
        PathologicalGames.PoolManager.Pools["NonePanelCommonRes"].Despawn(transform.transform);
        transform.transform.SetParent(PathologicalGames.PoolManager.Pools["NonePanelCommonRes"].transform);
    }

    /// <summary>
    /// Estimates 10 units per character and inserts at most one line break. With 0.6, max is 621,
    /// so strings of 63+ characters are wrapped: the scan starts at index 61, finds the next space
    /// and inserts the newline before it. With no space from there on, the text is returned
    /// unchanged.
    /// </summary>
    string _textWrap(string content, float modulus = 0.6f)
    {
        int l_maxWidth = (int)(1136 * modulus - 60);
        int k = 0;
        if (content.Length * 10 >= l_maxWidth)
        {
            k = l_maxWidth / 10 - 1;
            while (content[k] != ' ')
            {
                k++;
                if (k >= content.Length)
                {
                    return content;
                }
            }
            content = content.Insert(k, Environment.NewLine);
        }
        return content;
    }

}
