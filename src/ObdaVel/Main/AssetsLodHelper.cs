/*
 * Opens asset bundles from persistentDataPath or, when no file is there, from streamingAssetsPath,
 * and serves assets out of them synchronously or through coroutines. Every opened bundle goes
 * through AddLoadedAssetBundle, which records it in dicLoadedAssetBundle by name and in
 * listBundleInfos with its asset paths. GetBundleName searches those paths, so the asset-name
 * entry points only find bundles that were already loaded by bundle name. bundleRecodeList marks
 * names whose load has started, which lets the sync and coroutine loaders share one set of tables.
 * InitData, called from Awake, must run first because it sets both base paths and the manifest
 * that LoadAssetsDependencis reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gaple;
using ObdaVel.Utils;
using UnityEngine;

namespace ObdaVel.Main
{
    /// <summary>
    /// Name of a loaded bundle with the asset paths it contains, used to find which bundle holds an
    /// asset.
    /// </summary>
    public class AssetBundleInfo
    {
        /// <summary>
        /// Same string used as the key in dicLoadedAssetBundle, so RemoveLoadedAssetBundle can find
        /// the entry by it.
        /// </summary>
        public string bundleName;
        /// <summary>
        /// Filled only by AddLoadedAssetBundle and scanned in order by GetBundleName.
        /// </summary>
        public List<string> listAssetName = new List<string>();
        public object[] AllAssets = new object[] { };
    }
    /// <summary>
    /// AB资源加载类
    /// </summary>
    public class AssetsLodHelper : MonoBehaviour, IAssetsLodHelper
    {
        /// <summary>
        /// Set by InitData. While it is null, LoadAssetsDependencis returns without loading
        /// anything.
        /// </summary>
        private AssetBundleManifest manifest = null;
        private static AssetsLodHelper assetInstance = null;

        /// <summary>
        /// One entry per registered bundle, in the order they were added. GetBundleName returns the
        /// first match, so earlier bundles win.
        /// </summary>
        private List<AssetBundleInfo> listBundleInfos = new List<AssetBundleInfo>();
        /// <summary>
        /// Cache of manifest dependency lists per bundle name. LoadAssetsDependencis fills it
        /// lazily, UnloadDependencies reads it, and InitData empties it.
        /// </summary>
        private Dictionary<string, string[]> dicAssetBundleDependencies = new Dictionary<string, string[]>();  //用于加载依赖关系
        /// <summary>
        /// Keyed by BundleName for configs (without BundlePath) and by abName for direct calls.
        /// Entries are added only through AddLoadedAssetBundle.
        /// </summary>
        private Dictionary<string, AssetBundle> dicLoadedAssetBundle = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Names whose load has started or finished; the sync loaders skip a name found here but
        /// missing from dicLoadedAssetBundle, so an async load in flight makes them return null.
        /// </summary>
        private List<string> bundleRecodeList = new List<string>();

        /// <summary>
        /// Ends with "/", so a relative bundle name is simply appended to it, e.g. base +
        /// "table/cards".
        /// </summary>
        private string pdBundlePath = string.Empty;
        /// <summary>
        /// Fallback base for shipped bundles, used when the persistentDataPath file does not exist.
        /// </summary>
        private string saBundlePath = string.Empty;

        /// <summary>
        /// Shared by every batch coroutine started by LoadBundlesAsync and compared against that
        /// batch's bundleCount.
        /// </summary>
        private int finishBundleIndex = 0;

        private Thread bundleThread;

        /// <summary>
        /// Returns whatever MainRoot holds, which stays null until some AssetsLodHelper has run
        /// Awake.
        /// </summary>
        public static AssetsLodHelper Instance()
        {
            return MainRoot.AssetsLoadHelper;
        }

        private void Awake()
        {
            // Registers itself on MainRoot so Instance() returns this component.
            MainRoot.AssetsLoadHelper = this;
            // Runs here so the base paths and manifest are set before this component's loaders are
            // called.
            InitData();
        }

        /// <summary>
        /// Resets the tracking tables and reloads the platform manifest; the manifest bundle is
        /// unloaded with false so the loaded manifest object stays usable.
        /// </summary>
        public void InitData()
        {
            // Clearing every table lets InitData act as a full reset. Afterwards no bundle is
            // known by name until it is loaded again.
            listBundleInfos.Clear();
            dicAssetBundleDependencies.Clear();
            // Unload(false) frees the bundles but leaves assets already taken from them in memory.
            foreach (AssetBundle loaded in dicLoadedAssetBundle.Values)
            {
                if (null != loaded)
                    loaded.Unload(false);
            }
            dicLoadedAssetBundle.Clear();
            bundleRecodeList.Clear();

            // For example persistentDataPath + "/" + the save directory + "/". CreateDirectory
            // makes sure the folder exists for downloads.
            pdBundlePath = StringBuilderHelper.GetPathString(new string[] { Application.persistentDataPath, "/", AppConst.strAssetBundlesSaveDirectory, "/" });

            if (!Directory.Exists(pdBundlePath))
            {
                Directory.CreateDirectory(pdBundlePath);
            }

            saBundlePath = StringBuilderHelper.GetPathString(new string[] { Application.streamingAssetsPath, "/", AppConst.strAssetBundlesSaveDirectory, "/" });

            // The manifest file name depends on the platform, see getManifestPath.
            string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, getManifestPath() });

            // A downloaded manifest wins. Otherwise the streaming copy is used without checking
            // that it exists.
            if (!File.Exists(fullpath))
                fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, getManifestPath() });

            // LoadFromFile returns null when the file cannot be opened. In that case manifest
            // keeps whatever value it had before.
            AssetBundle bundle = AssetBundle.LoadFromFile(fullpath);

            if (bundle != null)
            {
                // "AssetBundleManifest" is the fixed object name Unity gives the manifest inside a
                // manifest bundle.
                manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                bundle.Unload(false);
            }
        }

        private void AddLoadedAssetBundle(string bundleName, AssetBundle bundle)
        {
            // Throws on a duplicate name, so callers check dicLoadedAssetBundle first.
            dicLoadedAssetBundle.Add(bundleName, bundle);
            // Info is built after the dictionary add, so a duplicate name throws before
            // listBundleInfos gets a second entry.
            AssetBundleInfo info = new AssetBundleInfo();
            info.bundleName = bundleName;
            // Asset names are stored as the engine returns them, which GetBundleName matches
            // against in lower case.
            info.listAssetName.AddRange(bundle.GetAllAssetNames());
            // Appended at the end, so a newly loaded bundle is searched last by GetBundleName.
            listBundleInfos.Add(info);
        }

        /// <summary>
        /// Keeps both tables in step. Only the first info with a matching name is removed.
        /// </summary>
        private void RemoveLoadedAssetBundle(string bundleName)
        {
            dicLoadedAssetBundle.Remove(bundleName);

            for (int i = 0; i < listBundleInfos.Count; i++)
            {
                AssetBundleInfo info = listBundleInfos[i];
                string name = info.bundleName;
                if (name.Equals(bundleName))
                {
                    // The loop breaks right after Remove, so it never continues over a list that
                    // has just shifted.
                    listBundleInfos.Remove(info);
                    break;
                }
            }
        }

        #region 加载资源
        /// <summary>
        /// 异步加载AB包
        /// </summary>
        /// <param name="bundleList"></param>
        public void LoadBundlesAsync(List<BundleConfig> bundleList, BundleDelegate bundleNameDelegate = null, CompleteBundleDelegate completeBundleDelegate = null)
        {
            // Resets the shared counter, so two overlapping batch loads corrupt each other's
            // completion count.
            finishBundleIndex = 0;
            // Each config gets its own coroutine started at once, so name callbacks arrive in
            // completion order. An empty list starts none, and completeBundleDelegate is then
            // never called.
            for (int i = 0; i < bundleList.Count; ++i)
            {
                BundleConfig bundle = bundleList[i];
                StartCoroutine(LoadBundleFromFileAsync(bundleList.Count, bundle, bundleNameDelegate, completeBundleDelegate));
            }
        }

        /// <summary
        /// 开始同步读取ab
        /// </summary>
        /// <param name="bundleInfo"></param>
        public void LoadBundleFromFile(BundleConfig bundleInfo)
        {
            // Start time for the profiler line logged at the end.
            float before = Time.realtimeSinceStartup;
            string fullName = string.Empty;
            // An empty BundlePath means the bundle sits directly under the bundle directory, e.g.
            // "cards" rather than "table/cards".
            if (bundleInfo.BundlePath.Equals(string.Empty) || bundleInfo.BundlePath.Length == 0)
            {
                // Example: BundlePath "" and BundleName "cards" give "cards".
                fullName = bundleInfo.BundleName;
            }
            else
            {
                // Example: BundlePath "table" and BundleName "cards" give "table/cards".
                fullName = StringBuilderHelper.GetPathString(new string[] { bundleInfo.BundlePath, "/", bundleInfo.BundleName });
            }

            // Persistent copy first. The streaming path is only a fallback when the persistent
            // file is absent.
            string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, fullName });

            if (!File.Exists(fullpath))
                fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, fullName });

            AssetBundle bundle = null;

            //判断是否已经加载，如果加载了就不走加载流程
            if (!dicLoadedAssetBundle.TryGetValue(bundleInfo.BundleName, out bundle))
            {
                // Lookup is by BundleName alone, so two configs with the same name but different
                // paths share one entry. This sync path does not consult bundleRecodeList.
                bundle = AssetBundle.LoadFromFile(fullpath);
            }

            // Null when the file is missing or unreadable. Nothing is recorded, so a later call
            // can try again.
            if (bundle == null)
            {
                TFDebugLog.Error("this bundle is null:", fullpath);
                return;
            }

            // Only a bundle opened just now is registered. One taken from the dictionary is
            // already there.
            if (!dicLoadedAssetBundle.ContainsKey(bundleInfo.BundleName))
            {
                AddLoadedAssetBundle(bundleInfo.BundleName, bundle);
                bundleRecodeList.Add(bundleInfo.BundleName);
            }

            float after = Time.realtimeSinceStartup - before;
            // Elapsed seconds covers path checks and the file open.
            TFDebugLog.Profiler("AssetsLodHelper.LoadBundleFromFile | ", fullName, " | ", after.ToString());
        }
        #endregion

        #region 异步加载AB资源
        /// <summary
        /// 异步加载AssetBundle
        /// </summary>
        /// <param name="bundleInfo"></param>
        /// <param name="bundleNameDelegate"></param>
        public void LoadBundleAsync(BundleConfig bundleInfo, BundleDelegate bundleNameDelegate = null)
        {
            // Fire-and-forget: the delegate later receives the bundle name on success, or null if
            // the file could not be opened.
            StartCoroutine(LoadBundleFromFileAsync(bundleInfo, bundleNameDelegate));
        }

        /// <summary
        /// 异步加载AssetBundle
        /// </summary>
        /// <param name="bundleInfo"></param>
        /// <param name="bundleNameDelegate"></param>
        /// <returns></returns>
        private IEnumerator LoadBundleFromFileAsync(BundleConfig bundleInfo, BundleDelegate bundleNameDelegate = null)
        {
            string fullName = string.Empty;
            if (bundleInfo.BundlePath.Equals(string.Empty) || bundleInfo.BundlePath.Length == 0)
            {
                fullName = bundleInfo.BundleName;
            }
            else
            {
                fullName = StringBuilderHelper.GetPathString(new string[] { bundleInfo.BundlePath, "/", bundleInfo.BundleName });
            }

            // Same path choice as LoadBundleFromFile: persistent file first, then streaming.
            string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, fullName });

            if (!File.Exists(fullpath))
                fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, fullName });

            // Already loaded: report success right away without opening the file again.
            if (dicLoadedAssetBundle.ContainsKey(bundleInfo.BundleName))
            {
                if (null != bundleNameDelegate)
                {
                    bundleNameDelegate(bundleInfo.BundleName);
                }
                StopCoroutine(LoadBundleFromFileAsync(bundleInfo, bundleNameDelegate));
                yield break;
            }
            // The name is recorded before awaiting, so sync loaders see it as taken while the load
            // is running.
            AssetBundleCreateRequest aBundleRequest = AssetBundle.LoadFromFileAsync(fullpath);

            bundleRecodeList.Add(bundleInfo.BundleName);
            // Suspends the coroutine for as many frames as the file read takes.
            yield return aBundleRequest;

            // Another loader may have registered the same name while this one waited, hence the
            // ContainsKey check. The first registration is kept.
            if (null != aBundleRequest && null != aBundleRequest.assetBundle)
            {
                if (!dicLoadedAssetBundle.ContainsKey(bundleInfo.BundleName))
                {
                    AddLoadedAssetBundle(bundleInfo.BundleName, aBundleRequest.assetBundle);
                }
            }
            else
            {
                // A failed load reports null to the delegate and clears the name from
                // bundleRecodeList so a later load may retry.
                bundleRecodeList.Remove(bundleInfo.BundleName);
                if (null != bundleNameDelegate)
                {
                    bundleNameDelegate(null);
                }
                StopCoroutine(LoadBundleFromFileAsync(bundleInfo, bundleNameDelegate));
                yield break;
            }

            // Success reports the name even when a different loader's bundle ended up in the
            // table.
            if (null != bundleNameDelegate)
            {
                bundleNameDelegate(bundleInfo.BundleName);
            }
        }

        /// <summary>
        /// Batch variant: each coroutine bumps finishBundleIndex and the one reaching bundleCount
        /// fires completeBundleDelegate.
        /// </summary>
        private IEnumerator LoadBundleFromFileAsync(int bundleCount, BundleConfig bundleInfo, BundleDelegate bundleNameDelegate = null, CompleteBundleDelegate completeBundleDelegate = null)
        {
            // Start time for the profiler line. It spans every frame the coroutine waits.
            float before = Time.realtimeSinceStartup;
            string fullName = string.Empty;
            if (bundleInfo.BundlePath.Equals(string.Empty) || bundleInfo.BundlePath.Length == 0)
            {
                fullName = bundleInfo.BundleName;
            }
            else
            {
                fullName = StringBuilderHelper.GetPathString(new string[] { bundleInfo.BundlePath, "/", bundleInfo.BundleName });
            }

            string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, fullName });

            if (!File.Exists(fullpath))
                fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, fullName });

            // An already loaded bundle counts as finished without yielding. A batch made only of
            // loaded bundles therefore completes inside the LoadBundlesAsync call itself.
            if (dicLoadedAssetBundle.ContainsKey(bundleInfo.BundleName))
            {
                if (null != bundleNameDelegate)
                {
                    bundleNameDelegate(bundleInfo.BundleName);
                }
                // With bundleCount 3, the ends of three coroutines raise the counter to 1, 2, 3.
                // Only the one reaching 3 fires completeBundleDelegate.
                finishBundleIndex++;
                if (null != completeBundleDelegate && finishBundleIndex == bundleCount)
                {
                    completeBundleDelegate();
                }
                StopCoroutine(LoadBundleFromFileAsync(bundleCount, bundleInfo, bundleNameDelegate, completeBundleDelegate));
                yield break;
            }
            AssetBundleCreateRequest aBundleRequest = AssetBundle.LoadFromFileAsync(fullpath);

            bundleRecodeList.Add(bundleInfo.BundleName);
            yield return aBundleRequest;

            if (null != aBundleRequest && null != aBundleRequest.assetBundle)
            {
                if (!dicLoadedAssetBundle.ContainsKey(bundleInfo.BundleName))
                {
                    AddLoadedAssetBundle(bundleInfo.BundleName, aBundleRequest.assetBundle);
                }
            }
            else
            {
                // Name cleared so a later load may retry. The null name callback tells the caller
                // which outcome occurred.
                bundleRecodeList.Remove(bundleInfo.BundleName);
                if (null != bundleNameDelegate)
                {
                    bundleNameDelegate(null);
                }
                // Failures are counted too, so the batch still completes when some bundles fail.
                finishBundleIndex++;

                if (null != completeBundleDelegate && finishBundleIndex == bundleCount)
                {
                    completeBundleDelegate();
                }
                StopCoroutine(LoadBundleFromFileAsync(bundleCount, bundleInfo, bundleNameDelegate, completeBundleDelegate));
                yield break;
            }

            // The success path counts the bundle whether or not a bundleNameDelegate was passed.
            finishBundleIndex++;
            if (null != bundleNameDelegate)
            {
                bundleNameDelegate(bundleInfo.BundleName);
            }

            // The last coroutine calls its name delegate before completeBundleDelegate.
            if (null != completeBundleDelegate && finishBundleIndex == bundleCount)
            {
                completeBundleDelegate();
            }
            float spendTime = Time.realtimeSinceStartup - before;
            // Logged only on the success path. Early exits skip the profiler line.
            TFDebugLog.Profiler("AssetsLodHelper.LoadBundleFromFileAsync | ", fullName, " | ", spendTime.ToString());
        }

        #endregion

        #region 外部调用接口
        /// <summary>
        /// Returns the first bundle holding an asset path that contains the lower-cased name, or an
        /// empty string; a partial match such as "card" also matches "cardback".
        /// </summary>
        private string GetBundleName(string sAssetName)
        {
            // An empty string is the not-found value that LoadAsset, LoadAssetAsync and
            // IsExistsBundler treat as no bundle.
            string name = string.Empty;
            // Lower-casing lets "Prefabs/Hero" match a stored path such as
            // "assets/res/prefabs/hero.prefab", since stored names are lower case.
            sAssetName = sAssetName.ToLower();
            // Only registered bundles are searched. A bundle present on disk but not loaded is
            // never found here.
            for (int i = 0; i < listBundleInfos.Count; i++)
            {
                AssetBundleInfo info = listBundleInfos[i];
                List<string> assetList = info.listAssetName;
                for (int j = 0; j < assetList.Count; j++)
                {
                    string asset = assetList[j];
                    // Substring match, so list order decides between bundles with overlapping
                    // names.
                    if (asset.Contains(sAssetName))
                    {
                        name = info.bundleName;
                        return name;
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// 获取Ab包名
        /// </summary>
        /// <returns></returns>
        string getManifestPath()
        {
            // The returned name is appended to a base path in InitData to locate the manifest
            // bundle.
            string bundlePath = string.Empty;

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    {
                        bundlePath = "Android__";
                    }
                    break;
                case RuntimePlatform.IPhonePlayer:
                    {
                        bundlePath = "iOS__";
                    }
                    break;

                // Any platform other than Android and iPhone, including the editor, uses this
                // name.
                default:
                    {
                        bundlePath = "StandaloneWindows_86_64__";
                    }
                    break;
            }
            return bundlePath;
        }
        /// <summary>
        /// 加载AB包体里的所以资源
        /// </summary>
        /// <param name="abName"></param>
        /// <returns></returns>
        public T[] LoadAllAssets<T>(string abName) where T : UnityEngine.Object
        {
            float time = Time.realtimeSinceStartup;
            float loadBundleTime = 0;

            // Elapsed times here are taken but never reported.
            if (abName.Equals(string.Empty))
            {
                loadBundleTime = Time.realtimeSinceStartup;
            }

            //获取路径
            string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, abName });

            // Stays null when the name is recorded in bundleRecodeList but not yet in the
            // dictionary.
            AssetBundle bundle = null;

            //判断是否已经加载，如果加载了就不走加载流程
            if (!dicLoadedAssetBundle.TryGetValue(abName, out bundle))
            {
                //判断是否已经加载过了
                if (!bundleRecodeList.Contains(abName))
                {
                    // Streaming fallback only when no persistent copy exists, same rule as the
                    // other loaders.
                    if (!File.Exists(fullpath))
                        fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, abName });

                    bundle = AssetBundle.LoadFromFile(fullpath);
                    // Nothing is recorded on failure, so a later call will try the file again.
                    if (null == bundle)
                    {
                        return null;
                    }

                    AddLoadedAssetBundle(abName, bundle);
                    bundleRecodeList.Add(abName);
                }
            }

            // Also reached when the name is recorded but not loaded, e.g. during an async load,
            // which returns null.
            if (null == bundle)
            {
                return null;
            }

            // Returns only the assets of type T in the bundle.
            T[] tr = bundle.LoadAllAssets<T>();

            return tr;
        }

        /// <summary>
        /// 加载AB包里的资源
        /// fileName: 完整资源名字
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public T LoadAsset<T>(string fileName) where T : UnityEngine.Object
        {
            // The full path goes to the bundle search, while only the bare name is used inside the
            // bundle.
            string bundleName = GetBundleName(fileName);
            string pureName = Path.GetFileNameWithoutExtension(fileName);
            // Bundle asset lookup uses the lower-cased file name without folder or extension, e.g.
            // "Audio/Click.wav" gives "click".
            pureName = pureName.ToLower();
            // An empty bundleName makes the two-argument overload return null, which leads to the
            // Resources fallback.
            T tr = LoadAsset<T>(bundleName, pureName);
            if (tr == null)
            {
                // Resources.Load takes a path relative to a Resources folder without extension, so
                // the fallback only finds assets named that way.
                tr = Resources.Load<T>(fileName);
            }
            return tr;
        }
        //加载AB包里的资源
        public T LoadAsset<T>(string abName, string fileName) where T : UnityEngine.Object
        {
            // Start time for the profiler line, which is logged only when a bundle was available.
            float time = Time.realtimeSinceStartup;

            // Empty bundle name means no loaded bundle holds this asset; callers then fall back
            // elsewhere.
            if (abName.Equals(string.Empty))
            {
                return null;
            }
            // abName may contain folders, e.g. "table/cards", and is appended to the persistent
            // base as is.
            string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, abName });

            AssetBundle bundle = null;

            //判断是否已经加载，如果加载了就不走加载流程
            if (!dicLoadedAssetBundle.TryGetValue(abName, out bundle))
            {
                //判断是否已经加载过了
                if (!bundleRecodeList.Contains(abName))
                {
                    if (!File.Exists(fullpath))
                        fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, abName });

                    bundle = AssetBundle.LoadFromFile(fullpath);

                    if (null == bundle)
                    {
                        return null;
                    }

                    AddLoadedAssetBundle(abName, bundle);

                    // Recorded as loaded so later calls take the dictionary branch.
                    bundleRecodeList.Add(abName);
                }
            }
            // Reached when abName is in bundleRecodeList but not in the dictionary, e.g. while an
            // async load of it is running.
            if (null == bundle)
            {
                TFDebugLog.Error("bundle is null : ", abName);
                return null;
            }
            // fileName is matched against the bundle's asset names. The result is null when no
            // asset of type T has that name.
            T tr = bundle.LoadAsset<T>(fileName);

            float spendTime = Time.realtimeSinceStartup - time;
            TFDebugLog.Profiler("AssetsLodHelper.LoadAsset | ", abName, " | ", fileName, " | ", spendTime.ToString());
            return tr;
        }

        /// <summary>
        /// Loads every listed dependency not yet loaded; bundles that fail to open are skipped
        /// silently.
        /// </summary>
        public void LoadAssetsDependencis(string abName)
        {
            // The manifest is queried once per name. Later calls use the cached array until
            // InitData clears it.
            if (!dicAssetBundleDependencies.ContainsKey(abName))
            {
                if (null == manifest)
                {
                    return;
                }
                // GetAllDependencies returns direct and indirect dependencies, so the whole chain
                // is covered in one pass.
                dicAssetBundleDependencies[abName] = manifest.GetAllDependencies(abName);
            }
            string[] dependencies = dicAssetBundleDependencies[abName];
            if (null != dependencies && dependencies.Length > 0)
            {
                for (int i = 0; i < dependencies.Length; ++i)
                {
                    string itemName = dependencies[i];
                    if (dicLoadedAssetBundle.ContainsKey(itemName))
                    {
                        continue;
                    }
                    AssetBundle item_ab = null;

                    //获取路径
                    string fullpath = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, itemName });

                    if (!File.Exists(fullpath))
                        fullpath = StringBuilderHelper.GetPathString(new string[] { saBundlePath, itemName });

                    // Dependencies open synchronously, one by one in manifest order. abName itself
                    // is not loaded by this method.
                    item_ab = AssetBundle.LoadFromFile(fullpath);
                    if (null == item_ab)
                    {
                        continue;
                    }
                    AddLoadedAssetBundle(itemName, item_ab);
                    bundleRecodeList.Add(itemName);
                }
            }
        }

        /// <summary>
        /// When no loaded bundle holds fileName, the delegate gets null synchronously inside this
        /// call, because the coroutine runs up to its first yield at once.
        /// </summary>
        public void LoadAssetAsync<T>(string fileName, BundleDelegate<T> bundleDelegate) where T : UnityEngine.Object
        {
            string bundleName = GetBundleName(fileName);
            string pureName = Path.GetFileNameWithoutExtension(fileName);
            pureName = pureName.ToLower();
            StartCoroutine(LoadAssetAsync(bundleName, pureName, bundleDelegate));
        }

        /// <summary>
        /// Loads the bundle if needed, then the asset; the delegate is always called once, with
        /// null on any failure.
        /// </summary>
        private IEnumerator LoadAssetAsync<T>(string abName, string assetName, BundleDelegate<T> bundleDelegate) where T : UnityEngine.Object
        {
            if (abName.Equals(string.Empty))
            {
                bundleDelegate(null);
                StopCoroutine(LoadAssetAsync(abName, assetName, bundleDelegate));
                yield break;
            }

            AssetBundle m_bundle = null;
            if (!dicLoadedAssetBundle.TryGetValue(abName, out m_bundle))
            {
                //获取路径
                string path = StringBuilderHelper.GetPathString(new string[] { pdBundlePath, abName });

                if (!File.Exists(path))
                    path = StringBuilderHelper.GetPathString(new string[] { saBundlePath, abName });

                // The name is recorded right after the request starts, so sync loaders treat it as
                // taken while it is read.
                AssetBundleCreateRequest m_Request = AssetBundle.LoadFromFileAsync(path);
                bundleRecodeList.Add(abName);
                yield return m_Request;
                if (null != m_Request && (null != m_Request.assetBundle))
                {
                    m_bundle = m_Request.assetBundle;
                    // Re-checked because another loader may have registered abName while this
                    // coroutine waited.
                    if (!dicLoadedAssetBundle.ContainsKey(abName) && (null != m_bundle))
                    {
                        AddLoadedAssetBundle(abName, m_bundle);
                    }
                }
                else
                {
                    // The record is cleared on failure so a later load may retry this bundle.
                    bundleRecodeList.Remove(abName);
                    bundleDelegate(null);
                    StopCoroutine(LoadAssetAsync(abName, assetName, bundleDelegate));
                    yield break;
                }
            }

            // Second wait: the asset itself loads asynchronously from the now available bundle.
            AssetBundleRequest m_AssetRequest = m_bundle.LoadAssetAsync<T>(assetName);
            yield return m_AssetRequest;

            if (null != m_AssetRequest && null != m_AssetRequest.asset)
            {
                // The asset was requested as T, so the cast matches the requested type.
                bundleDelegate((T)m_AssetRequest.asset);
            }
            else
            {
                bundleDelegate(null);
            }
        }

        /// <summary>
        /// 判断bundler是否存
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsExistsBundler(string filePath)
        {
            // True only when a currently registered bundle lists a matching asset path. Bundles on
            // disk that are not loaded give false.
            string abName = GetBundleName(filePath);

            if (string.IsNullOrEmpty(abName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 异步加载AB包里的资源
        /// fileName: 完整资源名字
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public AssetBundleRequest LoadAssetAsync(string fileName)
        {
            // Same normalisation as LoadAsset: bare, lower-case name, e.g. "UI/Button.prefab"
            // gives "button".
            string pureName = Path.GetFileNameWithoutExtension(fileName).ToLower();
            string abName = GetBundleName(fileName);

            AssetBundle bundle = null;
            AssetBundleRequest abRequest = null;

            // An empty abName simply misses the dictionary, giving a null result and an error log.
            if (dicLoadedAssetBundle.TryGetValue(abName, out bundle))
            {
                // The untyped overload loads the first asset with this name whatever its type. The
                // caller waits on the request and reads asset.
                abRequest = bundle.LoadAssetAsync(pureName);
            }
            else
            {
                abRequest = null;

                TFDebugLog.Error("AssetsLodHelper.(AssetBundleRequest LoadAssetAsync)| not exits ", abName);
            }

            // Null when the bundle is not registered, so callers must check before yielding on it.
            return abRequest;
        }
        #endregion

        #region 释放
        /// <summary>
        /// Unloads only abName itself, and only if it is registered. Unknown names do nothing.
        /// </summary>
        public void UnloadAssetBundle(string abName, bool isThorough = false)
        {
            UnloadAssetBundleInternal(abName, isThorough);
        }

        /// <summary>
        /// Stops at the first dependency that is still loaded, leaving the rest and the dependency
        /// entry in place.
        /// </summary>
        private void UnloadDependencies(string abName, bool isThorough)
        {
            string[] dependencies = null;
            if (!dicAssetBundleDependencies.TryGetValue(abName, out dependencies))
                return;

            foreach (var dependency in dependencies)
            {
                if (dicLoadedAssetBundle.ContainsKey(dependency as string))
                {
                    return;
                }
                UnloadAssetBundleInternal(dependency as string, isThorough);
            }
            // The cached dependency list is dropped only when the loop finishes without finding a
            // loaded dependency.
            dicAssetBundleDependencies.Remove(abName);
        }

        /// <summary>
        /// With isThorough true, objects already loaded from the bundle are destroyed as well.
        /// </summary>
        private void UnloadAssetBundleInternal(string abName, bool isThorough)
        {
            // Bundles that are not registered are ignored, so calling this twice is harmless.
            AssetBundle bundle = null;
            if (dicLoadedAssetBundle.TryGetValue(abName, out bundle))
            {
                // Unload(false) keeps objects already created from the bundle. Unload(true)
                // destroys them too.
                bundle.Unload(isThorough);
                RemoveLoadedAssetBundle(abName);
                // The name leaves every table, so a later load opens the file again.
                bundleRecodeList.Remove(abName);
            }
        }

        #endregion
    }
}
