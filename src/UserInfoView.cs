/*
 * Runs the personal center panel: it shows the player's profile, chips, experience, round stats
 * and coin records, and lets accounts that are not Facebook edit name, sex and avatar. Edits land
 * in the m_userBaseInfo copy and set isHeadImgChange or isNameSexChange, which ExitPersonalCenter
 * turns into one dispatch before clearing records and closing the pooled view. Init seeds the copy
 * from GlobalUserBaseInfo and requests fresh info and records; the mediator then pushes updates in
 * through UpdateBaseDate, ShowTheDate, ShowCoinsRecords, UpdateMyselfChips and SetGiftImg.
 */
using GG_HallCmd;
using GG_HallMsg;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Personal;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoView : EventView
{
    /// <summary>
    /// Panel's own copy of the user; edits change it first and UpdateBaseDate overwrites it field
    /// by field.
    /// </summary>
    public UserBaseInfo m_userBaseInfo = new UserBaseInfo();

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher GGDispatcher
    {
        get;
        set;
    }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    private bool isInit = false;

    //UI CUI组件
    public GameObject cancelButton;
    public CircleImage userAvatar;
    public GameObject userAvatarCamera;
    public GameObject AvatarSelectPanel;          //头像选择界面
    /// <summary>
    /// Slot i shows avatar id i + 1, so avatars[0] is id 1.
    /// </summary>
    public List<GameObject> avatars = new List<GameObject>(9);
    public List<GameObject> selectCircle;  //设置的队形框
    public GameObject sex_NameEditorPanel;    //性别名字编辑界面
    public GameObject sex_NameShowPanel;      //性别名字显示界面
    public GameObject editorButtom;           //编辑按钮
    public GameObject FaceBookIcon;           //Facebook图标
    public GameObject setSexSlider;           //设置性别的按钮
    public GameObject userNameInput;           //输入框

    public Sprite m_gift_default_Img;         //佩戴礼物的默认图片
    public Image m_gift_Image;                //佩戴礼物的图片
    public Text userName;
    public Text userLevel;
    public Text userTotalChips;
    public Text userExp;
    public Slider userExpBar;       //经验条
    public Text userID;
    public Text userBiggestWin;
    public Text userTotalRounds;
    public Text winRate;
    /// <summary>
    /// Index 0 is shown for Female and index 1 for any other sex.
    /// </summary>
    public List<GameObject> userSex = new List<GameObject>();

    /// <summary>
    /// Record rows are clones of this object under its parent; clearing destroys children from
    /// index 1 on.
    /// </summary>
    public GameObject CoinRecordTemplate;
    public GameObject CoinRecordIsEmptyText;

    //保存状态下要上送的每个UI组件的数据，在完成头像和用户信息修改后统一送回服务器，避免做一次修改立即更新一次服务器
    private bool isHeadImgChange = false; //是否A过头像
    private bool isNameSexChange = false;
    private string currentName;
    private UserSex currentSex;
    private int currentAvatarID;
    private int currentAvatarIndex;  //当前所选择的头像索引

    protected override void Start()
    {
        base.Start();
        Init();
    }

    public void Init()
    {
        isInit = true;
        //更新缓存数据到页面
        UpdateBaseDate(GlobalUserBaseInfo.GetInstance().GetUserInfo());
        //发送请求
        GGDispatcher.Dispatch(ObdaVel.Main.PersonalCenterEvent.CMD_REQUEST_USER_INFO);
        GGDispatcher.Dispatch(ObdaVel.Main.PersonalCenterEvent.CMD_REQUEST_USER_COIN_RECORD);
        // Shows the records already cached; the mediator's coin-record handler clears and rebuilds
        // this list later.
        ShowCoinsRecords();
        ShowTheDate();
        //根据账户类型（Facebook，非FB）更新按钮和一些头像的选项
        if (GlobalUserBaseInfo.GetInstance().GetUserInfo().userType == UserAccountType.USER_TYPE_FACEBOOK)
        {
            // Facebook accounts get no edit button or avatar camera, only the Facebook icon.
            editorButtom.SetActive(false);
            userAvatarCamera.SetActive(false);
            FaceBookIcon.SetActive(true);
        }
        else
        {
            sex_NameShowPanel.SetActive(true);
            sex_NameEditorPanel.SetActive(false);
            AvatarSelectPanel.SetActive(false);
        }
        //更新头像
        for (int i = 0; i < avatars.Count; i++)
        {
            CircleImage item = avatars[i].GetComponent<CircleImage>();
            // Slot i loads head image i + 1 with the user_head_img_ prefix.
            ImageHelper.Instance.updateUserHeadCirclrImage(item, i + 1, 0, string.Empty, string.Empty, string.Empty, null, "user_head_img_");
        }
    }

    void OnEnable()
    {
        // Every time the panel is enabled, the cancel button's Image_Highlight child is reset to
        // white.
        cancelButton.transform.Find("Image_Highlight").GetComponent<Image>().color = new Color(1, 1, 1);
    }

    public void Reset()
    {
        // Destroys every record clone under the template's parent, keeping child 0; since Destroy
        // is deferred to the end of the frame, childCount stays unchanged while looping.
        Transform recordParent = CoinRecordTemplate.transform.parent;
        for (int i = 1; i < recordParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(recordParent.GetChild(i).gameObject);
        }
    }

    public void ExitPersonalCenter()
    {
        // Pending name, sex or avatar changes go out in a single dispatch, with the payload
        // ordered name, sex, image id.
        if (isHeadImgChange || isNameSexChange)
        {
            object[] content = new object[]
            {
                m_userBaseInfo.userName,
                m_userBaseInfo.userSex,
                m_userBaseInfo.userImgId
            };
            GGDispatcher.Dispatch(ObdaVel.Main.PersonalCenterEvent.CMD_SET_USERNAME_SEX_AVATAR, content);
            isHeadImgChange = false;
        }
        Reset();
        m_manager.CloseView(PoolViewType.Personal_View);
    }

    public void EnterName_SexEditing()
    {
        // OnEditingName runs before the Facebook check, so the backslash filter is attached for
        // every account type.
        OnEditingName();
        if (GlobalUserBaseInfo.GetInstance().GetUserInfo().userType == UserAccountType.USER_TYPE_FACEBOOK) return;
        currentSex = m_userBaseInfo.userSex;
        InputField nameText = userNameInput.GetComponent<InputField>();
        // The input starts from currentName, the staged name.
        nameText.text = currentName;
        if (!sex_NameEditorPanel.activeSelf)
        {
            sex_NameEditorPanel.SetActive(true);
        }
        if (sex_NameShowPanel.activeSelf)
        {
            sex_NameShowPanel.SetActive(false);
        }
        Slider sexOption = setSexSlider.GetComponent<Slider>();
        // Female maps to 0.05 and any other sex to 0.95, the two sides of the 0.5 threshold
        // SetUserSex reads.
        if (m_userBaseInfo.userSex == UserSex.Female)
        {
            sexOption.value = 0.05f;
        }
        else
        {
            sexOption.value = 0.95f;
        }
    }

    public void ExitName_SexEditing()
    {
        //更新性别显示和性别编辑面板的显示
        Slider setSexOption = setSexSlider.GetComponent<Slider>();
        SetUserSex(setSexOption);
        InputField editName = userNameInput.GetComponent<InputField>();
        SetUserName(editName);
        // For example, a slider at 0.95 for a stored Female gives Male, which differs, so the copy
        // is updated and flagged.
        if (currentName != m_userBaseInfo.userName || currentSex != m_userBaseInfo.userSex)
        {
            m_userBaseInfo.userName = currentName;
            m_userBaseInfo.userSex = currentSex;
            isNameSexChange = true;
        }

        if (sex_NameEditorPanel.activeSelf)
        {
            sex_NameEditorPanel.SetActive(false);
        }
        if (!sex_NameShowPanel.activeSelf)
        {
            sex_NameShowPanel.SetActive(true);
        }
        ShowTheDate();
    }

    public void EnterUserImgSelecting()
    {
        if (GlobalUserBaseInfo.GetInstance().GetUserInfo().userType == UserAccountType.USER_TYPE_FACEBOOK) return;
        // Snapshot used by ExitUserImgSelecting to detect a different choice.
        currentAvatarID = m_userBaseInfo.userImgId;
        if (!AvatarSelectPanel.activeSelf)
        {
            AvatarSelectPanel.SetActive(true);
            AddClickListenerOnAvatar();
            // Highlights the current avatar; ids run from 1, so id 1 is avatars[0], and the id
            // must lie between 1 and avatars.Count.
            OnBtnClick(avatars[currentAvatarID - 1]);//显示当前是那一张头像的
        }
    }

    public void ExitUserImgSelecting()
    {
        // OnBtnClick has already written the new id and set the flag, so this comparison agrees
        // with it.
        if (currentAvatarID != m_userBaseInfo.userImgId)
        {
            isHeadImgChange = true;
        }

        if (AvatarSelectPanel.activeSelf)
        {
            AvatarSelectPanel.SetActive(false);
        }
    }

    public void SetUserSex(Slider SexOption)
    {
        // Values below 0.5 mean Female, 0.5 and above Male; 0.05 gives Female, 0.95 Male.
        if (SexOption.value < 0.5f)
        {
            currentSex = UserSex.Female;
        }
        else
        {
            currentSex = UserSex.Male;
        }
    }

    public void SetUserName(InputField NameEditor)
    {
        // An empty field, or one equal to the saved name, leaves currentName as it was.
        if (NameEditor.text == string.Empty) return;
        if (NameEditor.text != m_userBaseInfo.userName)
        {
            currentName = NameEditor.text;
        }
    }

    private void AddClickListenerOnAvatar()
    {
        foreach (var go in avatars)
        {
            go.GetComponent<Button>().onClick.AddListener(() => { OnBtnClick(go); });
            // raycastTarget is switched on so the circle images can receive clicks.
            go.GetComponent<CircleImage>().raycastTarget = true;
        }
    }

    public void OnBtnClick(GameObject value)
    {
        Vector3 target = value.transform.localPosition;
        for (int i = 0; i < selectCircle.Count; i++)
        {
            selectCircle[i].transform.localPosition = target;
        }
        // Previews the clicked avatar in the main head image, using its list index plus one as the
        // id.
        ImageHelper.Instance.updateUserHeadCirclrImage(userAvatar, avatars.IndexOf(value) + 1, 0, string.Empty, null, "user_head_img_");
        //更新一下currentAvatarIndex，这是区别于上一个ID
        if (m_userBaseInfo.userImgId != avatars.IndexOf(value) + 1)
        {
            // Clicking avatars[2] while id 3 is stored does nothing more; clicking it with another
            // id stored shows a tip, stores 3 and flags the change.
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("PersonalCenter.ChangeTheAvatar"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
            m_userBaseInfo.userImgId = avatars.IndexOf(value) + 1;
            isHeadImgChange = true;
        }
    }

    public void ApplyToChangeAvatar()
    {
        object[] content = new object[]
        {
            m_userBaseInfo.userImgId,
        };
        // Sends only the image id, in a one-element array, under the same command
        // ExitPersonalCenter uses with three values.
        GGDispatcher.Dispatch(ObdaVel.Main.PersonalCenterEvent.CMD_SET_USERNAME_SEX_AVATAR, content);

    }

    public void SetGiftImg(ObdaVel.BagSystem.GiftBaseInfo data)
    {
        // Does nothing without a target image; null data falls back to the default sprite when one
        // is assigned, otherwise the gift's m_imgUrl is loaded.
        if (m_gift_Image != null)
        {
            if (data == null)
            {
                if (m_gift_default_Img != null)
                {
                    this.m_gift_Image.sprite = m_gift_default_Img;
                }
            }
            else
            {
                ImageHelper.Instance.updateSpriteImage(m_gift_Image, 0, data.m_imgUrl, string.Empty, data.m_imgUrl, string.Empty, null);
            }
        }
    }

    public void ShowCoinsRecords()
    {
        if (CoinsRecords._CoinsRecords.Count == 0)
        {
            CoinRecordIsEmptyText.SetActive(true);
        }
        else
        {
            CoinRecordIsEmptyText.SetActive(false);
        }

        // Appends one clone per record without clearing, so callers that refresh must destroy old
        // clones first, as Reset and the mediator do.
        for (int i = 0; i < CoinsRecords._CoinsRecords.Count; i++)
        {
            GameObject record = GameObject.Instantiate(CoinRecordTemplate, CoinRecordTemplate.transform.parent);
            Text content = record.transform.Find("Money_Middle/Text").GetComponent<Text>();
            content.text = CoinsRecords._CoinsRecords[i];
            record.SetActive(true);
        }
    }

    public void UpdateMyselfChips()
    {
        if (null != userTotalChips)
        {
            // Chips come from the global cache, not from m_userBaseInfo, formatted with
            // GetFormatOmitChipsNum using true and 2.
            userTotalChips.text = FormatUtility.GetFormatOmitChipsNum(GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips, true, 2);
        }
    }

    public void UpdateBaseDate(UserBaseInfo rec_userBaseInfo)
    {
        // Copies each profile field into the local copy and resets currentName and currentSex to
        // the received values; the change flags are left untouched.
        m_userBaseInfo.userName = rec_userBaseInfo.userName;
        currentName = m_userBaseInfo.userName;
        m_userBaseInfo.userSex = rec_userBaseInfo.userSex;
        currentSex = m_userBaseInfo.userSex;
        m_userBaseInfo.userImgId = rec_userBaseInfo.userImgId;
        m_userBaseInfo.userTotalChips = rec_userBaseInfo.userTotalChips;
        m_userBaseInfo.userLevel = rec_userBaseInfo.userLevel;
        m_userBaseInfo.userExp = rec_userBaseInfo.userExp;
        m_userBaseInfo.userExpUpgrade = rec_userBaseInfo.userExpUpgrade;
        m_userBaseInfo.userID = rec_userBaseInfo.userID;
        m_userBaseInfo.userBiggestWin = rec_userBaseInfo.userBiggestWin;
        m_userBaseInfo.userTotalWinRounds = rec_userBaseInfo.userTotalWinRounds;
        m_userBaseInfo.userTotalLostRounds = rec_userBaseInfo.userTotalLostRounds;
    }

    public void UpdateBaseDateWhenUpgrade(GG_PlayerUpgradeRequest rec_userBaseInfo)
    {
        // Changes only level and experience; the incoming experience values are cast to ulong.
        m_userBaseInfo.userLevel = rec_userBaseInfo.newLevel;
        m_userBaseInfo.userExp = (ulong)rec_userBaseInfo.currentExp;
        m_userBaseInfo.userExpUpgrade = (ulong)rec_userBaseInfo.upgradeExp;
    }

    public void ShowTheDate()
    {
        //进入页面的时候才发送获取头像指令，修改头像后结束自动更新的响应
        userAvatar.gameObject.SetActive(true);
        userAvatar.raycastTarget = true;
        userName.gameObject.SetActive(true);
        userLevel.gameObject.SetActive(true);
        userTotalChips.gameObject.SetActive(true);
        userExp.gameObject.SetActive(true);
        userID.gameObject.SetActive(true);
        userBiggestWin.gameObject.SetActive(true);
        userTotalRounds.gameObject.SetActive(true);
        winRate.gameObject.SetActive(true);
        // While an avatar change is pending, the saved head photo is not reloaded, so the preview
        // chosen in OnBtnClick stays.
        if (!isHeadImgChange)
        {
            updateProfilePhoto();
        }
        ShowSexOption(m_userBaseInfo.userSex);
        userName.text = m_userBaseInfo.userName;
        userTotalChips.text = FormatUtility.GetFormatTotalChipsNum(m_userBaseInfo.userTotalChips);
        userLevel.text = "Lv." + m_userBaseInfo.userLevel;
        ShowExpBarValue(m_userBaseInfo.userExp, m_userBaseInfo.userExpUpgrade);
        userID.text = m_userBaseInfo.userID.ToString();
        userBiggestWin.text = FormatUtility.GetFormatOmitChipsNum(m_userBaseInfo.userBiggestWin, true, 2);
        uint zongcishu = m_userBaseInfo.userTotalLostRounds + m_userBaseInfo.userTotalWinRounds;
        userTotalRounds.text = zongcishu.ToString();
        // Zero rounds shows 0%; otherwise 3 wins of 4 rounds passes 0.75 and 2 to GetWinRate.
        winRate.text = zongcishu == 0 ? "0%" : FormatUtility.GetWinRate((float)m_userBaseInfo.userTotalWinRounds * 1.0f / (float)zongcishu, 2);
    }

    private void ShowSexOption(UserSex m_Sex)
    {
        if (m_Sex == UserSex.Female)
        {
            userSex[0].gameObject.SetActive(true);
            userSex[1].gameObject.SetActive(false);
        }
        else
        {
            userSex[0].gameObject.SetActive(false);
            userSex[1].gameObject.SetActive(true);
        }
    }

    private void ShowExpBarValue(ulong currentExp, ulong totalExp)
    {
        userExp.text = currentExp.ToString() + "/" + totalExp.ToString();
        // The only caller passes m_userBaseInfo.userExpUpgrade as totalExp, so this guard covers
        // the division below; on zero the bar keeps its previous value.
        if (m_userBaseInfo.userExpUpgrade == 0)//避免除0异常
        {
            return;
        }

        // Any non-zero experience shows at least 0.05: 10 of 1000 is 0.01, raised to 0.05, while 0
        // experience shows 0.
        if ((currentExp * 1.0f / totalExp) < 0.05f && currentExp != 0)
        {
            userExpBar.value = 0.05f;
        }
        else
        {
            userExpBar.value = (currentExp * 1.0f / totalExp);
        }
    }

    private void updateProfilePhoto()
    {
        CircleImage head = userAvatar as CircleImage;
        // Loads the user's own head image into userAvatar through ImageHelper with the
        // user_head_img_ prefix.
        ImageHelper.Instance.UpdateSelfHeadCircleImage(head, null, "user_head_img_");
    }

    private void SetExpBar(Slider ExpBar)
    {
        string expBarKey = m_userBaseInfo.userExp.ToString() + "/" + m_userBaseInfo.userExpUpgrade.ToString();
        ExpBar.value = (m_userBaseInfo.userExpUpgrade == 0) ? 0 : m_userBaseInfo.userExp / m_userBaseInfo.userExpUpgrade;
    }

    public void OnEditingName()
    {
        userNameInput.GetComponent<InputField>().onValueChanged.AddListener(LimitTheNameEditing);
    }

    public void LimitTheNameEditing(string theName)
    {
        // Strips every backslash, so typing a\b leaves ab; writing the result back can raise the
        // change event again, but that pass finds nothing to strip.
        theName = theName.Replace("\\",string.Empty);
        userNameInput.GetComponent<InputField>().text = theName;
    }
}
