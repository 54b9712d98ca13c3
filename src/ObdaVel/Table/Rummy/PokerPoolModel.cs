/*
 * Holds the anchor transforms for the draw heap and the discard pool, along with arrays of
 * stack-layer transforms for each. Card counts are mapped to a layer index, and only that layer is
 * kept active. For the pool, a card found under another layer is moved into the active one, and
 * the active pool layer index is recorded. SavePokerPointDataCommand fills the anchors and arrays;
 * until they are set, layer lookups return null.
 */
using Gaple;
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;

namespace ObdaVel.Table.Rummy
{
	public class PokerPoolModel : IPokerPoolModel
	{
		//弃牌区基点
		private Transform tfPokerPoolPoint;
		//牌堆基点
		private Transform tfPokerHeapPoint;
		//记录牌堆数叠牌层
		private Transform[] tfPokerHeapNumLayers;
		//记录弃牌堆数叠牌层
		private Transform[] tfPokerPoolNumLayers;
		//当前牌数叠牌层
		private int m_curPokerPoolNumLayer;
		//剩余牌数
		private Transform tfPokerHeapNum;

		/// <summary>
		/// This label is moved to the active heap layer's position whenever the heap layer changes.
		/// </summary>
		public void SetPokerHeapNum(Transform tfPokerHeapNum)
		{
			this.tfPokerHeapNum = tfPokerHeapNum;
		}

		public int GetCurPokerPoolNumLayer()
		{
			return m_curPokerPoolNumLayer;
		}
		//设置弃牌区点
		public void SetPokerPoolPoint(Transform tfPokerPoolPoint)
		{
			this.tfPokerPoolPoint = tfPokerPoolPoint;
		}
		//获取弃牌区点
		public Transform GetPokerPoolPoint()
		{
			return tfPokerPoolPoint;
		}
		//设置牌堆点
		public void SetPokerHeapPoint(Transform tfPokerHeapPoint)
		{
			this.tfPokerHeapPoint = tfPokerHeapPoint;
		}
		//获取牌堆点
		public Transform GetPokerHeapPoint()
		{
			return tfPokerHeapPoint;
		}
		//设置牌堆数牌叠层
		public void SetPokerHeapNumLayers(Transform[] tfPokerHeapNumLayers)
		{
			this.tfPokerHeapNumLayers = tfPokerHeapNumLayers;
		}
		//获取牌堆数牌叠层
		public Transform[] GetPokerHeapNumLayers()
		{
			return tfPokerHeapNumLayers;
		}
		//设置弃牌堆牌叠层
		public void SetPokerPoolNumLayers(Transform[] tfPokerPoolNumLayers)
		{
			this.tfPokerPoolNumLayers = tfPokerPoolNumLayers;
		}
		//获取弃牌堆牌叠层
		public Transform[] GetPokerPoolNumLayers()
		{
			return tfPokerPoolNumLayers;
		}
		//改变牌堆牌叠层
		public Transform[] ChangePokerHeapNumLayer(int pokerNum, ref int numLayer)
		{
			if (tfPokerHeapNumLayers == null)
			{
				TFDebugLog.Error("PokerPoolModel:ChangePokerHeapNumLayer,tfPokerHeapNumLayers is null");
				return null;
			}

			// The count is capped at 40, then divided by 10: 0-9 gives 0, 25 gives 2, and 40 or
			// more gives 4. The array therefore needs five entries, or ChangePokerNumLayer returns
			// null.
			int maxNum = 40;

			if (pokerNum >= maxNum)
				pokerNum = maxNum;

			numLayer = pokerNum / 10;

			return tfPokerHeapNumLayers;
		}

		//改变弃牌堆牌叠层
		public Transform[] ChangePokerPoolNumLayer(int pokerNum, ref int numLayer)
		{
			if (tfPokerPoolNumLayers == null)
			{
				TFDebugLog.Error("PokerPoolModel:ChangePokerHeapNumLayer,tfPokerPoolNumLayers is null");
				return null;
			}

			// Negative counts return null. Otherwise 0 and 1 give 0, 2 gives 1, up to 4 giving 3,
			// and anything above 4 gives 4.
			int maxNum = 4;

			if (pokerNum < 0)
			{
				TFDebugLog.Error("PokerPoolModel:ChangePokerNumLayer poolNum is less 1");
				return null;
			}

			if (pokerNum > maxNum)
			{
				pokerNum = maxNum;
			}
			else
			{
				pokerNum = pokerNum == 0 ? 0 : pokerNum - 1 ;
			}

			numLayer = pokerNum;

			return tfPokerPoolNumLayers;
		}

		//改变牌叠
		public Transform ChangePokerNumLayer(TablePokerType type, int pokerNum)
		{
			Transform[] tfPokerLayers = null;

			int numLayer = 0;

			if (type == TablePokerType.PokerHeap)
				tfPokerLayers = ChangePokerHeapNumLayer(pokerNum, ref numLayer);
			else
				tfPokerLayers = ChangePokerPoolNumLayer(pokerNum, ref numLayer);

			// A layer index past the array end yields null without changing any state.
			if (tfPokerLayers == null || tfPokerLayers.Length <= numLayer)
				return null;

			// If the target layer is already active, it is returned as is and the other layers are
			// left untouched.
			if (null != tfPokerLayers[numLayer] && tfPokerLayers[numLayer].gameObject.activeSelf)
				return tfPokerLayers[numLayer].transform;

			// Activates the target layer and deactivates the others. For the pool, the first
			// PokerScripts under each other layer (inactive ones included) is re-parented to the
			// target at local zero so the top card stays visible. For the heap, the count label
			// moves to the target.
			for (int i = 0; i < tfPokerLayers.Length; i++)
			{
				if (numLayer == i)
				{
					tfPokerLayers[i].gameObject.SetActive(true);
					if (type == TablePokerType.PokerPool)
						m_curPokerPoolNumLayer = i;
					else
					{
						if (null != tfPokerHeapNum)
						{
							tfPokerHeapNum.position = tfPokerLayers[numLayer].transform.position;
						}
					}
				}
				else
				{
					if (type == TablePokerType.PokerPool)
					{
						PokerScripts pokerScripts = tfPokerLayers[i].GetComponentInChildren<PokerScripts>(true);
						if (null != pokerScripts)
						{
							pokerScripts.transform.SetParent(tfPokerLayers[numLayer]);
							pokerScripts.transform.localPosition = Vector3.zero;
						}
					}
			
					tfPokerLayers[i].gameObject.SetActive(false);
				}
			}

			return tfPokerLayers[numLayer].transform;
		}

		//获取牌叠
		public Transform GetPokerNumLayerAfterPostPoker(int pokerNum)
		{
			int numLayer = 0;

			Transform[] tfPokerLayers = ChangePokerPoolNumLayer(pokerNum, ref numLayer);


			if (tfPokerLayers == null || tfPokerLayers.Length <= numLayer)
				return null;

			return tfPokerLayers[numLayer].transform; 
		}
		//改变牌位层
		public void ChangePokerNumLayerAfterPostPoker(Transform tfPokerPoolNumLayer)
		{
			// The given transform is activated and its index recorded, and cards from the other
			// layers move into it. Null entries are skipped. If the transform is not in the array,
			// every layer is deactivated and the index keeps its old value.
			int n = tfPokerPoolNumLayers.Length;

			for (int i = 0; i < n; i++)
			{
				Transform tf = tfPokerPoolNumLayers[i];

				if (null == tf)
					continue;

				if (tfPokerPoolNumLayer == tf)
				{
					tf.gameObject.SetActive(true);
					m_curPokerPoolNumLayer = i;
				}
				else
				{
					PokerScripts pokerScripts = tf.GetComponentInChildren<PokerScripts>(true);
					
					if (null != pokerScripts)
					{
						pokerScripts.transform.SetParent(tfPokerPoolNumLayer);
						pokerScripts.transform.localPosition = Vector3.zero;
					}
					tf.gameObject.SetActive(false);
				}

			}
		}
	}
}
