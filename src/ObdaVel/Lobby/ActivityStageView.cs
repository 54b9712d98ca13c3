/*
 * Renders an activity's header, description, title image and a manually positioned list of
 * ActivityStageItem rows. Rows come from a pool keyed by GameObject with an in-use flag. Refresh
 * marks every pooled row unused, sorts the tasks with their default comparer and takes one row per
 * task through _CreateItem. It then destroys whatever stayed unused. UpdateItem swaps in one task
 * by step id and runs the full Refresh again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;

namespace ObdaVel.Lobby
{
	public class ActivityStageView : MonoBehaviour
	{
		public GameObject m_titleImage; 				// 标题图片
		public GameObject m_titleText;					// 标题文字
		public GameObject m_DescText;					// 描述文本
		public GameObject m_ListView;					// 列表视图
		public ScrollRect m_scrollRect;
		public Scrollbar m_scrolBar;					// 滚动条
		private ActivityCenterData m_data = null;		// 活动数据
		/// <summary>
		/// Maps each pooled row to whether the current Refresh has used it.
		/// </summary>
		private Dictionary<GameObject,bool> m_arrItemPools = new Dictionary<GameObject,bool>();			// 资源池

		public void Refresh(ActivityCenterData data)
		{
			this.m_data = data;

			// 更新标题
			if(null != this.m_titleText)
			{
				Text text = this.m_titleText.GetComponent<Text> ();
				if(null != text)
				{
					text.text = data.act_head;
				}
			}

			// 更新描述
			if(null != this.m_DescText)
			{
				Text text = this.m_DescText.GetComponent<Text> ();
				if(null != text)
				{
					text.text = data.act_desc;
				}
			}

			// 更新标题图片
			if(null != this.m_titleImage)
			{
				// 显示标题图片
				this.m_titleImage.SetActive(true);

				// 获取Image组件
				Image image = this.m_titleImage.GetComponent<Image> ();
				if(null != image)
				{
					string uniformFileName = string.Format ("ActivityID_{0}_Title" , data.act_id);
					// The cached image's file name is built from the activity id, so id 7 gives
					// "ActivityID_7_Title".
					ImageHelper.Instance.updateSpriteImage (image, 0, data.act_imgUrl, string.Empty, uniformFileName, "Cache_ActivityCenter" ,null);
				}
			}

			// 初始化列表视图
			if(null != this.m_ListView)
			{
				// 清理资源池
				this._ClearItemPools();

                //排序任务列表
                data.act_taskDatas.Sort();

                // 填充列表视图
                for (int i = 0; i < data.act_taskDatas.Count; i ++) {
					// 创建列表项
					GameObject item = this._CreateItem();
					ActivityStageItem activityStageItem = item.GetComponent < ActivityStageItem > ();
					// A row without an ActivityStageItem is skipped but stays marked in use, so it
					// is neither positioned nor destroyed.
					if(null == activityStageItem)
					{
						continue;
					}

					// 刷新列表项数据
					activityStageItem.Refresh(data.act_taskDatas[i]);
					// nActId is assigned after Refresh and before any click on the row can happen.
					activityStageItem.nActId = data.act_id;

					// 设置位置
					item.transform.SetParent(this.m_ListView.transform);
					Vector3 pos = item.transform.localPosition;
					pos.x = this.m_ListView.gameObject.GetComponent<RectTransform> ().rect.width / 2.0f;
					pos.z = 0;
					float height = 75.8f;
					float distance = 6.5f;
					// Rows are 75.8 high with gaps of 6.5, below a top margin of 5. Row 0 is
					// centred at -42.9 and row 1 at -125.2.
					pos.y = -height / 2.0f - (height + distance) * i- 5f;
					item.transform.localPosition = pos;
					item.transform.localScale = Vector3.one;
					item.transform.localRotation = Quaternion.identity;
				}

				// 移除不使用的资源
				this._DestroyNotUseItem();

				// 刷新拖动条
				if(null != this.m_scrollRect)
				{
					// 如果活动数量小于2 那么就不处理列表滑动事件
					this.m_scrollRect.enabled = data.act_taskDatas.Count > 2;
					// Scrolling and the scrollbar are enabled only when there are more than two
					// tasks.
					this.m_scrolBar.gameObject.SetActive(data.act_taskDatas.Count > 2);
				    if(null != this.m_scrolBar && this.m_scrolBar.gameObject.activeSelf)
					{
						// 滚动条重置
						this.m_scrolBar.value = 1;
					}
				}
			}
		}

		// 更新列表项
		public void UpdateItem(ActivityTaskData data)
		{
			if (null == this.m_data) {
				return;
			}

			// 获取活动奖励列表
			List<ActivityTaskData> ActivityTaskDatas = this.m_data.act_taskDatas;
			if (null == ActivityTaskDatas) {
				return;
			}
				
			// 遍历找到对应步骤数据
			for(int i = 0; i < ActivityTaskDatas.Count; i ++)
			{
				// 找到对应数据
				if(ActivityTaskDatas[i].step_id == data.step_id)
				{
					// Only the first task with a matching step_id is replaced; with no match
					// nothing changes.
					ActivityTaskDatas[i] = data;

					// 重新刷新列表
					this.m_data.act_taskDatas = ActivityTaskDatas;
					// The whole list is redrawn, reusing the pooled rows.
					this.Refresh (this.m_data);
					return;
				}
			}
		}

		// 移除无用资源
		private void _DestroyNotUseItem()
		{
			if (null == this.m_arrItemPools) {
				return;
			}

			// 获取资源名称列表
			List<GameObject> keys = new List<GameObject> (this.m_arrItemPools.Keys);
			foreach (GameObject key in keys) {
				if(!this.m_arrItemPools[key])
				{
					this.m_arrItemPools.Remove (key);
					GameObject.Destroy (key);
				}
			}
		}

		// 创建列表项
		private GameObject _CreateItem()
		{
			if (null == this.m_arrItemPools) {
				this.m_arrItemPools = new Dictionary<GameObject, bool> ();
			}

			// 遍历资源池
			foreach(KeyValuePair<GameObject,bool> item in this.m_arrItemPools)
			{
				// 如果资源池内存在资源未使用那么直接返回
				if(!item.Value)
				{
					// Returning right after this write means the enumeration never advances over
					// the changed dictionary.
					this.m_arrItemPools [item.Key] = true;
					return item.Key;
				}
			}

			// 直接创建一个新的活动列表项返回
			GameObject newItem = LoadResourcePrefabHelper.Instance ().LoadPrefab(PrefabName.Activity_Center_Stage_Item_Name,PrefabName.Activity_Center_Path);
			// New rows are added already marked as in use.
			this.m_arrItemPools.Add (newItem, true);

			// 返回
			return newItem;
		}

		// 清理资源池
		private void _ClearItemPools()
		{
			if (null == this.m_arrItemPools) {
				return;
			}

			// 获取资源名称列表
			List<GameObject> keys = new List<GameObject> (this.m_arrItemPools.Keys);

			// 将所有资源指定为未使用状态
			for(int i = 0; i < keys.Count; i ++)
			{
				// 指定为未使用状态
				GameObject key = keys[i];
				// Rows are only flagged here; _DestroyNotUseItem removes the ones still unused
				// after the new rows have been taken.
				this.m_arrItemPools [key] = false;
			}
		}
	}
}
