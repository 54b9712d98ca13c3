/*
 * Builds the rows of the world-total ranking list the same way as the world-today filler, but
 * reads GetWorldTotalInfo. GetItemCount returns 0 until the model and its info exist. GetItemType
 * gives the first three indexes podium types. GetListItem instantiates the prefab for that type
 * and fills its RankItemView from the entry.
 */
using UnityEngine;
using strange.extensions.injector;

/// <summary>
/// 世界总计列表内容
/// </summary>
public class RankWorldTotalItemFiller : ContentFillerOne
{
    public GameObject m_RankItemNormal;
    public GameObject m_RankItem1st;
    public GameObject m_RankItem2nd;
    public GameObject m_RankItem3rd;

    [Inject]
    public IRankModel m_rank_model { get; set; }

    public override GameObject GetListItem(int index, int itemType, GameObject obj)
    {
        // The incoming row is destroyed instead of recycled, so each request instantiates a new
        // prefab copy.
        if (null != obj)
        {
            Destroy(obj);
        }

        // The index is read directly from baseList, so it must stay below the count GetItemCount
        // reported.
        ObdaVel.Rank.RankBaseInfo rankInfo = m_rank_model.GetWorldTotalInfo().baseList[index];
        if (rankInfo == null)
        {
            return null;
        }

        if (itemType == 1)
        {
            obj = Instantiate(m_RankItem1st);
        }
        else if (itemType == 2)
        {
            obj = Instantiate(m_RankItem2nd);
        }
        else if (itemType == 3)
        {
            obj = Instantiate(m_RankItem3rd);
        }
        else
        {
            obj = Instantiate(m_RankItemNormal);
        }

        RankItemView rankItem = obj.GetComponent<RankItemView>();
        if (rankItem != null)
        {
            rankItem.SetData(rankInfo);
        }

        obj.name += index.ToString();

        return obj;
    }
    
    public override int GetItemCount()
    {
        if (m_rank_model == null || m_rank_model.GetWorldTotalInfo() == null)
        {
            return 0;
        }

        int count = m_rank_model.GetWorldTotalInfo().baseList.Count;
        
        return count;
    }
    
    public override int GetItemType(int index)
    {
        // Index 0 returns 1, index 1 returns 2, index 2 returns 3, and every later index returns
        // 0, which selects the normal row prefab.
        if (index == 0)
        {
            return 1;
        }
        else if (index == 1)
        {
            return 2;
        }
        else if (index == 2)
        {
            return 3;
        }

        return 0;
    }
}
