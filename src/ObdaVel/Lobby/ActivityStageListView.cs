/*
 * Shows one activity as a title block with a collapsible description, above a vertical list of
 * stage rows cloned from a hidden template. Refresh hides the rows, stops any unfinished build and
 * starts RunRefresh. RunRefresh sets the description and titles and reorders the tasks. It then
 * activates or clones one row per task, one per frame, and finally rebuilds the Content layout.
 * The description's height is measured against two lines of text; only longer text shows the
 * Details button, which toggles the title block between a clipped fixed height and one grown by
 * the overflow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using strange.extensions.mediation.impl;
using ObdaVel.Main;

namespace ObdaVel.Lobby
{
    public class ActivityStageListView :  EventView
    {
        public Transform Content;//父物体，有Vertical Layout Group组件
        public Transform Title;
        public Transform Text_Title;
        public Text Text_Title_text;

        public Text Time_Title_text;
        #region
        public Transform Gift;
        public Transform Text_2;
        public Text Text_2_text;
        #endregion
        public Transform itemTemplate;        //实例化的物体

        #region detail
        public RectTransform DetailRC;          //详情组建
        public Transform ArrowsOpen;            //展开图片
        public Transform ArrowsNormal;          //收起图片
        public RectMask2D rectMask;             //裁剪组件
        public Text Text_Details;               //提示
        #endregion
        private List<Transform> m_Items = new List<Transform>();
        /// <summary>
        /// The state that OnClickDetails toggles; true means expanded.
        /// </summary>
        private bool m_IsClickDetails = false;                  //是否点击Details按钮
        /// <summary>
        /// Height of the description beyond two lines. SetDetails sets it, and it is added to the
        /// title block when expanded.
        /// </summary>
        private float _distance;                                //文本距离
        private float m_OneLineHeght;                           //行高

        void Awake()
        {
            Content = this.transform.Find("Viewport/Content");
            Title = Content.Find("Title");
            Text_Title = Title.Find("ScrollView_Title/Viewport/Content/Text_Title");
            Text_Title_text = Text_Title.GetComponent<Text>();
            Time_Title_text = Title.Find("ScrollView_Title/Viewport/Content/Time/Text_2").GetComponent<Text>();
            Gift = Title.Find("ScrollView_Title/Viewport/Content/Gift/Button_Details");
            // Stays hidden until SetDetails finds the description longer than two lines.
            Gift.gameObject.SetActive(false);
            Text_2 = Title.Find("ScrollView_Title/Viewport/Content/Gift/Text_2");
            Text_2_text = Text_2.GetComponent<Text>();
            // Must run while Text_2 is still empty, before any description is set; the
            // preferredHeight of the empty text is used as one line's height.
            CompTextHeight();//计算一行文字的高度
            itemTemplate = this.transform.Find("Viewport/itemTemplate");
            itemTemplate.gameObject.SetActive(false);

            DetailRC = Title.GetComponent<RectTransform>();
            ArrowsOpen = Gift.Find("Image_Arrows_Open");
            ArrowsNormal = Gift.Find("Image_Arrows_Normal");
            rectMask = Gift.parent.GetComponent<RectMask2D>();
            Text_Details = Gift.Find("Text_Details").GetComponent<Text>();
            Button giftButton = Gift.GetComponent<Button>();
            if (giftButton)
            {
                giftButton.onClick.AddListener(OnClickDetails);
            }
        }

        private void CompTextHeight()
        {
            Text text = Text_2.GetComponent<Text>();
            text.text = string.Empty;
            m_OneLineHeght = text.preferredHeight;
        }

        IEnumerator RunRefresh(ActivityCenterData data)
        {
            SetDetails(data.act_desc);

            if (Text_Title_text)
            {
                Text_Title_text.text = data.act_shortDes;
            }
            if (Time_Title_text)
            {
                Time_Title_text.text = data.act_head;
            }


            // Tasks are reordered so those with isaward equal to Pay come last, keeping the
            // relative order within each group; isaward 4, 2, 3 becomes 2, 3, 4.
            List<ActivityTaskData> oldDatas = new List<ActivityTaskData>();

            for (int k = 0; k < data.act_taskDatas.Count; k++)
            {
                if (data.act_taskDatas[k].isaward != (int)ActivityStageListItem.ActivityType.Pay)
                {
                    oldDatas.Add(data.act_taskDatas[k]);
                }
            }
            for (int k = 0; k < data.act_taskDatas.Count; k++)
            {
                if (data.act_taskDatas[k].isaward == (int)ActivityStageListItem.ActivityType.Pay)
                {
                    oldDatas.Add(data.act_taskDatas[k]);
                }
            }
            // The reordered list replaces the caller's act_taskDatas, which
            // ActivityStageListItem.Refresh then reads by the same index.
            data.act_taskDatas = oldDatas;

            for (int i = 0; i < data.act_taskDatas.Count; i++)
            {
                GameObject item = CreateOneItem(itemTemplate, i);
                item.GetComponent<ActivityStageListItem>().Refresh(data, i);
                // One row is built per frame, and the layout is rebuilt only after the last row.
                yield return Yielders.EndOfFrame;
            }
            RebuildLayout(Content);
        }

        public void Refresh(ActivityCenterData data)
        {
            // Rows beyond the new task count stay hidden, because RunRefresh reactivates only as
            // many as it needs.
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.SetActive(false);
            }
            // Stops a build still running for earlier data, so two coroutines never fill the same
            // rows.
            StopAllCoroutines();
            StartCoroutine(RunRefresh(data));
        }

        private void SetDetails(string txt)
        {
            Gift.gameObject.SetActive(false);
            // Setting the flag to true before the toggle forces the collapsed state: label
            // "Details", mask on, height 226.
            m_IsClickDetails = true;
            OnClickDetails();

            Text_2_text.text = txt;
            float height = Text_2_text.preferredHeight;

            // Overflow beyond two lines. With a line height of 20 and text 70 high, the distance
            // is 30, the button appears and the expanded height is 256. The margin of 5 keeps text
            // just over two lines collapsed and without a button.
            _distance = (height - 2 * m_OneLineHeght);
            if (_distance > 5)
            {
                Gift.gameObject.SetActive(true);
            }
        }

        private void OnClickDetails()
        {
            m_IsClickDetails = !m_IsClickDetails;
            //箭头显示
            ArrowsOpen.gameObject.SetActive(m_IsClickDetails);
            //文本显示
            Text_Details.text = m_IsClickDetails ? "Pack up" : "Details";
            ArrowsNormal.gameObject.SetActive(!m_IsClickDetails);

            //文本开始裁剪
            rectMask.enabled = !m_IsClickDetails;
            // 226 is the collapsed height of the title block; when expanded it grows by exactly
            // _distance.
            DetailRC.sizeDelta = m_IsClickDetails ? new Vector2(DetailRC.sizeDelta.x, 226 + _distance) : new Vector2(DetailRC.sizeDelta.x, 226);
            RebuildLayout(Content);
        }

        private void RebuildLayout(Transform layout, bool childControlHeight = false, bool childControlWidth = false)
        {
            // Needs both components and does nothing without either. Callers here use the
            // defaults, so child size control is switched off before the forced rebuild.
            var gridG = layout.GetComponent<HorizontalOrVerticalLayoutGroup>();
            var _rect = layout.GetComponent<RectTransform>();

            if (gridG && _rect)
            {
                gridG.childControlWidth = childControlWidth;
                gridG.childControlHeight = childControlHeight;
                LayoutRebuilder.ForceRebuildLayoutImmediate(_rect);
            }
        }
        /// <summary>
        /// 克隆对象
        /// </summary>
        GameObject CopyObject(GameObject temp, string name, Transform parent)
        {
            //加载父物体
            GameObject copy = GameObject.Instantiate(temp, parent) as GameObject;
            // Clones start inactive at the parent's origin with unit scale; CreateOneItem
            // activates them.
            copy.transform.localPosition = Vector3.zero;
            copy.transform.localScale = Vector3.one;
            copy.gameObject.SetActive(false);
            copy.name = name;
            return copy.gameObject;
        }

        GameObject CreateOneItem(Transform temp, int _index)
        {
            GameObject goo = null;
            // Rows are reused by position, so index i always maps to the clone named
            // itemTemplate_i.
            if (_index < m_Items.Count)
            {
                goo = m_Items[_index].gameObject;//取出相同名字
            }
            else
            {
                goo = CopyObject(temp.gameObject, "itemTemplate_" + _index, Content);
                m_Items.Add(goo.transform);
            }
            goo.SetActive(true);
            return goo;
        }
    }
}
