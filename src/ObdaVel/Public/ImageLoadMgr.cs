/*
 * Tracks which UI Image nodes wait on which image loads, keyed first by url and then by a cache
 * name stored in each entry. A url and cache name pair counts as loading while at least one entry
 * for it exists, and callers use that to decide whether to start a load or just wait. A non-null
 * node is added at most once per pair. Entries are handed out as a fresh list when a load
 * completes. They are removed in bulk for a pair, singly for one node, or for one node across
 * every url. A url's list is dropped from the dictionary when it empties.
 */
using System.Collections.Generic;
using UnityEngine.UI;


namespace ObdaVel.Public
{
    /// <summary>
    /// One waiting request; its node and callback may each be null.
    /// </summary>
    public class ImageLoadInfo
    {
        public string m_cacheName;
        public Image m_imgNode;
        public LoadImgCallback m_callback;

        public ImageLoadInfo()
        {
            m_cacheName = string.Empty;
            m_imgNode = null;
            m_callback = null;
        }
    }

    public class ImageLoadMgr
    {
        private static ImageLoadMgr _instance = null;
        /// <summary>
        /// Keyed by url, and one list may mix cache names. Lookups with a null url throw, since
        /// Dictionary rejects null keys.
        /// </summary>
        private Dictionary<string, List<ImageLoadInfo>> _loadingImageInfos = new Dictionary<string, List<ImageLoadInfo>>();
        public ImageLoadMgr()
        {
        }

        public static ImageLoadMgr GetInstance()
        {
            if (null == _instance)
            {
                _instance = new ImageLoadMgr();
            }

            return _instance;
        }

        public bool IsImageLoading(string url, string cacheName)
        {
            bool isLoading = false;
            List<ImageLoadInfo> imageLoadInfos = null;
            bool bRet = _loadingImageInfos.TryGetValue(url, out imageLoadInfos);
            if (bRet && null != imageLoadInfos)
            {
                foreach (var iter in imageLoadInfos)
                {
                    // Any entry with this cache name counts, whatever its node; string == compares
                    // contents.
                    if (null != iter && cacheName == iter.m_cacheName)
                    {
                        isLoading = true;
                        break;
                    }
                }
            }

            return isLoading;
        }

        public void AddImageInfo(string url, string cacheName, Image imgNode, LoadImgCallback callback)
        {
            bool bFound = false;
            List<ImageLoadInfo> imageLoadInfos = null;
            bool bRet = _loadingImageInfos.TryGetValue(url, out imageLoadInfos);
            if (bRet && null != imageLoadInfos)
            {
                foreach (var iter in imageLoadInfos)
                {
                    // The duplicate check needs a non-null node, so each request with a null node
                    // is added and keeps its own callback.
                    if (null != iter && null != imgNode && cacheName == iter.m_cacheName && imgNode.Equals(iter.m_imgNode))
                    {
                        bFound = true;
                        break;
                    }
                }
            }
            else
            {
                // A new url gets its list registered before the entry is added.
                imageLoadInfos = new List<ImageLoadInfo>();
                _loadingImageInfos[url] = imageLoadInfos;
            }

            if (!bFound && null != imageLoadInfos)
            {
                var info = new ImageLoadInfo();
                info.m_cacheName = cacheName;
                info.m_imgNode = imgNode;
                info.m_callback = callback;

                imageLoadInfos.Add(info);
            }
        }

        public void RemoveImageInfos(string url, string cacheName)
        {
            List<ImageLoadInfo> imageLoadInfos = null;
            bool bRet = _loadingImageInfos.TryGetValue(url, out imageLoadInfos);
            if (!bRet || null == imageLoadInfos)
            {
                return;
            }

            // Walks backwards so Remove does not skip the next entry; every entry with this cache
            // name goes, whatever its node.
            for (int i = imageLoadInfos.Count - 1; i >= 0; --i)
            {
                var iter = imageLoadInfos[i];
                if (null != iter && cacheName == iter.m_cacheName)
                {
                    imageLoadInfos.Remove(iter);
                }
            }

            // An emptied list drops its url, so IsImageLoading no longer reports it.
            if (imageLoadInfos.Count <= 0)
            {
                _loadingImageInfos.Remove(url);
            }
        }

        public void RemoveOneImageInfo(string url, string cacheName, Image imgNode)
        {
            List<ImageLoadInfo> imageLoadInfos = null;
            bool bRet = _loadingImageInfos.TryGetValue(url, out imageLoadInfos);
            if (!bRet || null == imageLoadInfos)
            {
                return;
            }

            // Removes only the first match. The break ends the foreach right after the list
            // changes, before the enumerator could fail on the modified list.
            foreach (var iter in imageLoadInfos)
            {
                if (null != iter && null != imgNode && cacheName == iter.m_cacheName && imgNode.Equals(iter.m_imgNode))
                {
                    imageLoadInfos.Remove(iter);
                    if (imageLoadInfos.Count <= 0)
                    {
                        _loadingImageInfos.Remove(url);
                    }

                    break;
                }
            }
        }

        public void RemoveOneImageInfo(Image imgNode)
        {
            if (null == imgNode || null == _loadingImageInfos)
            {
                return;
            }

            List<string> keysToRemove = null;

            // Entries are removed from each list in place, which is allowed here because only the
            // lists change while the dictionary is enumerated.
            var iter = _loadingImageInfos.GetEnumerator();
            while (iter.MoveNext())
            {
                var imageInfos = iter.Current.Value;
                if (null == imageInfos)
                {
                    continue;
                }

                for (int i = imageInfos.Count - 1; i >= 0; --i)
                {
                    var imageInfo = imageInfos[i];
                    if (null != imageInfo && imgNode.Equals(imageInfo.m_imgNode))
                    {
                        imageInfos.Remove(imageInfo);
                    }
                }

                if (imageInfos.Count <= 0)
                {
                    //筛选比较耗时，先收集
                    if (null == keysToRemove)
                    {
                        keysToRemove = new List<string>();
                    }

                    // The key is removed after the loop, because removing it from the Dictionary
                    // mid-enumeration would invalidate the enumerator.
                    keysToRemove.Add(iter.Current.Key);
                }
            }

            //移除无关网址
            if (null != keysToRemove)
            {
                for (int i = 0; i < keysToRemove.Count; ++i)
                {
                    _loadingImageInfos.Remove(keysToRemove[i]);
                }
            }
        }

        //获取正在下载url某种路径的图片节点
        public List<ImageLoadInfo> GetLoadingImageNodes(string url, string cacheName)
        {
            List<ImageLoadInfo> imageLoadInfos = null;
            bool bRet = _loadingImageInfos.TryGetValue(url, out imageLoadInfos);
            if (!bRet || null == imageLoadInfos)
            {
                return null;
            }

            // Returns a new list, so callers may iterate it while the stored list changes. It
            // returns null only for an unknown url, and an empty list when no entry has the cache
            // name.
            List<ImageLoadInfo> infos = new List<ImageLoadInfo>();
            foreach (var iter in imageLoadInfos)
            {
                if (null != iter && cacheName == iter.m_cacheName)
                {
                    infos.Add(iter);
                }
            }

            return infos;
        }

    }
}
