/*
 * Tracks the novice guide and whether each user has finished it. A lazily created single instance
 * shows one guide mask prefab at a time for a stage, closes the previous mask before loading the
 * next, and remembers the current stage. Separately, a text file in the persistent data folder
 * holds user IDs separated by '|'. SetNewGuideData appends the current user's ID to it, and
 * GetNewGuideData returns 1 when that ID is present and 0 otherwise. Both file methods read the
 * user ID from GlobalUserBaseInfo, so user info must already be loaded when they run.
 */
using ObdaVel.Public;
using UnityEngine;

public class NewGuideManager
{
    private static NewGuideManager _instance;

    public static readonly string PathURL = Application.streamingAssetsPath + "/NewGuideData.xml";

    /// <summary>
    /// Current guide stage. It is set to the requested stage only when that stage's mask loads, or
    /// when the guide is turned off with NONEW_GUIDE_STATE.
    /// </summary>
    public ENewGuideStage nowGuideStage = ENewGuideStage.NONEW_GUIDE_STATE;
    /// <summary>
    /// The mask currently shown, so the next LoadGuideMask call can close it first.
    /// </summary>
    private GameObject _lastMask;

    public static NewGuideManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NewGuideManager();
        }
        return _instance;
    }

    public void LoadGuideMask(ENewGuideStage eNewGuideStage)
    {
        // Any previous mask is closed before the new stage is handled, so at most one mask is
        // shown. Passing NONEW_GUIDE_STATE only closes the mask.
        if (_lastMask != null)
        {
            _lastMask.GetComponent<NewGuideMaskView>().CloseMask();
            _lastMask = null;
        }
        if (eNewGuideStage == ENewGuideStage.NONEW_GUIDE_STATE)
        {
            nowGuideStage = eNewGuideStage;
            return;
        }
        
        string path = "Prefab/Common/Novice_Guide/";
        ObdaVel.UI.LoadingHelper.Instance.HideLoading(true);
        GameObject showPrefab = LoadResourcePrefabHelper.Instance().LoadPrefab(_GetMaskName(eNewGuideStage), path, ResourceType.Dynamic);
        // A stage with no prefab (see _GetMaskName) returns here with the old mask already closed
        // and nowGuideStage left unchanged.
        if (showPrefab == null)
        {
            return;
        }

        LoadResourcePrefabHelper.Instance()._AddToScene(showPrefab, ResourceType.Dynamic);

        showPrefab.AddComponent<NewGuideMaskView>().ShowText();
        nowGuideStage = eNewGuideStage;
        _lastMask = showPrefab;
    }
    private string _GetMaskName(ENewGuideStage eNewGuideStage)
    {
        // Only PLAYNOW has a mask name. Every other stage yields null and is passed to LoadPrefab
        // as the name.
        switch(eNewGuideStage)
        {

            case ENewGuideStage.PLAYNOW:
            {
              return "Novice_Guide_Mask";
            } 
        }
        return null;
    }
    public int GetNewGuideData()
    {
        string filePath = Application.persistentDataPath + "/NewGuideData.txt";
        // When the file is missing, it is created holding "0" and the result is 0. A later
        // SetNewGuideData appends to it, giving for example "0|1001".
        if (!System.IO.File.Exists(filePath))
        {
            System.IO.StreamWriter streamWriterChangeAccount = System.IO.File.CreateText(filePath);
            streamWriterChangeAccount.Write(0);
            streamWriterChangeAccount.Flush();
            streamWriterChangeAccount.Close();
            return 0;
        }
        string str = System.IO.File.ReadAllText(filePath);
        string[] showChangeAccount = str.Split(new char[] { '|' });
        // Exact match on each '|' separated entry. For the file "0|1001|1002" and user 1002 the
        // third entry matches and the method returns 1. For user 100 nothing matches and it
        // returns 0.
        foreach (var item in showChangeAccount)
        {
            if (item.CompareTo(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID.ToString()) == 0)
            {
                return 1;
            }
        }
        return 0;
    }
    public void SetNewGuideData(int dataInt)
    {
        string filePath = Application.persistentDataPath + "/NewGuideData.txt";
        // A new file holds the bare ID. Later calls append '|' and the ID, so calling twice for
        // one user stores it twice. GetNewGuideData still returns 1 on the first match.
        if (!System.IO.File.Exists(filePath))
        {
            System.IO.StreamWriter streamWriterChangeAccount = System.IO.File.CreateText(filePath);
            streamWriterChangeAccount.Write(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);
            streamWriterChangeAccount.Flush();
            streamWriterChangeAccount.Close();
        }
        else
        {
            System.IO.FileStream fsShowChangeAccount = new System.IO.FileStream(filePath, System.IO.FileMode.Append);
            System.IO.StreamWriter swShowChangeAccount = new System.IO.StreamWriter(fsShowChangeAccount);
            //开始写入
            swShowChangeAccount.Write('|');
            swShowChangeAccount.Write(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);
            //清空缓冲区
            swShowChangeAccount.Flush();
            //关闭流
            swShowChangeAccount.Close();
            fsShowChangeAccount.Close();
        }
    }
}
