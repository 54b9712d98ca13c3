/*
 * Spawns a CommonTips object from the NonePanelCommonRes pool, adds it to the scene through
 * LoadResourcePrefabHelper, caches it in tips and shows the message on it.
 */
using UnityEngine;

public class TipsHelper
{
    //静态对象
    private static readonly TipsHelper _Instance = new TipsHelper();
    /// <summary>
    /// The single instance is created once when the class is first used.
    /// </summary>
    public static TipsHelper Instance
    {
        get
        {
            return _Instance;
        }
    }

    public GameObject tips;

    public void ShowTips(string descContent, CommonTips.TipsType tipsType, CommonTips.AppearType appearType = CommonTips.AppearType.FadeOutAndIn, float appearTime = 2.0f)
    {
        // Spawning and showing happen only while tips is null; once tips holds an object, the call
        // returns without showing anything.
        if (null == tips)
        {
            GameObject tempObject = PathologicalGames.PoolManager.Pools["NonePanelCommonRes"].Spawn("CommonTips").gameObject;
            if (null == tempObject)
            {
                return;
            }
            LoadResourcePrefabHelper.Instance()._AddToScene(tempObject, ResourceType.Dynamic, null, true, false);
            tips = tempObject;
            // tips stays cached even if the spawned object has no CommonTips component.
            CommonTips commonTips = tempObject.GetComponent<CommonTips>();
            if (commonTips != null)
            {
                commonTips.ShowTips(descContent, tipsType, appearType, appearTime);
            }
        }
    }
}
