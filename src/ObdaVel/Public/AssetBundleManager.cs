/*
 * Loads Unity AssetBundles from disk and drives queued asset load operations from one persistent
 * MonoBehaviour. Init must run first: it creates the host object whose Update polls the queued
 * operations and whose instance LoadBundleListAsync uses to start coroutines, and it queues the
 * manifest load. Bundle paths depend on the static manifest, so it must be set before any bundle
 * load. Loaded bundles and in-flight names are kept in static collections shared by all callers.
 */
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObdaVel;
using ObdaVel.Main;
using ObdaVel.Utils;

namespace ObdaVel.Public
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static AssetBundleManifest m_AssetBundleManifest = null;
        /// <summary>
        /// Keyed by the loaded bundle's own AssetBundle.name, not by the BundleInfo name passed in.
        /// </summary>
        private static Dictionary<string, AssetBundle> m_LoadedAssetBundleMap = new Dictionary<string, AssetBundle>();
        private static List<string> m_InLoadAssetBundleList = new List<string>();
        private static List<AssetLoadOperation> m_AssetLoadOperationList = new List<AssetLoadOperation>();
        private static AssetBundleManager _inst = null;

        /// <summary
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public static AssetLoadOperation Init(string manifest)
        {
            GameObject obj = new GameObject("AssetBundleManager");
            // Calling Init again creates another host object and replaces this reference.
            _inst = obj.AddComponent<AssetBundleManager>();
            DontDestroyOnLoad(obj);
            ManifestLoadOperation maniLoadOp = new ManifestLoadOperation(new BundleInfo() { name = manifest, path = "/" }, manifest);
            m_AssetLoadOperationList.Add(maniLoadOp);
            return maniLoadOp;
        }

        private void Update()
        {
            int index = 0;
            while (index < m_AssetLoadOperationList.Count)
            {
                // An operation that returns false is finished and is removed. The index only
                // advances when the item stays, so removal never skips the next one: with A, B, C
                // and A finishing, B is checked next at index 0.
                if (!m_AssetLoadOperationList[index].Update())
                {
                    m_AssetLoadOperationList.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
        }

        /// <summary
        /// 开始加载prefab资源
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="assetbundle"></param>
        /// <returns></returns>
        public static AssetLoadOperation LoadAssetAsync(string prefab, BundleInfo assetbundle)
        {
            AssetLoadOperation aop = new AssetLoadOperation(assetbundle, prefab);
            m_AssetLoadOperationList.Add(aop);
            return aop;
        }

        #region AssetBundlr加载方法
        /// <summary
        /// 加载bundle列表
        /// </summary>
        /// <param name="bundleList"></param>
        /// <param name="oneFinishedCallback"></param>
        /// <param name="allFinishedCallback"></param>
        /// <returns></returns>
        public static IEnumerator LoadBundleListAsync(List<BundleInfo> bundleList, Callback<AssetBundle> oneFinishedCallback = null, Callback allFinishedCallback = null)
        {
            foreach (var bundle in bundleList)
            {
                // Bundles load one after another. The all-finished callback still fires if some
                // loads produced null.
                yield return _inst.StartCoroutine(LoadBundleAsync(bundle, oneFinishedCallback));
            }
            if (allFinishedCallback != null)
            {
                allFinishedCallback();
            }
        }

        /// <summary
        /// 获取文件完整路径
        /// </summary>
        /// <param name="bundleInfo"></param>
        /// <returns></returns>
        private static string GetBundlePath(BundleInfo bundleInfo)
        {
            Hash128 md5 = m_AssetBundleManifest.GetAssetBundleHash(bundleInfo.name);

            // The file name is the bundle name, an underscore and the manifest hash, e.g. bundle
            // ui with hash h gives ui_h.
            string stremPath = StringBuilderHelper.GetPathString(new string[] { bundleInfo.name, "_", md5.ToString() });
            string fullPath = StringBuilderHelper.GetPathString(new string[] { Application.persistentDataPath, "/", AppConst.strAssetBundlesSaveDirectory, "/", bundleInfo.path, "/", stremPath });

            // A copy in persistent data wins. Otherwise the streaming assets path is returned
            // without checking that it exists.
            if (!File.Exists(fullPath))
                fullPath = StringBuilderHelper.GetPathString(new string[] { Application.streamingAssetsPath, "/", AppConst.strAssetBundlesSaveDirectory, "/", bundleInfo.path, "/", stremPath });

            return fullPath;

        }
        /// <summary
        /// 多线程加载assetbundle
        /// </summary>
        /// <param name="bundleInfo"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static IEnumerator LoadBundleAsync(BundleInfo bundleInfo, Callback<AssetBundle> callback = null)
        {
            // The name stays in this list until the load completes, which is what IsInLoadBundle
            // reports.
            m_InLoadAssetBundleList.Add(bundleInfo.name);
            var fullPath = GetBundlePath(bundleInfo);

            AssetBundleCreateRequest res = AssetBundle.LoadFromFileAsync(fullPath);
            yield return res;
            // A failed load leaves the map unchanged but still reaches the callback, which then
            // receives null.
            if (res.assetBundle != null)
                m_LoadedAssetBundleMap.Add(res.assetBundle.name, res.assetBundle);
            m_InLoadAssetBundleList.Remove(bundleInfo.name);

            if (callback != null)
            {
                callback(res.assetBundle);
            }
        }
        #endregion

        #region 对外开放加载方法
        /// <summary
        /// 外部通过assetbundlename获取bundle
        /// </summary>
        /// <param name="bundleName"></param>
        /// <returns></returns>
        public static bool GetLoadedBundle(string bundleName, out AssetBundle bundle)
        {
            // Only finished bundles are found. One still loading also returns false, so
            // IsInLoadBundle tells the two cases apart.
            return m_LoadedAssetBundleMap.TryGetValue(bundleName, out bundle);
        }

        /// <summary
        /// 通过bundlename判断是否在加载列表
        /// </summary>
        /// <param name="bundleName"></param>
        /// <returns></returns>
        public static bool IsInLoadBundle(string bundleName)
        {
            return m_InLoadAssetBundleList.Contains(bundleName);
        }
        #endregion
    }
}
