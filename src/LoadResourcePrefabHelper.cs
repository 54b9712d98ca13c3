/*
 * Loads UI prefabs, instantiates them and parents the copies under layers of a context view.
 * LoadPrefab works synchronously and returns the instance: it tries the LoadResourceMgr cache,
 * then the bundle loader, then Resources. LoadScencePanelPrefab works asynchronously: it asks
 * AssetsLodHelper for the asset, falls back to a Resources.LoadAsync coroutine when that yields
 * null, and hands the instance to a callback. Both paths end in _AddToScene, which needs
 * goContextView (set through SetContextView) to resolve the Root and Dynamic layers. Awake
 * registers the component in MainRoot, so Instance() returns that reference and is unset before
 * any helper has woken.
 */
using Gaple;
using ObdaVel.Main;
using UnityEngine;


public class LoadResourcePrefabHelper : MonoBehaviour
{
    private float loadPrefabTime = 0;
    public GameObject goContextView = null;

    loadPrefabDelegate lpd;
    /// <summary>
    /// Returns whatever MainRoot holds, which Awake below fills in. If several helpers exist, the
    /// last one to wake wins.
    /// </summary>
    public static LoadResourcePrefabHelper Instance()
    {
        return ObdaVel.Main.MainRoot.LoadResourcePrefabHelper;
    }

    /// <summary>
    /// Registers this component as the shared instance. Calls to Instance() made before this runs
    /// do not see it.
    /// </summary>
    void Awake()
    {
        ObdaVel.Main.MainRoot.LoadResourcePrefabHelper = this;
    }

    public void SetContextView(GameObject goContextView)
    {
        this.goContextView = goContextView;
    }

    /// <summary>
    /// The result arrives only through lpd, never as a return value. The path runs from the bundle
    /// loader's callback, into a coroutine that instantiates, and then back into lpd. The path is
    /// concatenated with no separator, so prefabPath must end in one: "UI/" + "Shop" gives
    /// "UI/Shop".
    /// </summary>
    public void LoadScencePanelPrefab(string prefabName, string prefabPath, loadPrefabDelegate lpd
        , ResourceType resourceType = ResourceType.Dynamic
        , bool isFullScreen = true
        , Transform tfParent = null
        , bool isMoveOutOfPanel = false)
    {
        float beforeTimeAb = Time.realtimeSinceStartup;
        ObdaVel.Main.AssetsLodHelper.Instance().LoadAssetAsync<GameObject>(prefabPath + prefabName, delegate (GameObject prefab) 
        {
            GameObject go = null;

            // A null asset from the bundle loader means the bundle does not contain it, so the
            // same path is retried through Resources.
            if (null == prefab)
            {
                StartCoroutine(WaitCreatPrefabFinishByResource(prefabPath + prefabName, delegate(GameObject temp)
                {
                    go = temp;
                    // lpd sees the new object before _AddToScene parents it and zeroes its local
                    // position, rotation and scale, so transform changes made inside lpd are
                    // overwritten.
                    lpd(go);
                    _AddToScene(go, resourceType, tfParent, isFullScreen, isMoveOutOfPanel);
                }));
            }
            else
            {
                // Logs how long the bundle load took, measured from beforeTimeAb.
                Gaple.Table.CommonTool.GetTimeDeltaMs(beforeTimeAb, "LoadScencePanelPrefab_LoadAssetAsync_AB", prefabName);

                StartCoroutine(WaitCreatPrefabFinishByAB(prefab , delegate(GameObject temp)
                {
                    go = temp;
                    lpd(go);
                    float tBeforeTime = Time.realtimeSinceStartup;
                    _AddToScene(go, resourceType, tfParent, isFullScreen, isMoveOutOfPanel);
                    Gaple.Table.CommonTool.GetTimeDeltaMs(tBeforeTime, "LoadScencePanelPrefab__AddToScene_AB", prefabName);
                }));
            }        
        });
    }

    /// <summary>
    /// The instantiation and the callback both run in the coroutine's first step. The yield only
    /// lets the method be started as a coroutine.
    /// </summary>
    System.Collections.IEnumerator WaitCreatPrefabFinishByAB(GameObject prefab, loadPrefabDelegate lpd)
    {
        float beforeT1 = Time.realtimeSinceStartup;
        GameObject temp = GameObject.Instantiate(prefab);

        Gaple.Table.CommonTool.GetTimeDeltaMs(beforeT1, "LoadScencePanelPrefab_LoadAssetAsync_AB", prefab.ToString());

        // This lpd is the coroutine's own parameter, the inner delegate from
        // LoadScencePanelPrefab, and not the field of the same name.
        lpd(temp);
        yield return null;
    }

    System.Collections.IEnumerator WaitCreatPrefabFinishByResource(string path, loadPrefabDelegate lpd)
    {
        float beforeTime = Time.realtimeSinceStartup;

        ResourceRequest resReq = Resources.LoadAsync(path);
        // Yielding the request suspends the coroutine until Unity finishes the load, so the asset
        // can be read on the next line.
        yield return resReq;

        Gaple.Table.CommonTool.GetTimeDeltaMs(beforeTime, "LoadScencePanelPrefab_LoadResourceAsync", (resReq.asset as GameObject).name);

        // After the yield above the request has completed. In that case the loaded asset is
        // instantiated and passed to lpd.
        if (resReq.isDone)
        {
            float tBeforeTime = Time.realtimeSinceStartup;
            GameObject temp = GameObject.Instantiate(resReq.asset as GameObject) as GameObject;
            Gaple.Table.CommonTool.GetTimeDeltaMs(tBeforeTime, "LoadScencePanelPrefab_InstantiatePrefab_Async", temp.name);

            lpd(temp);
        }
        else
        {
            TFDebugLog.Error("WaitCreatPrefabFinishByResource", path);
        }
    }


    /// <summary>
    /// 加载界面Prefab
    /// </summary>
    public GameObject LoadPrefab(string prefabName
        , string prefabPath
        , ResourceType resourceType = ResourceType.Dynamic
        , bool isFullScreen = true
        , Transform tfParent = null
        , bool isMoveOutOfPanel = false)
    {
        // Any exception inside is logged and turns into a null return, so callers must check for
        // null rather than catch.
        try
        {
            // The mask is shown before loading starts, based on the prefab name alone.
            ShowBlackMask(prefabName);
            string path = ObdaVel.Utils.StringBuilderHelper.GetPathString(prefabPath, prefabName);
            GameObject goPrefab = null;
            // A cache hit with a live object skips both loaders. A hit whose stored object has
            // been destroyed or is null falls through to loading.
            bool isExistInDict = ObdaVel.LoadRes.LoadResourceMgr.Instance.TryGetPrefabObj(path, out goPrefab);
            // The cached prefab already sits in goPrefab, so there is nothing to do here.
            if (isExistInDict && null != goPrefab)
            {
            }
            else
            {
                float tBeforeLoadAsset = Time.realtimeSinceStartup;
                // Synchronous bundle load. A null result sends the same path to Resources.Load
                // below.
                goPrefab = ObdaVel.Main.AssetsLodHelper.Instance().LoadAsset<GameObject>(path);                     
                if (null != goPrefab)
                {
                    Gaple.Table.CommonTool.GetTimeDeltaMs(tBeforeLoadAsset, "LoadPrefab_AB_LoadAsset", prefabName);
                }
                if (null == goPrefab)
                {
                    float tBeforeResourceLoad = Time.realtimeSinceStartup;
                    // This result is assigned to goPrefab, so the Resources path is
                    // instantiated and added to the scene.
                    goPrefab = Resources.Load(path) as GameObject;
                    Gaple.Table.CommonTool.GetTimeDeltaMs(tBeforeResourceLoad, "LoadPrefab_ResourcesLoad", prefabName);
                }
            }

            GameObject goResult = null;
            // If every source failed, goResult stays null. _AddToScene ignores null, and the
            // method returns null.
            if (null != goPrefab)
            {
                float tBeforeTimeInstantiate = Time.realtimeSinceStartup;
                goResult = GameObject.Instantiate(goPrefab) as GameObject;
                Gaple.Table.CommonTool.GetTimeDeltaMs(tBeforeTimeInstantiate, "LoadPrefab_AB_Instantiate", prefabName);
            }

            float beforeTimeAddToScene = Time.realtimeSinceStartup;
            _AddToScene(goResult, resourceType, tfParent, isFullScreen, isMoveOutOfPanel);
            Gaple.Table.CommonTool.GetTimeDeltaMs(beforeTimeAddToScene, "LoadPrefab_AddToScene", prefabName);
            return goResult;
        }
        catch (System.Exception e)
        {
            TFDebugLog.Exception(e);
        }
        return null;
    }


    /// <summary>
    /// Strips everything from the first '(' on, so "ShopPanel(Clone)" is checked as "ShopPanel".
    /// The mask appears only when the panel stack reports that name as present.
    /// </summary>
    private void ShowBlackMask(string prefabName)
    {
        // Split always yields at least one element, so names[0] exists even for an empty string.
        string[] names = prefabName.Split('(');
        string pureName = names[0];
        if(!string.IsNullOrEmpty(pureName) && PanelStackSingleton.Instance.isExistCurPrefabName(pureName))
        {
            PanelStackSingleton.Instance.ShowBlackMask(true, true);
        }
    }

    /// <summary>
    /// The public wrapper takes tfParent after isFullScreenAnchor, while _AddToScene takes them in
    /// the reverse order. Positional calls to the two methods are not interchangeable.
    /// </summary>
    public void AddPrefabToScene(GameObject go, ResourceType resourceType = ResourceType.Dynamic, bool isFullScreenAnchor = true, Transform tfParent = null, bool isMoveOutOfPanel = false)
    {
        _AddToScene(go, resourceType, tfParent, isFullScreenAnchor, isMoveOutOfPanel);
    }

    /// <summary>
    /// Parents the object to a layer chosen by resourceType, then resets its local transform.
    /// Resource types other than Root and Dynamic leave the parent unchanged. A missing context
    /// view skips layer parenting altogether.
    /// </summary>
    public void _AddToScene(GameObject go, ResourceType resourceType = ResourceType.Dynamic, Transform tfParent = null, bool isFullScreenAnchor = true, bool isMoveOutOfPanel = false)
    {
        if (null != go)
        { 
            if (null != goContextView)
            {
                // Find returns null if the layer child is absent. Unity's SetParent(null) then
                // moves the object to the scene root.
                if (ResourceType.Root.Equals(resourceType))
                {
                    go.transform.SetParent(goContextView.transform.Find("Layer_Root"));
                }
                else if (ResourceType.Dynamic.Equals(resourceType))
                {
                    go.transform.SetParent(goContextView.transform.Find("Layer_Root/Layer_Dynamic"));
                }
            }

            // This runs after the layer choice, so an explicit parent overrides Root and Dynamic.
            if (null != tfParent)
            {
                go.transform.SetParent(tfParent);
            }

            // The reset happens after parenting, so the values are relative to the final parent.
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // With isFullScreenAnchor true, the object must carry a RectTransform, because a null
            // component would throw on the offset assignment. Zero offsets make the rect's edges
            // coincide with its anchors.
            RectTransform tRectTrans = go.transform.GetComponent<RectTransform>();
            if (isFullScreenAnchor)
            {
	            tRectTrans.offsetMin = Vector2.zero;
	            tRectTrans.offsetMax = Vector2.zero;
            }

            if (isMoveOutOfPanel)
            {
            }
        }
    }

    /// <summary>
    /// Returns null when no context view is set or when the Layer_Root/Layer_Dynamic child is
    /// missing.
    /// </summary>
    public Transform GetCurScenceDynamicObj()
    {
        if (null == goContextView)
        {
            return null;
        }
        Transform tfDynamic = goContextView.transform.Find("Layer_Root/Layer_Dynamic");
        return tfDynamic;
    }


    /// <summary>
    /// Destroy takes effect at the end of the frame. UnloadUnusedAssets runs asynchronously, and
    /// the AsyncOperation it returns is not awaited here.
    /// </summary>
    public void UnLoadPrfab(GameObject goUnLoad)
    {
        GameObject.Destroy(goUnLoad);
        Resources.UnloadUnusedAssets();
    }

    public void ClearPancelStack()
    {
    }
}
