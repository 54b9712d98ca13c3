/*
 * Groups the UI panel entries listed in the Unity inspector into a lookup by scene name, and
 * exposes the component that woke most recently through the static Instance. Awake does the
 * grouping once, so the dictionary is filled only after this component has woken.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObdaVel.Main
{
  public class UIPanelConfigDictionnary : MonoBehaviour
  {
    public static UIPanelConfigDictionnary Instance = null;

    public Dictionary<string, List<UIPanelInfo>> m_dicUIPanelConfigList = new Dictionary<string, List<UIPanelInfo>>();
    public List<UIPanelInfo> m_prefabNamelist = new List<UIPanelInfo>();

    void Awake()
    {
      if (null != UIPanelConfigDictionnary.Instance)
      {
        UIPanelConfigDictionnary.Instance = null;
      }
      // The latest Awake always takes Instance, so a second component replaces the first.
      UIPanelConfigDictionnary.Instance = this;

      for (int i = 0; i < m_prefabNamelist.Count; ++i)
      {
        // An entry with no scene name is filed under "default". The entry itself is changed, so
        // later readers of m_prefabNamelist see "default" as well.
        if (string.IsNullOrEmpty(m_prefabNamelist[i].m_SceneName))
        {
          m_prefabNamelist[i].m_SceneName = "default";
        }
        List<UIPanelInfo> UIPanelInfoList;
        // Within each scene, entries keep their list order. The first entry for a scene creates
        // that scene's list.
        if (!m_dicUIPanelConfigList.TryGetValue(m_prefabNamelist[i].m_SceneName, out UIPanelInfoList))
        {
          m_dicUIPanelConfigList.Add(m_prefabNamelist[i].m_SceneName, new List<UIPanelInfo>() { m_prefabNamelist[i] });
        }
        else
        {
          UIPanelInfoList.Add(m_prefabNamelist[i]);
        }
      }
    }

    /// <summary>
    /// Clears the instance only when this one has not been replaced by a newer one.
    /// </summary>
    void OnDestroy()
    {
      if (UIPanelConfigDictionnary.Instance == this)
      {
        UIPanelConfigDictionnary.Instance = null;
      }
    }
  }

  /**
   * UIPanel的信息
   */
  [System.Serializable]
  public class UIPanelInfo
  {
    public string m_SceneName;
    public int m_UIID;
    public string m_strName; //预置的名字
    public string m_strPath; //要加载的prefab的名字
    public UILayer m_eUILayer; //所放层级
    public bool m_bFullWindow;//是否是全屏的
  }
}
