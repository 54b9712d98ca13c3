/*
 * Supplies rows for the friends-today ranking list from the injected rank model. GetItemType maps
 * indexes 0, 1 and 2 to the 1st, 2nd and 3rd place prefabs and all later indexes to the normal
 * prefab.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Rank;

public class RankFriendsTodayItemFiller : ContentFillerOne 
{	
	public GameObject m_RankItemNormal;
	public GameObject m_RankItem1st;
	public GameObject m_RankItem2nd;
	public GameObject m_RankItem3rd;
	
	[Inject]
	public IRankModel m_rank_model { get; set; }

	public override GameObject GetListItem(int index, int itemType, GameObject obj)
	{
		// A recycled object is destroyed rather than reused, so each call instantiates a fresh
		// row.
		if (null != obj)
		{
			GameObject.Destroy(obj);
		}
		RankBaseInfo baseInfo = m_rank_model.GetFriendsTodayInfo().baseList [index];
		if(null == baseInfo)
		{
			return null;
		}
		if(1 == itemType)
		{
			obj = GameObject.Instantiate(m_RankItem1st) as GameObject;
		}
		else if(2 == itemType)
		{
			obj = GameObject.Instantiate(m_RankItem2nd) as GameObject;
		}
		else if(3 == itemType)
		{
			obj = GameObject.Instantiate(m_RankItem3rd) as GameObject;
		}
		else
		{
			obj = GameObject.Instantiate(m_RankItemNormal) as GameObject;
		}
		
		RankItemView view = obj.GetComponent<RankItemView>();
		if (view != null)
		{
			view.SetData(baseInfo);
		}
		// Appending the index keeps row names distinct; index 7 gives the clone's name followed by
		// 7.
		obj.name = obj.name + index.ToString();
		return obj;
	}
	
	public override int GetItemCount()
	{
		// Returns 0 while the model or its list is absent, so no rows show before data arrives.
		if(null == m_rank_model || null == m_rank_model.GetFriendsTodayInfo())
		{
			return 0;
		}
		int count = m_rank_model.GetFriendsTodayInfo().baseList.Count;
		return count;
	}

	public override int GetItemType(int index)
	{
		if(index == 0)
		{
			return 1;
		}
		else if(index == 1)
		{
			return 2;
		}
		else if(index == 2)
		{
			return 3;
		}
		return 0;
	}
}
