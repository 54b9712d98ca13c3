/*
 * This shows the level-up popup. While registered, UpgradeMediator listens for the
 * user-level-upgrade event and calls PopUp with the new level and chip award. PopUp plays a sound,
 * lights the digit images for the level, writes the formatted award, activates the view and
 * registers a named countdown timer. Each tick writes the remaining seconds to the countdown text.
 * When the countdown ends or the popup is closed, the timer is unregistered, the view is removed
 * from the context and the object is unloaded. OnDestroy also unregisters the same timer name.
 */
using GG_GameMsg;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using Gaple;
using ObdaVel.Main;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.social
{
    public class UpgradeMediator : EventMediator
    {
        [Inject]
        public UpgradeView m_view { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            updateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            updateListener(false);
        }

        /// <summary>
        /// One method adds or removes the listener, so OnRegister and OnRemove stay symmetric.
        /// </summary>
        private void updateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, MainEvent.CMD_USER_LVL_UPGRADE, PlayerUpgradeRequest);
        }

        private void PlayerUpgradeRequest(IEvent evt)
        {
            // The event data must be an UpgradeData; otherwise the as cast yields null and reading
            // newLevel throws.
            UpgradeData upgradeData = evt.data as UpgradeData;
            m_view.PopUp(upgradeData.newLevel, upgradeData.awardChips);
        }
    }
    public class UpgradeView : EventView
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        
        public GameObject ChipsPanel;
        public GameObject countDowmTime;

        /// <summary>
        /// Indices 0 to 9 hold single digits; 10 and 11 show levels 11 and 22, whose two equal
        /// digits would otherwise need the same object twice.
        /// </summary>
        public List<GameObject> levelImage = new List<GameObject>(); //要用跟一样源图片展示必须创建12个GameObject 下边用到了10跟11

        /// <summary>
        /// 倒计时时间
        /// </summary>
        public int Duration = 5;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // This unregisters the same timer name used in CountDownRegiste.
            TimerManager.Instance.UnRegister("UpgradePopUpCountDown");
        }
        public void PopUp(int level, long award)
        {
            AudioManager.Instance.SoundPlay(AudioType.Common_Upgrade, 1f);
            ShowLevelByImage(level);
            if (null != ChipsPanel)
            {
                // ChipsPanel is optional; the award is cast to ulong and shown in the abbreviated
                // chip format.
                ChipsPanel.GetComponent<Text>().text = FormatUtility.GetFormatOmitChipsNum((ulong)award, true, 2);
            }
            this.gameObject.SetActive(true);
            CountDownRegiste(Duration);
        }
        private void ShowLevelByImage(int level)
        {
            // Levels outside 1 to 30 log an error and show no digits.
            if (level <= 0 || level > 30) { TFDebugLog.Error("level must be > 0 and < 30. cur leve: ", level); return; } 

            //等级小于10直接显示
            if (level < 10) { levelImage[level].SetActive(true); return; } 

            //等级大于10按十位跟个位拆开显示
            int ten = level / 10;
            // Example: level 25 gives ten 2 and individual 5, lighting images 2 and 5; level 30
            // gives 3 and 0.
            int individual = level % 10;
            if (ten != individual)
            {
                GameObject tenObj = levelImage[ten];
                GameObject individualObj = levelImage[individual];
                // The tens image moves left and the units image moves right by offsets that depend
                // on the tens digit, starting from their current positions; the units image takes
                // the tens image's y.
                if (ten == 1)
                {
                    tenObj.GetComponent<RectTransform>().localPosition = new Vector2(tenObj.GetComponent<RectTransform>().localPosition.x - 22f, tenObj.GetComponent<RectTransform>().localPosition.y);
                    individualObj.GetComponent<RectTransform>().localPosition = new Vector2(individualObj.GetComponent<RectTransform>().localPosition.x + 12f, tenObj.GetComponent<RectTransform>().localPosition.y);
                }

                if (ten == 2)
                {
                    tenObj.GetComponent<RectTransform>().localPosition = new Vector2(tenObj.GetComponent<RectTransform>().localPosition.x - 24f, tenObj.GetComponent<RectTransform>().localPosition.y);
                    individualObj.GetComponent<RectTransform>().localPosition = new Vector2(individualObj.GetComponent<RectTransform>().localPosition.x + 20f, tenObj.GetComponent<RectTransform>().localPosition.y);
                }

                if (ten == 3)
                {
                    tenObj.GetComponent<RectTransform>().localPosition = new Vector2(tenObj.GetComponent<RectTransform>().localPosition.x - 22f, tenObj.GetComponent<RectTransform>().localPosition.y);
                    individualObj.GetComponent<RectTransform>().localPosition = new Vector2(individualObj.GetComponent<RectTransform>().localPosition.x + 23f, tenObj.GetComponent<RectTransform>().localPosition.y);
                }
                tenObj.SetActive(true);
                individualObj.SetActive(true);
            }

            //十位跟个位一样的可以用10跟11
            if (ten == individual)
            {
                // Only 11 and 22 reach this branch, since 33 is outside the range checked above.
                if (ten == 1) { levelImage[10].gameObject.SetActive(true); }
                if (ten == 2) { levelImage[11].gameObject.SetActive(true); }
            }
        }
        public void CloseThePopUp()
        {
            Duration = 5;
            TimerManager.Instance.UnRegister("UpgradePopUpCountDown");
            m_context.RemoveView(this);
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject);
        }
        public void CountDownRegiste(int totalCountDowmTime)
        {
            // 倒计时
            TimerManager.Instance.Register("UpgradePopUpCountDown", totalCountDowmTime, 1f, CountDown, CountDownEnd);
        }
        public void CountDown(int time)// 每秒逻辑
        {
            // The shown number comes from Duration, not the time argument: from 5 the text reads
            // 5, 4, 3 and so on, and Duration drops only when the text component exists.
            Text m_text = countDowmTime.GetComponent<Text>();
            if (m_text != null)
            {
                m_text.text = Duration.ToString();
                Duration--;
            }
        }
        public void CountDownEnd()// 倒计时结束
        {
            // Ending the countdown takes the same path as a manual close, so Duration is reset and
            // the view is removed and unloaded.
            CloseThePopUp();
        }
    }
}
