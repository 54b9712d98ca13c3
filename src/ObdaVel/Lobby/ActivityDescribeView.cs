/*
 * Shows a describe-type activity. Refresh reuses or creates a single describe item and then fills
 * the title, time and description texts. The description can be collapsed: SetDetails measures one
 * empty line and the full text, and shows the details toggle only when the text is at least 5
 * units taller than two lines. OnClickDetails switches between a masked box 226 high and one grown
 * by that overflow, then forces a layout rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ObdaVel.Lobby;
using ObdaVel.Public;
using Gaple;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby
{
	public class ActivityDescribeView : EventView
	{
        public Text m_titleText;
        public Text m_TimeText;
        public Text      m_DescText;
        public RectTransform m_listContent;
        public GameObject    m_ItemContent;
        public GameObject    m_DescribeItem;
        private ActivityCenterData m_data;
        private List<GameObject> m_arrItemPool = new List<GameObject>();
        /// <summary>
        /// Height of m_DescText with empty text, used as the height of one line.
        /// </summary>
        float m_OneLineHeght;
        /// <summary>
        /// How far the full description reaches beyond two lines. This is the amount the box grows
        /// when expanded.
        /// </summary>
        float _distance;
        /// <summary>
        /// True while the description is expanded.
        /// </summary>
        bool m_IsClickDetails;

        public GameObject Button_Detail;  //详情那一行可点击的区块、
        public RectTransform DetailRC;    //用于伸缩RC

        public GameObject ArrowsOpen;  //向上收起的按钮
        public GameObject ArrowsNormal; //向下展开的按钮

        public RectMask2D rectMask;

        public Text Text_Details;   //详情字段
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

		protected override void Start ()
		{
			base.Start ();
		}

        public void Refresh(ActivityCenterData data)
        {
            if (null == data) {
                return;
            }

            // All existing items are hidden and pooled and then one is reactivated, so only one
            // describe item shows.
            _clearItemPoolStatu(m_ItemContent.transform, m_arrItemPool);

            if(m_ItemContent!=null)
            {
                GameObject item = _createItem(m_arrItemPool, string.Empty, m_ItemContent.transform);
                if(item!=null)
                {
                    ActivityDescribeItem acitem = item.GetComponent<ActivityDescribeItem>();
                    if(null!=acitem)
                    {
                        acitem.Refresh(data);
                    }
                }

                RectTransform rect = m_ItemContent.GetComponent<RectTransform>();
                StartCoroutine(UpdateLayout(rect));

            }

            // The texts are filled only when both the title and description Text exist.
            if (null != m_titleText && null != m_DescText)
            {
                if (null != m_titleText) {
                    m_titleText.text = data.act_shortDes;
                }

                if(m_TimeText!=null)
                {
                    m_TimeText.text = data.act_head;
                }

                if (null != m_DescText) {
                    SetDetails(data.act_desc);
                }

            }
        }

        //设置详情信息
        void SetDetails(string txt)
        {
            // For example, if one empty line measures 30 and the full text 100, _distance is 40
            // and the toggle shows. A two-line text measuring 60 gives 0, and the toggle stays
            // hidden.
            Button_Detail.gameObject.SetActive(false); //先将详情打开按钮隐藏
            m_DescText.text = string.Empty;
            m_OneLineHeght = m_DescText.preferredHeight;  //这里默认字符内容为空，算出单行行书据高度
            m_DescText.text = txt; //重新赋值
            // Setting true and then toggling leaves it false, so each refresh starts collapsed
            // with the mask on and height 226. This runs before _distance is recomputed, and the
            // collapsed height does not use it.
            m_IsClickDetails = true; //重置下参数
            OnClickDetails();//统一按收起规格写处理
            float Height_Text = m_DescText.preferredHeight;//这里是所有行的高度
            _distance = Height_Text - 2 * m_OneLineHeght;//超出下拉框的长度
            if (_distance < 5)
            {
                return;
            }
            Button_Detail.gameObject.SetActive(true); //打开详情前面的允许点击按钮
        }

        //点击详情按钮展开和收起
        public void OnClickDetails()
        {
            // Expanded, the mask is off and the box grows by _distance, for example 226 + 40 =
            // 266. Collapsed, it is 226 with the mask clipping the text.
            m_IsClickDetails = !m_IsClickDetails;
            ArrowsOpen.SetActive(m_IsClickDetails);
            Text_Details.text = m_IsClickDetails ? "Pack up" : "Details";
            ArrowsNormal.SetActive(!m_IsClickDetails);
            rectMask.enabled = !m_IsClickDetails;
            DetailRC.sizeDelta = m_IsClickDetails ? new Vector2(DetailRC.sizeDelta.x, 226 + _distance) : new Vector2(DetailRC.sizeDelta.x, 226);

            if (m_listContent != null) {
                StartCoroutine(UpdateLayout(m_listContent));
            }
        }

        /// <summary>
		/// 下一帧检测改变后的长度
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
        IEnumerator UpdateLayout(RectTransform rect)
		{
            // Rebuilds at once, then waits until the end of the frame. If the rect's height is
            // still zero, it rebuilds and waits once more.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            yield return new WaitForEndOfFrame();

            Vector3 vecScale = rect.localScale;
            float width = rect.rect.width;
            float height = rect.rect.height;

			if (rect.rect.height == 0) {
				LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
				yield return new WaitForEndOfFrame();
			}
		}

        /// <summary>
        /// Resets the pool to all current children of parent, each one hidden, ready for
        /// _createItem to reuse.
        /// </summary>
        void _clearItemPoolStatu(Transform parent, List<GameObject> arrPool)
        {
            arrPool.Clear();
            for (int i = 0; i < parent.childCount; i++) {
                GameObject go = parent.GetChild(i).gameObject;
                go.SetActive(false);
                arrPool.Add(go);
            }
        }

        /// <summary>
        /// Reuses the first inactive pooled item. Otherwise it clones m_DescribeItem under the
        /// parent with its template x and y and z set to 0, or loads a prefab by name. The result
        /// is active and appended to the pool.
        /// </summary>
        GameObject _createItem(List<GameObject> arrPool, string name, Transform transform)
        {
            if (null == arrPool) {
                Gaple.TFDebugLog.Error("ActivityDescribeView|_createItem|arrPool is null");
				return null;
            }

            GameObject go = null;
            for (int i = 0; i < arrPool.Count; ++i) {

                GameObject nodeTemp = arrPool[i];
                if (!nodeTemp.activeSelf) {
                    nodeTemp.SetActive(true);
                    go = nodeTemp;
                    break;
                }
            }

            if (null == go) {
                if(m_DescribeItem!=null)
                {
                    go = GameObject.Instantiate(m_DescribeItem) as GameObject;
                    go.transform.SetParent(transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(m_DescribeItem.transform.localPosition.x, m_DescribeItem.transform.localPosition.y, 0);
                }
                else
                {
                    go = LoadResourcePrefabHelper.Instance().LoadPrefab(name, PrefabName.Gift_Store_Path, ResourceType.NotSure, false, transform);
                }
            }

            if (null == go) {
				return null;
            }

			go.SetActive(true);
            arrPool.Add(go);
			return go;
        }
	}
}
