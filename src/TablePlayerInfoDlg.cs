/*
 * Drives the pooled player-profile dialog at the table. ShowPlayerInfo stores the target user id,
 * clears stale fields and plays the open animation, which dispatches CMD_Open_View so the mediator
 * can fetch data. The reply arrives in RefreshView, which writes only the fields that changed
 * since the cached copy in m_data and then replaces that cache. Button handlers close the dialog
 * and send add-friend, prop or gift-store requests built from the cached ids. Closing dispatches
 * CMD_Close_View before returning the view to the pool chosen by m_bIsMy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Gaple;
using Gaple.Table;
using LitJson;
using ObdaVel;
using ObdaVel.BagSystem;
using ObdaVel.GameCfg;
using ObdaVel.Lobby;
using ObdaVel.Public;
using ObdaVel.UI;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Personal;

public class TablePlayerInfoDlg : UIBaseView
{
    /// <summary>
    /// Selects the self or other-player layout. It decides which pool view is closed and whether
    /// the level badge is moved to follow the name.
    /// </summary>
    public bool m_bIsMy = false;

    public Sprite m_maleImg = null;

    public Sprite m_femaleImg = null;

    public Sprite m_defaultHead = null;


    public Sprite m_gift_default_Img = null ;
    public Image m_gift_Image = null ;

    /// <summary>
    /// 头像
    /// </summary>
    public GameObject m_headImg = null;

    /// <summary>
    /// 昵称
    /// </summary>
    public GameObject m_nameText = null;

    /// <summary>
    /// UID
    /// </summary>
    public GameObject m_uidText = null;

    /// <summary>
    /// 性别Icon
    /// </summary>
    public GameObject m_sexImg = null;

    public GameObject m_levelBg = null;

    /// <summary>
    /// 等级
    /// </summary>
    public GameObject m_levelText = null;

    /// <summary>
    /// 等级经验值
    /// </summary>
    public Text m_levelExp = null;

    /// <summary>
    /// 金币
    /// </summary>
    public GameObject m_chipText = null;

    /// <summary>
    /// 最大赢金额
    /// </summary>
    public GameObject m_winChipText = null;

    /// <summary>
    /// 总场次
    /// </summary>
    public GameObject m_totalRoundText = null;

    /// <summary>
    /// 胜率
    /// </summary>
    public GameObject m_winRateText = null;

    /// <summary>
    /// 加好友按钮
    /// </summary>
    public GameObject m_addFriendBtn = null;

    public GameObject m_sendGiftBtn = null;


    public GameObject m_propCostChipsText = null;


    /// <summary>
    /// 等级经验进度条
    /// </summary>
    public Slider m_expSlider = null;

    /// <summary>
    /// 道具按钮
    /// </summary>
    public List<GameObject> m_arrPropBtns = new List<GameObject>();

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public ITableModel m_TableModel { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    /// <summary>
    /// Last profile shown. RefreshView compares incoming data with it to skip unchanged fields,
    /// then overwrites it with a clone.
    /// </summary>
    private UserBaseInfo m_data = new UserBaseInfo();
    /// <summary>
    /// Kept apart from m_data so the seat lookup and the open event can use the id before any
    /// profile data has arrived.
    /// </summary>
    private int m_nUserId;   //面板玩家userid

    #region unity
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Uses whatever id ShowPlayerInfo has already stored, or 0 if none has been set.
        this.ShowPlayerInfo(m_nUserId);
    }
    #region 初始化
    public void ShowPlayerInfo(int nUserId)
    {
        m_nUserId = nUserId;
        // The cached profile is cleared only when a different player is requested, so reopening
        // the same player keeps the shown values and lets RefreshView skip unchanged fields.
        if (null != m_data && nUserId != m_data.userID)
        {
            Clear();
        }

        CommonTool.RecoverOrangeBtn(m_addFriendBtn);

        _playOpenAnim();
    }

    public void SetGiftImg(GiftBaseInfo data)
    {
        if (m_gift_Image != null) 
        {
            if (data == null) 
            {
                if (m_gift_default_Img != null) 
                {
                    m_gift_Image.sprite = m_gift_default_Img;
                }
                return;
            }
                

            // The gift's image URL is passed in both URL slots, with id 0 and empty alternates.
            ImageHelper.Instance.updateSpriteImage(m_gift_Image, 0 , 
                                                   data.m_imgUrl , string.Empty ,
                                                   data.m_imgUrl , string.Empty);
      
        }
    }


    public void Clear()
    {
        if (null != m_data)
        {
            m_data.Clear();
        }

        if (null != m_headImg)
        {
            m_headImg.GetComponent<CircleImage>().sprite = m_defaultHead;
        }

        if (null != m_nameText)
        {
            m_nameText.GetComponent<Text>().text = string.Empty;
        }

        if (null != m_uidText)
        {
            m_uidText.GetComponent<Text>().text = string.Empty;
        }

        
        if (null != m_uidText)
        {
            m_uidText.GetComponent<Text>().text = string.Empty;
        }

        if (null != m_levelText)
        {
            m_levelText.GetComponent<Text>().text = string.Empty;
        }
        if (null != m_levelExp){
            m_levelExp.text = string.Empty;
        }

        if (null != m_chipText)
        {
            m_chipText.GetComponent<Text>().text = string.Empty;
        }

        if (null != m_winChipText)
        {
            m_winChipText.GetComponent<Text>().text = string.Empty;
        }

        if (null != m_totalRoundText)
        {
            m_totalRoundText.GetComponent<Text>().text = string.Empty;
        }

        if (null != m_winRateText)
        {
            m_winRateText.GetComponent<Text>().text = string.Empty;
        }
        
        if (null != m_addFriendBtn)
        {
            m_addFriendBtn.SetActive(false);
        }
    }

    public void SetUsePropChips(ulong nChips){
        if(null != m_propCostChipsText){
            Text txt = m_propCostChipsText.GetComponent<Text>();
            if(null != txt){
                // The localized Prop.PropPrice text is a format string whose first placeholder
                // receives the abbreviated chip amount.
                txt.text = string.Format(Language.Instance.getStringWithKey("Prop.PropPrice") , FormatUtility.GetFormatOmitChipsNum(nChips , true));
            }
        }
    }

    public void RefreshView(UserBaseInfo info)
    {
		// The loading indicator is hidden before any early return, so a null or unchanged profile
		// still ends the loading state.
		HideDataLoading();

        if (null == info)
        {
            return;
        }

        if (null != m_data && m_data.Equals(info))
        {
            return;
        }

        if (null != m_headImg)
        {
            CircleImage ci_img = m_headImg.GetComponent<CircleImage>();
            if (null != ci_img)
            {
                // The avatar is reloaded only when the image id, user id or image URL changed,
                // which avoids repeated image requests on refresh.
                if (info.userImgId != m_data.userImgId || info.userID != m_data.userID || info.userImgUrl != m_data.userImgUrl)
                {
                    ObdaVel.ImageHelper.Instance.updateUserHeadCirclrImage(ci_img, info.userImgId, (int)info.userID, info.userImgUrl);
                }
            }
        }

        if (null != m_nameText)
        {
            if (info.userLevel != m_data.userLevel || info.userName != m_data.userName)
            {
                Text name_txt = m_nameText.GetComponent<Text>();
                name_txt.text = info.userName;
                if (null != m_levelText && null != m_levelBg) {
                    Text lev_txt = m_levelText.GetComponent<Text>();
                    lev_txt.text = "Lv."+info.userLevel.ToString();
                    if (!m_bIsMy) {
                        // For other players the level badge is placed after the visible name. The
                        // left edge is the name's x plus the smaller of the text's preferred width
                        // and its box width, followed by a 24-unit gap and half the badge width.
                        // Example: a name at x 100 with text 80 wide in a 120 box and a badge 40
                        // wide gives 100 + 80 + 24 + 20 = 224.
                        float left = m_nameText.transform.localPosition.x + Math.Min(name_txt.preferredWidth, m_nameText.GetComponent<RectTransform>().sizeDelta.x);
                        float margin = 24;
                        float width = m_levelBg.GetComponent<RectTransform>().rect.width;
                        Vector3 desV = m_levelBg.transform.localPosition;
                        desV.x = left + margin + width/2;
                        m_levelBg.transform.localPosition = desV;
                    }
                }
                
            }
        }

        if(null != m_levelExp){
            m_levelExp.text = info.userExp.ToString()+"/"+info.userExpUpgrade.ToString();
        }
        // Skipped when the upgrade threshold is 0 to avoid dividing by zero; for example, 30 of
        // 120 experience sets the slider to 0.25.
        if (m_expSlider != null && info.userExpUpgrade != 0)
        {
            m_expSlider.value = ((float)info.userExp) / ((float)info.userExpUpgrade);
        }
        if (null != m_sexImg && info.userSex != m_data.userSex)
        {
            Image sex_img = m_sexImg.GetComponent<Image>();
            if (null != sex_img)
            {
                // An unknown sex leaves the current sprite in place, but SetNativeSize still runs.
                switch (info.userSex)
                {
                    case UserSex.Male:
                        sex_img.sprite = m_maleImg;
                        break;
                    case UserSex.Female:
                        sex_img.sprite = m_femaleImg;
                        break;
                    case UserSex.Unknow:
                        break;
                    default:
                        break;
                }
                sex_img.SetNativeSize();
            }
        }

        if (null != m_uidText && info.userID != m_data.userID)
        {
            Text uid_txt = m_uidText.GetComponent<Text>();
            uid_txt.text = info.userID.ToString();
        }

        if (null != m_winChipText)
        {
            Text winChip_txt = m_winChipText.GetComponent<Text>();
            winChip_txt.text = FormatUtility.GetFormatOmitChipsNum(info.userBiggestWin , true);
        }

        uint totalRound = info.userTotalWinRounds + info.userTotalLostRounds;
        if (null != m_totalRoundText)
        {
            Text totalRound_txt = m_totalRoundText.GetComponent<Text>();
            totalRound_txt.text = totalRound.ToString();
        }

        if (null != m_winRateText)
        {
            Text winRate_txt = m_winRateText.GetComponent<Text>();
            // Zero rounds yields 0% instead of a division by zero. With 3 wins and 1 loss the rate
            // is 3 / 4 * 100 = 75, shown as 75.0%.
            float winRate = totalRound == 0 ? 0 : (float)info.userTotalWinRounds / (float)totalRound * 100;
            winRate_txt.text = winRate.ToString("F1") + "%";
        }

        if (null != m_chipText)
        {
            Text chip_txt = m_chipText.GetComponent<Text>();
            if (null != chip_txt)
            {
                chip_txt.text = FormatUtility.GetFormatOmitChipsNum(info.userTotalChips , true);
            }
        }

        if (null != m_addFriendBtn)
        {
            m_addFriendBtn.SetActive(!info.bIsFriend);
        }

        // A clone, not the passed object, is stored as the baseline for the next comparison.
        m_data = info.CloneInfo();
    }
    #endregion

    /// <summary>
    /// 添加好友
    /// </summary>
    /// <param name="go"></param>
    public void OnAddFriendBtnCallback(GameObject go)
    {
        // The dialog closes before the request is dispatched. The payload is the cached user id,
        // which the mediator unboxes as uint.
        ClosePanel();

        dispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Add_Friend_Btn_Callback, m_data.userID);
    }

    public void OnClickGiftBtn(){

        // Always closes the other-player view, then sends the target's seat id, not the user id,
        // on the global dispatcher to open the gift store.
        m_manager.CloseView(PoolViewType.PlayerInfo_Other_View);

        int _seatId = m_TableModel.GetPosIdByUserId(m_nUserId);
        g_dispatcher.Dispatch(GiftStoreEvent.CMD_Player_Open_Gift_Store , _seatId );
    }

    /// <summary>
    /// 道具
    /// </summary>
    /// <param name="go"></param>
    public void OnUsePropBtnCallback(GameObject go)
    {
        ClosePanel();
        // When the clicked object is not one of the prop buttons, the payload stays Bomb with user
        // id 0. Otherwise slot 0 becomes the prop name built from the button's 1-based position
        // (the third button gives 3) and slot 1 becomes the target user id.
        object[] arg = new object[2]{PropType.Bomb,0};
        if(null != go && m_arrPropBtns.Contains(go)){
            arg[0] = string.Format(PrefabName.Prop_Ani_Name, m_arrPropBtns.IndexOf(go) + 1);
            arg[1] = m_data.userID;
        }

        dispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Prop_Btn_Callback, arg);
    }
    #endregion

    private object _GetPropTypeByIndex(int p){
        // Maps indices 0 to 5 to prop types; any other index falls back to Bomb.
        switch (p)
        {
            case 0:
                return PropType.Bomb;
            case 1:
                return PropType.Tomato;
            case 2:
                return PropType.Rose;
            case 3:
                return PropType.Beer;
            case 4:
                return PropType.Kiss;
            case 5:
                return PropType.Bucket;
            default:
                return PropType.Bomb;
        }
    }

    /// <summary>
    /// 播打开动画
    /// </summary>
    private void _playOpenAnim()
    {
        this.gameObject.SetActive(true);
        Animation anim = this.transform.GetComponent<Animation>();
        // Without an Animation component the method returns here, so CMD_Open_View and the cost
        // update are never dispatched and no data is requested.
        if (null == anim)
        {
            return;
        }

        anim.Play();
        // Called right after Play rather than when the animation ends, so data loading starts
        // while the animation runs.
        this._openAnimFinished();
    }

    private void _openAnimFinished()
    {
        try
        {
            if(null != dispatcher){
                dispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Open_View , m_nUserId);
                dispatcher.Dispatch(TablePlayerInfoDlgEvent.Event_Update_Prop_Use_Chips);
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown by listeners are logged here instead of escaping the open
            // sequence.
            TFDebugLog.Exception(ex);
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void ClosePanel()
    {
        _CloseAnimFinished();
    }

    private void _CloseAnimFinished()
    {
        // Listeners hear the close before the view is returned to its pool.
        dispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Close_View);

        PoolViewType viewType = m_bIsMy ? PoolViewType.PlayerInfo_Self_View : PoolViewType.PlayerInfo_Other_View;
        m_manager.CloseView(viewType);
    }
}
