/*
 * Drives one row of the stage list from a task picked by index from an ActivityCenterData. Awake
 * caches the slider, its texts, the award list and the button container by child path, so the
 * prefab must keep those names. Refresh fills the progress and reward text, then activates the
 * button child that matches the task's isaward value and rebinds its click. With isaward 2 the
 * click leads either to the lobby with the room blinds or to the store, depending on act_type.
 * With isaward 3 it requests the stage reward over HTTP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.Utils;

namespace ObdaVel.Lobby
{
    public class ActivityStageListItem : EventView
    {
        /// <summary>
        /// These values are compared both with a task's isaward and with the activity's act_type.
        /// </summary>
        public enum ActivityType
        {
            Play = 1,
            Show = 2,
            Pay = 4,
            Describle = 5,
            Win = 10,
        }

        private Transform Slider;
        private Slider SliderComponent;
        private Transform tfText;
        private Text tfTextComponent;

        private Text tfText_AndaBisa;
        private Transform tfAwardList;
        public Transform tfImage;
        private Text tfImageChildText;


        public Transform BtnType;

        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher g_Dispatcher
        {
            get;
            set;
        }

        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }




        private List<Button> BtnTypeList = new List<Button>();

        protected override void Awake()
        {
            base.Awake();
            // Find returns null for a missing path, and the GetComponent calls that follow would
            // then fail, so these child names are required.
            Slider = this.transform.Find("Slider");
            SliderComponent = Slider.GetComponent<Slider>();
            tfText = Slider.Find("Fill Area/Text");
            tfTextComponent = tfText.GetComponent<Text>();
            tfText_AndaBisa = Slider.Find("Text_AndaBisa").GetComponent<Text>();
            tfAwardList = this.transform.Find("AwardList");
            tfImage = tfAwardList.GetChild(0);
            tfImageChildText = tfImage.Find("Image_Gigt/Text").GetComponent<Text>();
            BtnType = this.transform.Find("BtnType");
        }

        /// <summary>
        /// 去玩按钮
        /// </summary>
        /// <param name="blind">盲注数组</param>
        private void OnClickPlayNow(List<long> blind)
        {
			// The activity dialog is closed first, then the lobby event is dispatched with the
			// blind list.
			dialogPoolManager.CloseView(PoolViewType.Activity_View);
            g_Dispatcher.Dispatch(LobbyEvent.CMD_CLICK_LOBBBY__BTN, blind);
        }

        public static Callback CreatCallback<T>(T t, Callback<T> callback)//功能类似于C++11的std::bind
        {
            // Captures t and callback in a closure and returns a parameterless Callback that calls
            // callback(t). This lets arguments chosen during Refresh reach the click handler.
            Callback tmpCallback = delegate { callback(t); };
            return tmpCallback;
        }

        public static Callback CreatCallback<T, K>(T t, K k, Callback<T, K> callback)
        {
            // Two-argument form of the same binding, used to carry the activity id and step id
            // into OnClickReceiveBtn.
            Callback tmpCallback = delegate { callback(t, k); };
            return tmpCallback;
        }

        /// <summary>
        /// 去充值按钮
        /// </summary>
        private void OnClickPayForBtn()
        {
            dialogPoolManager.CloseView(PoolViewType.Activity_View);
            g_Dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }

        /// <summary>
        /// 领取奖励
        /// </summary>
        /// <param name="_actId">活动Id</param>
        /// <param name="_step">活动阶段Id</param>
        private void OnClickReceiveBtn(int _actId, int _step)
        {
            // Only asks the shared HTTP service for the reward; the row itself is not changed
            // here.
            ActivityCenterHttpService service = Singleton<ActivityCenterHttpService>.Instance;
            service.RequestAwardData(_actId, _step);
        }

        public void Refresh(ActivityCenterData data, int index)
        {
            // index must fall within act_taskDatas.
            ActivityTaskData taskDatas = data.act_taskDatas[index];
            // Positions are reset on every Refresh because the list view reuses rows.
            Slider.localPosition = new Vector3(-20, Slider.localPosition.y, 0);

            if (null != SliderComponent)
            {
                // With finish 2 and target 4 the slider reads 0.5 and the label reads "2/4".
                float scale = (float)taskDatas.finish / (float)taskDatas.target;
                SliderComponent.value = scale;
            }
            if (tfTextComponent)
            {
                string schedule = taskDatas.finish + "/" + taskDatas.target;
                tfTextComponent.text = schedule;
            }

            if (tfText_AndaBisa)
            {
                tfText_AndaBisa.text = taskDatas.stepdesc;
            }


            if (tfAwardList)
            {
                tfAwardList.localPosition = new Vector3(-220, tfAwardList.localPosition.y, 0);
            }



            if (tfAwardList)
            {
                // Every award child is hidden and only the first is shown again, so only
                // rewardDatas[0] is displayed; the list must hold at least one reward.
                int fIndex = tfAwardList.childCount;
                while (--fIndex >= 0)
                {
                    Transform child = tfAwardList.GetChild(fIndex);
                    child.gameObject.SetActive(false);
                }

                if (tfImage)
                {
                    tfImage.gameObject.SetActive(true);
                }
                if (tfImageChildText)
                {

                    ulong desc = 0;
                    // If reward_desc does not parse as an unsigned number, the text keeps its
                    // previous value.
                    bool status=ulong.TryParse(taskDatas.rewardDatas[0].reward_desc, out desc);
                    if(status)
                    {

                        tfImageChildText.text = FormatUtility.GetFormatOmitChipsNum(desc, true, 2);

                    }
                }
            }


            Transform btnTransform = null;
            if (BtnType)
            {
                int outindex = BtnType.childCount;
                while (--outindex >= 0)
                {
                    Transform child = BtnType.GetChild(outindex);
                    // Matching is by substring of the child's name, so isaward 1 also matches any
                    // name containing "10". Children are walked from last to first, so when
                    // several match, btnTransform ends on the one with the lowest index while all
                    // matching children stay active.
                    if (child.name.Contains(taskDatas.isaward.ToString()))
                    {
                        child.gameObject.SetActive(true);
                        btnTransform = child;
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
            if (btnTransform)
            {
                Transform highlightTransform = btnTransform.Find("Text_Highlight");
                if (highlightTransform)
                {
                    highlightTransform.GetComponent<Text>().text = taskDatas.btn3desc;
                    Button btnButton = btnTransform.GetComponent<Button>();
                    // Old listeners are removed first; otherwise a reused row would also run
                    // handlers bound to earlier data.
                    btnButton.onClick.RemoveAllListeners();
                    if (taskDatas.isaward == (int)ActivityType.Show)
                    {
                        // Play and Win activities send the player to a room with act_roomBlind;
                        // any other act_type opens the store.
                        if (data.act_type == (int)ActivityType.Play || data.act_type == (int)ActivityType.Win)
                        {
                            Callback call = CreatCallback(data.act_achieveData.act_roomBlind, OnClickPlayNow);
                            btnButton.onClick.AddListener(() => { call(); });
                        }
                        else
                        {
                            btnButton.onClick.AddListener(() => { OnClickPayForBtn(); });
                        }
                    }
                    else if (taskDatas.isaward == 3)
                    {
                        // isaward 3 binds a reward claim for this activity and step. Any isaward
                        // other than 2 or 3 leaves the button with no listener.
                        Callback call = CreatCallback(data.act_id, taskDatas.step_id, OnClickReceiveBtn);
                        btnButton.onClick.AddListener(() => { call(); });
                    }
                }
            }
        }



    }
}
