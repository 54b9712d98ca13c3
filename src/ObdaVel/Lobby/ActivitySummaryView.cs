/*
 * Shows the activity center's task list as a column of picture cards, each with a named button.
 * Refresh restarts a coroutine that hides all pooled cards and then fills one card per task per
 * frame. It reuses cards by index, clones the template only when the pool is too short, and
 * finally rebuilds the content layout. Clicking a card's picture dispatches a tab selection event
 * for the task's target. The card's button either does the same or closes the activity dialog and
 * dispatches a goto command. Awake must find the Viewport children before Refresh runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using strange.extensions.mediation.impl;
using ObdaVel.Utils;
using ObdaVel.Main;
using System;

namespace ObdaVel.Lobby
{


    public class ActivitySummaryView : EventView
    {
        ActivityCenterData m_data;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher g_Dispatcher { get; set; }

        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }

        public Transform Content;

        private Transform itemTemplate;
        private Transform itemContent;

        /// <summary>
        /// Pool of cards indexed by task position; entries are never destroyed, only hidden and
        /// reused.
        /// </summary>
        List<ItemView> m_Items = new List<ItemView>();

        public void Awake()
        {
            Content = transform.Find("Viewport/Content");
            itemTemplate = transform.Find("Viewport/itemTemplate");
            itemContent = transform.Find("Viewport/Content/itemContent");

        }

        /// <summary>
        /// Clones start inactive and are placed at the parent's origin with unit scale; the caller
        /// is responsible for activating them.
        /// </summary>
        GameObject CopyObject(GameObject temp, string name, Transform parent)
        {
            GameObject ob = Instantiate(temp, parent) as GameObject;
            ob.transform.localPosition = Vector3.zero;
            ob.transform.localScale = Vector3.one;
            ob.gameObject.SetActive(false);
            ob.name = name;
            return ob.gameObject;
        }

        /// <summary>
        /// Turns off child size control by default before the rebuild, so children keep their own
        /// sizes; a missing layout group or RectTransform makes the call do nothing.
        /// </summary>
        void RebuildLayout(Transform layout, bool childControlHeight = false, bool childControlWidth = false)
        {
            HorizontalOrVerticalLayoutGroup group = layout.GetComponent<HorizontalOrVerticalLayoutGroup>();
            var rect = layout.GetComponent<RectTransform>();

            if (group == null || rect == null)
                return;

            group.childControlWidth = childControlWidth;
            group.childControlHeight = childControlHeight;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        }

        /// <summary>
        /// Added at runtime to each cloned card and finds its parts by fixed child paths; those
        /// paths must exist in the template, or the lookups in Awake dereference null and throw.
        /// </summary>
        class ItemView : MonoBehaviour
        {
            public Image bgImage;
            public Transform Image_ButtonBG;
            public Text Text_ButtonName;

            public Transform Image_Texture;



            static ObdaVel.Public.LoadImgCallback test;


            /// <summary>
            /// Because clones start inactive, this Awake runs only when CreateOneItem activates the
            /// card, which happens before any setter uses these fields.
            /// </summary>
            void Awake()
            {

                Image_Texture = transform.Find("List_3_Panle/Image_Texture_BG/Mask/Image_Texture");
                bgImage = Image_Texture.GetComponent<Image>();

                Image_ButtonBG = transform.Find("List_3_Panle/Image_ButtonBG");


                Text_ButtonName = transform.Find("List_3_Panle/Text_ButtonName").GetComponent<Text>();


            }

            public void LoadImage(string img_url)
            {
                ImageHelper.Instance.updateSpriteImage(bgImage, 0, img_url, null, img_url, null, delegate (Image img, bool ret)
                {
                    img.SetNativeSize();
                });
            }

            public void SetButtonName(string name)
            {
                Text_ButtonName.text = name;
            }

            /// <summary>
            /// Listeners are cleared first so a reused card runs only the latest task's action.
            /// </summary>
            public void SetImageClickCallback(ObdaVel.Utils.Callback callback)
            {
                Button btn = Image_Texture.GetComponent<Button>();
                if (btn == null)
                    return;
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(delegate () { callback(); });
            }

            public void SetImageBtnClickCallback(ObdaVel.Utils.Callback callback)
            {
                Button btn = Image_ButtonBG.GetComponent<Button>();
                if (btn == null)
                    return;
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(delegate () { callback(); });
            }
        }


        /// <summary>
        /// An _index below the pool size reuses that card; otherwise a new clone named
        /// itemTemplate_&lt;index&gt; is added. RunRefresh calls this with indices 0, 1, 2 and so
        /// on, so the pool grows one card at a time and each list index matches its clone name.
        /// </summary>
        ItemView CreateOneItem(Transform temp, int _index)
        {
            ItemView one = null;
            if (_index < m_Items.Count)
            {

                one = m_Items[_index];
            }
            else
            {

                GameObject ob = CopyObject(temp.gameObject, "itemTemplate_" + _index, Content);
                one = ob.AddComponent<ItemView>();
                m_Items.Add(one);
            }
            // Reused cards were hidden by RunRefresh, so each card in use is shown again here.
            one.gameObject.SetActive(true);

            return one;
        }

        void OnClickImage(int target)
        {
            g_Dispatcher.Dispatch(ActivityCenterEvent.Event_Set_Select_Tab, target);
        }

        void OnClickGoto(int btnCode, object data)
        {
            dialogPoolManager.CloseView(PoolViewType.Activity_View);
            g_Dispatcher.Dispatch(MainEvent.CMD_ACTIVITY_GOTO,
                new ActivityGotoCommand.stActivityGotoData() { btnCode = btnCode, data = data }
            );
        }

        public void Refresh(ActivityCenterData data)
        {
            // Stopping earlier runs keeps two refreshes from filling the same cards at the same
            // time.
            StopAllCoroutines();
            StartCoroutine(RunRefresh(data));
        }

        IEnumerator RunRefresh(ActivityCenterData data)
        {
            // Hides every pooled card first, so cards beyond the new task count stay hidden; for
            // example, 5 cards with 3 tasks leaves cards 3 and 4 inactive.
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.SetActive(false);
            }
            // A null task list shows no cards, but the layout is still rebuilt.
            for (int i = 0; data.act_taskDatas != null && i < data.act_taskDatas.Count; i++)
            {
                ActivityTaskData taskData = data.act_taskDatas[i];
                ItemView one = CreateOneItem(itemTemplate, i);

                one.SetButtonName(taskData.btn3desc);


                // The completion delegate calls SetNativeSize whatever the ret flag, so the card
                // image takes the loaded sprite's size.
                ImageHelper.Instance.updateSpriteImage(one.bgImage, 0, taskData.img_url, null, taskData.img_url, null, delegate (Image img, bool ret)
                {
                    img.SetNativeSize();
                });

                ObdaVel.Utils.Callback callback = ActivityStageListItem.CreatCallback<int>(taskData.target, OnClickImage);


                // 设置点击回调
                one.SetImageClickCallback(callback);

                //设置点击跳转的回调
                if (taskData.target == taskData.btnCode)
                {
                    one.SetImageBtnClickCallback(callback);
                }
                else
                {
                    // Otherwise the button closes the activity dialog and dispatches a goto with
                    // the button code and null data.
                    ObdaVel.Utils.Callback callback2 = ActivityStageListItem.CreatCallback<int, object>(taskData.btnCode, null, OnClickGoto);
                    one.SetImageBtnClickCallback(callback2);
                }

                // Cards are filled one per frame, so a list of N tasks takes N frames before the
                // layout rebuild.
                yield return Yielders.EndOfFrame;
            }
            // The rebuild runs once after all cards are filled, with child width and height
            // control switched off.
            RebuildLayout(Content);
        }


    }
}
