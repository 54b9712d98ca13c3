/*
 * Unity component that exposes the latest awakened copy through a static Instance, along with an
 * inspector-edited list of prefab names, each with a black-mask flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabWithBlackMaskDictionnary : MonoBehaviour
{
    #region Static_value
    public static PrefabWithBlackMaskDictionnary Instance = null;
    #endregion
    public List<PrefabInfo> prefabNamelist = new List<PrefabInfo>();

    #region Unity_function
    /// <summary>
    /// The most recently awakened copy replaces any earlier Instance; the earlier one is not
    /// destroyed.
    /// </summary>
    private void Awake()
    {
        if (null != Instance)
        {
            Instance = null;
        }

        Instance = this;
    }
    /// <summary>
    /// Clears Instance on destroy, only when this copy is still Instance.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
    #endregion
}

[System.Serializable]
public class PrefabInfo
{
    public string name = string.Empty;
    /// <summary>
    /// A new entry has the black mask on unless it is turned off in the inspector.
    /// </summary>
    public bool isHasBlackMask = true;
}
