/*
 * Drives the per-seat overlay of a card table: a start countdown that swaps digit sprites each
 * second and then plays a begin effect, a score countdown, waiting tips that exclude one another,
 * a tie tip, a trustee mask, a dealer marker, and fly animations for add-friend, props and gifts
 * between seat transforms. Countdowns go through TimerManager under fixed string keys, so each
 * start first unregisters its key and any close can run even when nothing is pending. Start must
 * run before UpdateTips can show anything, because it fills dicArrTips. Outcomes go out as events
 * on the global dispatcher, and ClearView resets countdowns, tips and the mask together.
 */
using System;
using System.Collections.Generic;
using Gaple.Table;
using UnityEngine;
using ObdaVel.Public;
using strange.extensions.command.api;
using UnityEngine.UI;
using ObdaVel.Table.Rummy;
using ObdaVel.Main;
using ObdaVel;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using Gaple;
using DG.Tweening;

public class PlayerInfoView : EventView
{
    /// <summary>
    /// Event sent once from Start on the view's own dispatcher, carrying the tfPlayer array so
    /// listeners get the seat transforms.
    /// </summary>
    internal const string SET_PLAYER_TRANSFORM_INFO = "SET_PLAYER_TRANSFORM_INFO";

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    /// <summary>
    /// Indexed directly by the remaining seconds: element n is shown while n seconds remain, so
    /// index 0 must exist for the last tick.
    /// </summary>
    public Sprite[] sprPrepareCountDown;
    public Image imgPrepareCountDownNum;
    public GameObject goPrepareCountDown;
    public Transform tfGameBegin;

    public Text m_roomId;
    public Text m_blind;

    public GameObject m_waitNextRoundTipsBg;
    public GameObject m_waitNextRoundOutOfGameTipsBg;
    public GameObject m_waitOthersDeclareTips;

    public Transform[] tfPlayer;
    public Transform[] tfGiftImgs;
    public GameObject goTieTips;

    public GameObject goTrusteeMask;

    /// <summary>
    /// Maps each tip type to its GameObject; UpdateTips ignores types not added here and walks this
    /// map to hide the other tips when one is shown.
    /// </summary>
    public Dictionary<PlayerInfoTipsType, GameObject> dicArrTips = new Dictionary<PlayerInfoTipsType, GameObject>();

    /// <summary>
    /// -1 means no start countdown has been set; the interval callback does nothing while the value
    /// is negative.
    /// </summary>
    private int startGameCountDownTime = -1;
    private int scoreCountDownTime = -1;
    private GameObject m_dealer;
    private Transform m_startGameAnim;

    private List<Transform> m_arrDealPos;

    #region virtual

    protected override void Start()
    {
        base.Start();

        dispatcher.Dispatch(SET_PLAYER_TRANSFORM_INFO, this.tfPlayer);

        // Dictionary.Add throws on a duplicate key; Start runs once per component, so each type is
        // added once.
        dicArrTips.Add(PlayerInfoTipsType.WaitForNextRound, m_waitNextRoundTipsBg);
        dicArrTips.Add(PlayerInfoTipsType.WaitNextRoundOutOfGame, m_waitNextRoundOutOfGameTipsBg);
        dicArrTips.Add(PlayerInfoTipsType.WaitForOthersDeclare, m_waitOthersDeclareTips);

        // The label is looked up by a path relative to the mask and is localized only when that
        // child exists.
        Transform tranTrusteeRobotTxt = this.goTrusteeMask.transform.Find("Robot/Robot_Txt");
        if (tranTrusteeRobotTxt != null)
        {
            tranTrusteeRobotTxt.GetComponent<Text>().text = Language.Instance.getStringWithKey("CommonTips.LongTimeNotOperation");
        }
    }

    /// <summary>
    /// 倒计时相关
    /// </summary>
    /// <param name="scoreCountDownTime"></param>
    public void StartScoreCountDown(int scoreCountDownTime)
    {
        string scoreTimerKey = "ScoreCountDown";
        // Unregistering the same key first means a second call restarts the countdown instead of
        // leaving two timers under one key.
        StopScoreCountDown();
        TimerManager.Instance.Register(scoreTimerKey, scoreCountDownTime, 1f,
            _startScoreCountDownIntervalCallback, _startScoreCountDownEndCallback);
    }

    void _startScoreCountDownIntervalCallback(int i)
    {
    }

    /// <summary>
    /// When the score countdown ends, the seat controller is told to show the complete flag and the
    /// wait-for-next-round tip is hidden.
    /// </summary>
    void _startScoreCountDownEndCallback()
    {
        m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG);
        UpdateTips(false, PlayerInfoTipsType.WaitForNextRound);
    }

    public void StopScoreCountDown()
    {
        string scoreTimerKey = "ScoreCountDown";
        TimerManager.Instance.UnRegister(scoreTimerKey);
    }

    /// <summary>
    /// Shows the tie tip, schedules it to hide, and returns appearTime so the caller knows how long
    /// to wait; it returns 0 when there is no tip object or no Animation component.
    /// </summary>
    public float ShowTieBalancingTips(float appearTime = 2f)
    {
        if (null == goTieTips)
        {
            TFDebugLog.Error("PlayerInfoView:ShowTieTips,goTieTips is null");
            return 0f;
        }

        ShowTieTips(true);

        Animation ani = goTieTips.GetComponent<Animation>();
        if (null == ani)
        {
            return 0f;
        }

        // Chooses the delay before hiding: clip 1.5 s with appearTime 2 gives 2 - 1.5 = 0.5 s;
        // clip 3 s with appearTime 2 gives 3 s.
        float flag = ani.clip.length > appearTime ? ani.clip.length : appearTime - ani.clip.length;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(flag).AppendCallback(() => { ShowTieTips(false); });

        return appearTime;
    }

    public void ShowTieTips(bool isShow)
    {
        CommonTool.UpdateTip(goTieTips, isShow, Language.Instance.getStringWithKey("TableTips.TieTips"));
        if (null == goTieTips)
        {
            TFDebugLog.Error("PlayerInfoView:ShowTieTips,goTieTips is null");
            return;
        }
    }

    public void PlayAddFriend(int sendPosid, int recPosid)
    {
        // Seat ids 0 to 4 are accepted, and the method needs at least five seat transforms, all
        // non-null; otherwise it returns without animating.
        if (sendPosid < 0 || sendPosid > 4 ||
            recPosid < 0 || recPosid > 4)
        {
            TFDebugLog.Error("PlayerInfoView:PlayAddFriend,posid is invalid");
            return;
        }

        if (tfPlayer.Length < 5)
        {
            return;
        }

        for (int i = 0; i < tfPlayer.Length; i++)
        {
            if (null == tfPlayer[i])
            {
                return;
            }
        }

        // The prefab is loaded under the sender's seat, so it starts at the sender's position
        // before flying to the receiver over one second.
        GameObject goAddFriend = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.TableAddFriend_Name,
            PrefabName.TableAddFriend_Path, ResourceType.NotSure, false, tfPlayer[sendPosid], false);

        if (null == goAddFriend)
        {
            return;
        }

        float addflyTime = 1f;

        AudioManager.Instance.SoundPlay(AudioType.Table_AddFriend);

        goAddFriend.transform.DOMove(tfPlayer[recPosid].transform.position, addflyTime, false)
            .OnComplete(() => { _onCompletePlayAddFriend(goAddFriend); });
    }

    private void _onCompletePlayAddFriend(GameObject goAddFriend)
    {
        AudioManager.Instance.SoundPlay(AudioType.Table_AddFriendComplete);

        // A CanvasGroup is added when missing so that one alpha value fades the whole prefab,
        // children included.
        CanvasGroup canvasGroup = goAddFriend.GetComponent<CanvasGroup>();
        if (null == canvasGroup)
        {
            canvasGroup = goAddFriend.AddComponent<CanvasGroup>();
        }

        canvasGroup.alpha = 1f;
        float flyEndTime = 0.5f;

        // Fades alpha from 1 to 0 over 0.5 s at a linear rate, then hands the object back to the
        // loader to unload.
        DOTween.To(() => canvasGroup.alpha,
            x => canvasGroup.alpha = x,
            0f, flyEndTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(goAddFriend);
        });
    }

    public void PlayPropAnim(string propName, int sendPosid, int recPosid)
    {
        // Same seat checks as PlayAddFriend but without an error log; the sender and receiver
        // positions and ids are passed to PropHelper with this view as parent.
        if (sendPosid < 0 || sendPosid > 4 ||
        recPosid < 0 || recPosid > 4)
        {
            return;
        }

        if (tfPlayer.Length < 5)
        {
            return;
        }

        for (int i = 0; i < tfPlayer.Length; i++)
        {
            if (null == tfPlayer[i])
            {
                return;
            }
        }

        PropHelper.Instance.PlayPropAnim(propName, tfPlayer[sendPosid].position, tfPlayer[recPosid].position, sendPosid, recPosid, this.transform);
    }

    public void PlayGiftAnim(int nStartId, int nEndId, string giftImgUrl, object[] arrParams)
    {
        //立刻加载礼品资源
        GameObject go = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Gift_Image_Name, PrefabName.Gift_Store_Path, ResourceType.NotSure, this.transform);

        go.transform.SetParent(this.gameObject.transform);
        // Scale is reset to one after reparenting so the gift is not shrunk or enlarged by the new
        // parent.
        go.transform.GetComponent<RectTransform>().localScale = Vector2.one;

        Image img = go.GetComponent<Image>();
        if (null == img)
        {
            TFDebugLog.Error("PlayGiftAnim | Not this Component : Image");
            return;
        }

        //依据url更新礼品
        ImageHelper.Instance.updateSpriteImage(img, 0, giftImgUrl, string.Empty, giftImgUrl, "UISprite/Gift/Gift_", loadGiftImgFinish);

        // Moving it to the last sibling draws the gift above the other children of this view.
        go.transform.SetAsLastSibling();

        // These checks reject any id outside tfGiftImgs, which is the array indexed below.
        if (nStartId < 0 || nStartId >= tfGiftImgs.Length)
        {
            TFDebugLog.Error("PlayerInfoView | PlayGiftAnim | not this player :", nStartId);
            GameObject.Destroy(go);
            return;
        }

        if (nEndId < 0 || nEndId >= tfGiftImgs.Length)
        {
            TFDebugLog.Error("PlayerInfoView | PlayGiftAnim | not this player :", nEndId);
            GameObject.Destroy(go);
            return;
        }

        Vector3 vStart = tfGiftImgs[nStartId].position;
        Vector3 vDest = tfGiftImgs[nEndId].position;
        // PropHelper runs the flight and returns its length; the sequence waits that long, then
        // reports the finish with arrParams and destroys the gift.
        float time = PropHelper.Instance._playSendFlyAnim(go, vStart, vDest, 1.5f);
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(time).AppendCallback(() =>
        {
            m_globalDispatcher.Dispatch(GiftStoreEvent.Event_Send_Gift_Fly_Anim_Finished, arrParams);
            GameObject.Destroy(go);
        });
    }

    private void loadGiftImgFinish(Image img, bool ret)
    {
        if (img != null)
        {
            // SetNativeSize sizes the image to the loaded sprite's pixel size; the success flag is
            // not used.
            img.SetNativeSize();
        }
    }

    /// <summary>
    /// Stops both countdowns, hides every tip and the mask, so the view holds no running timer or
    /// visible prompt afterwards.
    /// </summary>
    public void ClearView()
    {
        CloseStartCountDown();
        StopScoreCountDown();
        _clearTips();

        ShowTrusteeMask(false);
    }

    private void _clearTips()
    {
        ShowTieTips(false);

        UpdateTips(false, PlayerInfoTipsType.WaitForNextRound);
        UpdateTips(false, PlayerInfoTipsType.WaitNextRoundOutOfGame);
        UpdateTips(false, PlayerInfoTipsType.WaitForOthersDeclare);
    }

    public void OnClickTrusteeMask(GameObject go)
    {
        // The payload is seat 0 with visibility false; the mask is hidden locally before the close
        // request is sent.
        object[] data = new object[] { 0, false };
        this.m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.SeatCtrlEvent.EVENT_SET_TRUSTEE_ROBOT_VISIBLE, data);
        ShowTrusteeMask(false);

        m_globalDispatcher.Dispatch(global::Gaple.Table.ServiceEvent.Send_Apply_Close_Trusee_Event);
    }

    public void ShowTrusteeMask(bool isShow)
    {
        if (null == goTrusteeMask)
        {
            TFDebugLog.Error("HandCardView:ShowTrusteeMask param is null");
            return;
        }

        goTrusteeMask.SetActive(isShow);
    }

    /// <summary>
    /// Hides the digits, returns any begin effect to the particle pool and unregisters the timer,
    /// so it can run at any point of the countdown.
    /// </summary>
    public void CloseStartCountDown()
    {
        ShowPrepareCountDown(false);

        if (null != m_startGameAnim)
        {
            ObjectPoolHelper.Instance.DespawnPrefab(ref m_startGameAnim, ObjectPoolHelper.ParticlePoolName);
        }

        string timerkey = "PrepareCountDown";
        TimerManager.Instance.UnRegister(timerkey);
    }

    public float PlayStartGameCountDown(int remainTime)
    {
        // When there are more seconds than sprites, nothing is shown and remainTime comes back
        // unchanged.
        if (sprPrepareCountDown.Length < remainTime)
        {
            return remainTime;
        }

        startGameCountDownTime = remainTime;
        // Capped at 9 so the sprite index stays within the digits 0 to 9.
        if (startGameCountDownTime > 9)
        {
            startGameCountDownTime = 9;
        }

        ShowPrepareCountDown(true);

        string timerkey = "PrepareCountDown";
        TimerManager.Instance.UnRegister(timerkey);
        TimerManager.Instance.Register(timerkey, startGameCountDownTime, 1f,
            _startCountDownIntervalCallback, _startCountDownEndCallback);

        // The return is remainTime plus 1.867 seconds, e.g. 5 gives 6.867, while the timer itself
        // counts only the capped value.
        return remainTime + 1.867f;
    }

    /// <summary>
    /// Shows the sprite for the current value and then steps it down; with remainTime 5 the ticks
    /// show 5, 4, 3, 2, 1, and the value then stays at 0.
    /// </summary>
    void _startCountDownIntervalCallback(int i)
    {
        if (null == imgPrepareCountDownNum || startGameCountDownTime < 0)
        {
            return;
        }

        imgPrepareCountDownNum.sprite = sprPrepareCountDown[startGameCountDownTime];

        if (startGameCountDownTime >= 1)
            startGameCountDownTime--;
    }

    void _startCountDownEndCallback()
    {
        // When the countdown ends, the digits are hidden and any earlier effect is despawned
        // before a new one is spawned, so only one begin effect exists at a time.
        ShowPrepareCountDown(false);

        if (null != m_startGameAnim)
        {
            ObjectPoolHelper.Instance.DespawnPrefab(ref m_startGameAnim, ObjectPoolHelper.ParticlePoolName);
        }

        if (null == tfGameBegin)
        {
            return;
        }

        m_startGameAnim = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfGameBegin);
        // The effect plays once without looping, and its completion calls CloseStartCountDown,
        // which despawns it again.
        CommonTool.PlaySpineAni("Game_Begin", m_startGameAnim, false, _completePlayStartCountDown);

        AudioManager.Instance.SoundPlay(AudioType.Table_GameBegin);

        TimerManager.Instance.UnRegister("PrepareCountDown");
    }

    void _completePlayStartCountDown(Spine.TrackEntry t)
    {
        CloseStartCountDown();
    }

    public void ShowPrepareCountDown(bool isShow)
    {
        if (null == goPrepareCountDown)
        {
            return;
        }

        goPrepareCountDown.SetActive(isShow);
    }

    #endregion


    /// <summary>
    /// Writes "label : value" into the room id and blind texts; the blind is converted to an
    /// unsigned 64-bit number before formatting.
    /// </summary>
    public void UpdateRoomInfo(RoomInfo info)
    {
        if (null == this.m_roomId)
        {
            return;
        }
        Text textRoom = this.m_roomId.GetComponent<Text>();
        if (textRoom != null)
        {
            textRoom.text = string.Format("{0} : {1}", Language.Instance.getStringWithKey("RoomInfo.RoomId"), info.Id);
        }

        Text textBlind = this.m_blind.GetComponent<Text>();
        if (textRoom != null)
        {
            textBlind.text = string.Format("{0} : {1}", Language.Instance.getStringWithKey("RoomInfo.Blind"), FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(info.Blind), true, 2));
        }
    }

    #region 定庄

    public void HideDealerWidget()
    {
        if (null != m_dealer)
        {
            m_dealer.SetActive(false);
        }
    }

    public void ShowDealerWidget(int posId)
    {
        //根据位置，显示庄家
        if (null != m_dealer && null != m_arrDealPos && posId >= 0 && posId < m_arrDealPos.Count)
        {
            m_dealer.transform.position = m_arrDealPos[posId].transform.position;
            m_dealer.SetActive(true);
        }
    }

    /// <summary>
    /// If the marker is already visible it tweens to the new seat and returns the tween's duration
    /// (fTime); if hidden it snaps there, shows itself and returns 0.1 s, as it also does for an
    /// out-of-range seat.
    /// </summary>
    public float PlayChangeDealerAnim(int posid, float fTime = 0.5f)
    {
        if (posid >= m_arrDealPos.Count || (null == m_dealer))
        {
            TFDebugLog.Error("PlayerinfoView::PlayChangeDealerAnim is error, posid : ", posid, ", count : ", m_arrDealPos.Count);
            return 0.1f;
        }
        Vector3 vTo = m_arrDealPos[posid].transform.position;
        if (m_dealer.activeSelf)
        {
            Tweener t = m_dealer.transform.DOMove(vTo, fTime, false);
            return t.Duration(true);
        }
        else
        {
            m_dealer.SetActive(true);
            m_dealer.transform.position = vTo;
        }
        return 0.1f;
    }

    /// <summary>
    /// Maps seats 0 to 3 to Down, Left, Top and Right; any other id gives an empty string.
    /// </summary>
    string getPosNameByPosId(int posid)
    {
        switch (posid)
        {
            case 0:
                return "Down";
            case 1:
                return "Left";
            case 2:
                return "Top";
            case 3:
                return "Right";
            default:
                return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// Does nothing when the type is unknown, its object is null, or it is already in the requested
    /// state; the default appearTime of -1 leaves the tip up until hidden.
    /// </summary>
    public void UpdateTips(bool bShow, PlayerInfoTipsType type, float appearTime = -1f)
    {
        if (!dicArrTips.ContainsKey(type))
        {
            return;
        }

        if (null == dicArrTips[type] || (dicArrTips[type].activeSelf == bShow))
        {
            return;
        }


        // Showing one tip hides every other active tip, so at most one waiting tip is visible.
        if (bShow)
        {
            var serEnumerator = dicArrTips.GetEnumerator();
            while (serEnumerator.MoveNext())
            {
                var serCurPair = serEnumerator.Current;
                if (null == serCurPair.Value)
                {
                    continue;
                }
                if (serCurPair.Key != type && serCurPair.Value.activeSelf)
                {
                    serCurPair.Value.SetActive(false);
                }
            }
        }

        GameObject goTips = null;
        switch (type)
        {
            case PlayerInfoTipsType.WaitForNextRound:
                // appearTime is cut to an int for the countdown text, e.g. 3.7 becomes 3, while
                // the hide delay below uses the full float.
                CommonTool.UpdateTipNeedCountDown(m_waitNextRoundTipsBg, bShow, Language.Instance.getStringWithKey("TableTips.WaitNextRound"), (int)appearTime);
                goTips = m_waitNextRoundTipsBg;
                break;
            case PlayerInfoTipsType.WaitNextRoundOutOfGame:
                CommonTool.UpdateTip(m_waitNextRoundOutOfGameTipsBg, bShow, Language.Instance.getStringWithKey("TableTips.WaitNextRoundOutOfGame"));
                goTips = m_waitNextRoundOutOfGameTipsBg;
                break;
            case PlayerInfoTipsType.WaitForOthersDeclare:
                CommonTool.UpdateTipNeedCountDown(m_waitOthersDeclareTips, bShow, Language.Instance.getStringWithKey("TableTips.WaitForOthersDeclare"), (int)appearTime);
                goTips = m_waitOthersDeclareTips;
                break;
        }

        // A negative appearTime, or a hide request, schedules no automatic hide.
        if (null == goTips || appearTime < 0)
        {
            return;
        }

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(appearTime).AppendCallback(() =>
        {
            // The tip is deactivated directly, not through UpdateTips, so no other tip is touched
            // when it expires.
            goTips.SetActive(false);
        });

    }
}
