/*
 * Loads images for UI Image components from the sprite cache, a local file or the network. One
 * load is shared among all requests for the same url and cache key. SetAsyncImage serves a cached
 * sprite at once; otherwise it registers the request with ImageLoadMgr and starts a coroutine only
 * if no identical load is pending. When a coroutine finishes, _checkLoading hands the sprite or
 * the failure to every waiting node and callback, clears those waiters and stores the sprite in
 * the sprite cache. Downloads are saved as PNG when a full path is given, so later calls can read
 * the file instead.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using ObdaVel.Utils;

namespace ObdaVel
{
    public class ImageLoader : MonoBehaviour
    {
        private static ImageLoader _instance = null;

        public ImageLoader()
        { }

        public static ImageLoader GetInstance()
        {
            return ImageLoader.Instance;
        }

        public static ImageLoader Instance
        {
            get
            {
                // Creating a GameObject here gives coroutines a host; DontDestroyOnLoad keeps
                // pending loads alive across scene changes.
                if (null == _instance)
                {
                    //创建一个空的GameObject并挂载ImageLoader组件
                    GameObject headImageDownload = new GameObject("AsyncImageDownload");
                    if (null != headImageDownload)
                    {
                        _instance = headImageDownload.AddComponent<ImageLoader>();
                        UnityEngine.Object.DontDestroyOnLoad(headImageDownload);
                    }
                }

                return _instance;
            }
        }

        //优先取spritecachename, 没有就fullpath,再没有就url
        private string _getLoadMgrCacheName(string url, string fullPath, string spriteCacheName)
        {
            if (!string.IsNullOrEmpty(spriteCacheName))
            {
                return spriteCacheName;
            }

            if (!string.IsNullOrEmpty(fullPath))
            {
                return fullPath;
            }

            return url;
        }

        //设置异步图片，可以携带回调
        public void SetAsyncImage(string url, Image image, string fullPath, string spriteCacheName, Public.LoadImgCallback callback)
        {
            Sprite sprite = null;
            // A cache hit completes synchronously with true, using spriteCacheName directly as the
            // cache key.
            if (Public.SpriteCache.GetInstance().TryGetSprite(spriteCacheName, out sprite))
            {
                if (null != image)
                {
                    image.sprite = sprite;
                }

                if (null != callback)
                {
                    callback(image, true);
                }

                return;
            }

            // This key, not spriteCacheName alone, groups waiters in ImageLoadMgr. Cancel and
            // completion must derive it from the same three arguments.
            string cacheName = _getLoadMgrCacheName(url, fullPath, spriteCacheName);

            // Checked before adding, so only the first request for a url and key starts a load.
            // E.g. two Images ask for the same url and key: the first starts a download, the
            // second is queued, and both get the sprite when it ends.
            bool gettingImg = Public.ImageLoadMgr.GetInstance().IsImageLoading(url, cacheName);
            Public.ImageLoadMgr.GetInstance().AddImageInfo(url, cacheName, image, callback);
            if (gettingImg)
            {
                return;
            }

            //加载本地
            if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
            {
                // A file on disk is read instead of downloaded; its sprite is cached under
                // spriteCacheName and the file is not rewritten.
                base.StartCoroutine(LoadLocalImage(url, fullPath, spriteCacheName));
            }
            else
            {
                //加载网络
                base.StartCoroutine(DownloadImage(url, fullPath, spriteCacheName, 6));
            }
        }

        public void CancelAsyncImage(string url, Image image, string fullPath, string spriteCacheName)
        {
            string cacheName = _getLoadMgrCacheName(url, fullPath, spriteCacheName);

            Public.ImageLoadMgr.GetInstance().RemoveOneImageInfo(url, cacheName, image);
        }

        /// <summary>
        /// timeout is the UnityWebRequest limit in seconds; SetAsyncImage passes 6.
        /// </summary>
        private IEnumerator DownloadImage(string url, string fullPath, string spriteCacheName, int timeout = 6)
        {
            var webRequest = UnityWebRequest.GetTexture(url);
            webRequest.timeout = timeout;
            yield return webRequest.Send();

            try
            {
                // Waiters are served before the file is written, so a failed write is logged
                // without affecting them.
                LoadNetImage(url, fullPath, spriteCacheName, webRequest);

                // The file is written only after a successful download and only when a full path
                // is given. The texture is read again from the handler and encoded as PNG, so the
                // file is a PNG whatever format was downloaded.
                if (!string.IsNullOrEmpty(fullPath) && null != webRequest && string.IsNullOrEmpty(webRequest.error))
                {
                    //开始存储图片.
                    var texture = DownloadHandlerTexture.GetContent(webRequest);

                    //存储图片到本地.
                    string parentDirName = Path.GetDirectoryName(fullPath);
                    if (!Directory.Exists(parentDirName))
                    {
                        Directory.CreateDirectory(parentDirName);
                    }

                    var bytes = texture.EncodeToPNG();
                    File.WriteAllBytes(fullPath, bytes);
                }
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
            finally
            {
                // The request is disposed on every path after it completes.
                if (null != webRequest)
                {
                    webRequest.Dispose();
                }
            }
        }

        private IEnumerator LoadLocalImage(string url, string fullPath, string spriteCacheName)
        {
            string filePath = "file:///" + fullPath;
            WWW www = null;
            try
            {
                www = new WWW(filePath);
                yield return www;

                LoadImage(url, fullPath, spriteCacheName, www);
            }
            finally
            {
                if (null != www)
                {
                    www.Dispose();
                }
            }
        }

        private void LoadNetImage(string url, string fullPath, string spriteCacheName, UnityWebRequest webRequest)
        {
            try
            {
                bool ret = false;
                Sprite sprite = null;
                // A null request or an error leaves ret false and sprite null, so waiters are told
                // the load failed.
                if (null != webRequest && string.IsNullOrEmpty(webRequest.error))
                {
                    var txt2D = DownloadHandlerTexture.GetContent(webRequest);
                    if (txt2D != null)
                    {
                        // The sprite covers the whole texture, with its pivot at the bottom-left
                        // corner.
                        sprite = Sprite.Create(txt2D, new Rect(0, 0, txt2D.width, txt2D.height), new Vector2(0, 0));
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                        Gaple.TFDebugLog.Error(new object[] { "LoadImgFailed text2d is null!,url:", url });
                    }
                }

                _checkLoading(url, fullPath, spriteCacheName, ret, sprite);
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);

            }

        }

        private void LoadImage(string url, string fullPath, string spriteCacheName, WWW www)
        {
            try
            {
                bool ret = false;
                Texture2D txt2D = null;
                Sprite sprite = null;
                // Needs a texture and no error; otherwise waiters are told the load failed.
                if (null != www && null != www.texture && string.IsNullOrEmpty(www.error))
                {
                    txt2D = www.texture;
                    sprite = Sprite.Create(txt2D, new Rect(0, 0, txt2D.width, txt2D.height), new Vector2(0, 0));
                    ret = true;
                }

                _checkLoading(url, fullPath, spriteCacheName, ret, sprite);
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }

        }

        //加载图片出来，成功与否检查一下是否有节点在等待，然后发回调让节点自行处理
        private void _checkLoading(string url, string fullPath, string spriteCacheName, bool loadSuccess, Sprite sprite)
        {
            string cacheName = _getLoadMgrCacheName(url, fullPath, spriteCacheName);

            // Returns a separate list, so removing the stored entries afterwards does not disturb
            // this loop.
            List<Public.ImageLoadInfo> imgNodes = Public.ImageLoadMgr.GetInstance().GetLoadingImageNodes(url, cacheName);
            if (null != imgNodes)
            {
                foreach (var iter in imgNodes)
                {
                    Image imgNode = iter.m_imgNode;
                    Public.LoadImgCallback callback = iter.m_callback;
                    if (loadSuccess)
                    {
                        if (null != imgNode)
                        {
                            // On failure the node's sprite is left as it was.
                            imgNode.sprite = sprite;
                        }

                        if (null != callback)
                        {
                            callback(imgNode, true);
                        }
                    }
                    else
                    {
                        if (null != callback)
                        {
                            callback(imgNode, false);
                        }
                    }
                }

            }

            // Clears waiters for this url and key only; other keys waiting on the same url stay
            // pending.
            Public.ImageLoadMgr.GetInstance().RemoveImageInfos(url, cacheName);

            // Cached after the callbacks run and only when a sprite cache name is given; loads
            // keyed by fullPath or url alone stay out of the sprite cache.
            if (!string.IsNullOrEmpty(spriteCacheName) && null != sprite)
            {
                Public.SpriteCache.GetInstance().AddSprite(sprite, spriteCacheName);
            }
        }
    }
}
