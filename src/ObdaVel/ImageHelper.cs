/*
 * Assigns player head images and other sprites to UI Image components. It either looks up a
 * built-in sprite by id or downloads an image by url. Built-in sprites are sought first in the
 * shared sprite cache, then loaded as assets and added to that cache, and callers learn the
 * outcome through a LoadImgCallback. Downloads go to ImageLoader with a cache name made from a
 * head-image subdirectory, a prefix, the user id and a hash of the url, which ties the cache entry
 * to both user and url. Circle-image variants load into a temporary Image and copy its sprite
 * across.
 */
namespace ObdaVel
{
    using System.IO;
    using ObdaVel.Main;
    using ObdaVel.Public;
    using ObdaVel.Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class ImageHelper
    {
        private static ImageHelper _instance = null;
        public ImageHelper()
        {
        }


        public static ImageHelper Instance
        {
            get
            {
                // The first access constructs the helper and runs Init, which creates the cache
                // directory; code that calls new ImageHelper() directly skips that step.
                if (null == _instance)
                {
                    _instance = new ImageHelper();
                    _instance.Init();
                }

                return _instance;
            }
        }

        public bool Init()
        {
            // CreateDirectory also creates any missing parent folders; Init returns true whether
            // or not it created anything.
            if (!Directory.Exists(ImageStorePath))
            {
                Directory.CreateDirectory(ImageStorePath);
            }
            return true;
        }

        public string ImageStorePath
        {
            get
            {
                // Rebuilt on each read from Unity's per-app writable folder; the trailing slash
                // lets callers append file names directly.
                return Application.persistentDataPath + "/ImageCache/";
            }
        }

        public string HeadImageSubDir
        {
            get
            {
                // Relative prefix for head-image cache names; nothing here joins it with
                // ImageStorePath.
                return "ProfilePhoto/";
            }
        }

        /// <summary>
        /// Uses string.GetHashCode, so the name is decimal digits, possibly with a leading minus.
        /// Urls with equal hashes share a name. A null url is named as an empty one.
        /// </summary>
        public string GetImageFileName(string url)
        {
            return (url ?? string.Empty).GetHashCode().ToString();
        }

        /// <summary>
        /// 下载玩家头像.
        /// </summary>
        /// <param name="headSp"></param>
        public void UpdateSelfHeadImage(Image headSp, LoadImgCallback callback = null, string imgPrefix = "user_head_img_")
        {
            // Url, image id and user id all come from the global record for the current user.
            string UserUrl = GlobalUserBaseInfo.GetInstance().GetUserInfo().userImgUrl;
            int userImgId = GlobalUserBaseInfo.GetInstance().GetUserInfo().userImgId;
            int currentUserId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            // E.g. user 42 gives a name like ProfilePhoto/user_head_img_42_<url hash>.png, so a
            // new url yields a new cache entry.
            string cacheName = HeadImageSubDir + imgPrefix + currentUserId.ToString() + '_' + GetImageFileName(UserUrl) + ".png";
            // An empty fullPath means the loader neither reads nor writes a disk copy; it uses the
            // sprite cache and the network only.
            string fullPath = string.Empty;
            this.updateUserHeadImage(headSp, userImgId, currentUserId, UserUrl, fullPath, cacheName, callback,imgPrefix);

        }


        /// <summary>
        /// Works like the self variant but for any user; the cache name is built the same way from
        /// userId and headUrl.
        /// </summary>
        public void updateUserHeadImage(Image headSp, int imageId, int userId, string headUrl, LoadImgCallback callback = null, string imgPrefix = "user_head_img_")
        {
            string cacheName = HeadImageSubDir + imgPrefix + userId.ToString() + '_' + GetImageFileName(headUrl) + ".png";
            this.updateUserHeadImage(headSp, imageId, userId, headUrl, string.Empty, cacheName, callback,imgPrefix);
        }



        public void UpdateSelfHeadCircleImage(CircleImage headSp, LoadImgCallback callback = null, string imgPrefix = "user_head_img_")
        {
            string UserUrl = GlobalUserBaseInfo.GetInstance().GetUserInfo().userImgUrl;
            int userImgId = GlobalUserBaseInfo.GetInstance().GetUserInfo().userImgId;
            int currentUserId = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            string cacheName = HeadImageSubDir + imgPrefix + currentUserId.ToString() + '_' + GetImageFileName(UserUrl) + ".png";
            string fullPath = string.Empty;
            this.updateUserHeadCirclrImage(headSp, userImgId, currentUserId, UserUrl, fullPath, cacheName, callback, imgPrefix);
        }


        public void updateUserHeadCirclrImage(CircleImage headSp, int imageId, int userId, string headUrl, LoadImgCallback callback = null, string imgPrefix = "user_head_img_")
        {
            // Same cache name scheme as for plain Images, so circle and plain requests for one
            // user and url share a sprite cache entry.
            string cacheName = HeadImageSubDir + imgPrefix + userId.ToString() + '_' + GetImageFileName(headUrl) + ".png";
            this.updateUserHeadCirclrImage(headSp, imageId, userId, headUrl, string.Empty, cacheName, callback, imgPrefix);
        }


        public void updateUserHeadCirclrImage(CircleImage headSp, int imageId, int userId, string headUrl, string fullPath, string cacheName, LoadImgCallback callback = null, string imgPrefix = "user_head_img_")
        {
            // A null target returns without calling the callback, whereas updateUserHeadImage
            // reports such a target as a failure.
            if (null == headSp)
            {
                return;
            }

            // A throwaway GameObject carries an Image for the loader to fill, and the callback
            // later copies that sprite into the CircleImage. A freshly created GameObject has no
            // Image, so AddComponent runs.
            GameObject jObj = new GameObject();
            Image imgNode = jObj.GetComponent<Image>();
            if (null == imgNode)
            {
                imgNode = jObj.AddComponent<Image>();
            }

            // Copies the sprite only on success, but destroys the temporary object whenever the
            // loader reports back, success or failure.
            LoadImgCallback loadImgCallback = delegate (Image img, bool ret)
            {
                try
                {
                    if (ret && null != img && null != headSp)
                    {
                        headSp.sprite = img.sprite;

                    }

                    if (null != jObj)
                    {
                        GameObject.Destroy(jObj);

                    }

                }
                catch (Exception e)
                {
                    Gaple.TFDebugLog.Error(new object[] { "ImageHelper::updateUserHeadCirclrImage error" });
                    Gaple.TFDebugLog.Error(new object[] { "trace: ", e.StackTrace });
                }

            };

            // Delegate combination: the caller's callback runs after the copy and receives the
            // temporary Image, not headSp. A null callback leaves the delegate unchanged.
            loadImgCallback += callback;

            this.updateUserHeadImage(imgNode, imageId, userId, headUrl, fullPath, cacheName, loadImgCallback,imgPrefix);
        }

       

        /// <summary>
        /// 异步更新玩家头像
        /// </summary>
        /// <param name="headSp"></param>
        /// <param name="userId"></param>
        /// <param name="headUrl"></param>
        public void updateUserHeadImage(Image headSp, int imageId, int userId, string headUrl, string fullPath, string cacheName, LoadImgCallback callback = null, string imgPrefix = "user_head_img_")
        {
            try
            {
                // A null target is still reported to the callback as a failure, with a null Image.
                if (null == headSp)
                {
                    if (null != callback)
                    {
                        callback(headSp, false);
                    }

                    return;
                }

                // Ids below 100000 name built-in sprites, e.g. id 3 loads Sprite/HeadImage/Head_3;
                // ids of 100000 and above use headUrl instead.
                if (imageId < 100000)
                {
                    bool ret = false;
                    ///本地头像;

                    string spriteName = string.Format("Sprite/HeadImage/Head_{0}", imageId);

                    Sprite defaultHeadSp = null;
                    // A cache hit avoids loading the asset again; a freshly loaded sprite is
                    // cached under the same path so later calls hit.
                    if (SpriteCache.GetInstance().TryGetSprite(spriteName, out defaultHeadSp))
                    {
                        headSp.sprite = defaultHeadSp;
                        ret = true;
                    }
                    else
                    {
                        defaultHeadSp = Main.AssetsLodHelper.Instance().LoadAsset<Sprite>(spriteName);
                        if (null != defaultHeadSp)
                        {
                            headSp.sprite = defaultHeadSp;
                            SpriteCache.GetInstance().AddSprite(defaultHeadSp, spriteName);
                            ret = true;
                        }
                    }

                    // The built-in path completes synchronously: the callback runs before the
                    // method returns, with false if the asset was not found.
                    if (null != callback)
                    {
                        callback(headSp, ret);
                    }
                    return;
                }
                else
                {
                    // With no url there is nothing to download; the callback gets false and headSp
                    // keeps its current sprite.
                    if (string.IsNullOrEmpty(headUrl))
                    {
                        ///赋默认头像;
                        if (null != callback)
                        {
                            callback(headSp, false);
                        }

                        return;
                    }

                    //开始下载.
                    ImageLoader.Instance.SetAsyncImage(headUrl, headSp, fullPath, cacheName, callback);
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are logged here, and this handler does not call the callback.
                Gaple.TFDebugLog.Error(new object[] { "[", this.GetType(), "]:", "updateUserHeadImage", " exType:", e.GetType(), "exMsg:", e.Message });

            }
        }

        /// <summary>
        /// 异步更新普通图片
        /// </summary>
        /// <param name="node"></param>
        /// <param name="imageId"></param>
        /// <param name="imgUrl"></param>
        public void updateSpriteImage(Image node, int imageId, string imgUrl, string fullPath, string cacheName, string imgPrefix, LoadImgCallback callback = null)
        {
            try
            {
                // Null handling matches updateUserHeadImage: the callback gets false with a null
                // Image.
                if (null == node)
                {
                    if (null != callback)
                    {
                        callback(node, false);
                    }

                    return;
                }

                // 活动图片标签.
                if (imageId > 0)
                {
                    bool ret = false;
                    // Positive ids name a packaged sprite, e.g. prefix icon_ and id 5 give
                    // icon_5.png; zero or negative ids fall back to the url.
                    string spriteName = string.Format("{0}{1}.png", imgPrefix, imageId);

                    Sprite defaultSprite = null;
                    if (SpriteCache.GetInstance().TryGetSprite(spriteName, out defaultSprite))
                    {
                        node.sprite = defaultSprite;
                        ret = true;
                    }
                    else
                    {
                        defaultSprite = Main.AssetsLodHelper.Instance().LoadAsset<Sprite>(spriteName);
                        if (null != defaultSprite)
                        {
                            node.sprite = defaultSprite;
                            ret = true;
                            SpriteCache.GetInstance().AddSprite(defaultSprite, spriteName);
                        }
                    }

                    // Completes synchronously, with false when neither the cache nor the asset
                    // loader had the sprite.
                    if (null != callback)
                    {
                        callback(node, ret);
                    }

                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(imgUrl))
                    {
                        if (null != callback)
                        {
                            callback(node, false);
                        }

                        return;
                    }

                    // Unlike head images, this url is decoded before download; the four-argument
                    // CancelLoadImage decodes it the same way, so the loader sees the same key.
                    string newImgUrl = ObdaVel.Utils.UrlString.UrlDecode(imgUrl);
                   
                    //开始下载.
                    ImageLoader.Instance.SetAsyncImage(newImgUrl, node, fullPath, cacheName, callback);
                }
            }
            catch (System.Exception e)
            {
                Gaple.TFDebugLog.Error(new object[] { "[", this.GetType(), "]:", "updateUserHeadImage", " exType:", e.GetType(), "exMsg:", e.Message });

            }
        }

        /// <summary>
        /// Removes every pending entry for this node under any url, so its callbacks will not fire;
        /// a load already running still completes for other waiters.
        /// </summary>
        public void CancelLoadImage(Image node)
        {
            ImageLoadMgr.GetInstance().RemoveOneImageInfo(node);
        }

        /// <summary>
        /// Removes only the entry matching this node, url and derived cache key, so the caller must
        /// pass the same fullPath and cacheName used when loading.
        /// </summary>
        public void CancelLoadImage(Image node, string imgUrl, string fullPath, string cacheName)
        {
            string newImgUrl = ObdaVel.Utils.UrlString.UrlDecode(imgUrl);
            ImageLoader.Instance.CancelAsyncImage(newImgUrl, node, fullPath, cacheName);
        }

        /// <summary>
        /// 自适应重置图片尺寸，按宽度保持图片比例重新计算高度
        /// </summary>
        /// <param name="node"></param>
        public static void adaptImageSize(Image node)
        {
            // A missing node or sprite leaves the size unchanged.
            if (null == node || null == node.sprite)
                return;

            RectTransform rect = node.GetComponent<RectTransform>();
            float width = rect.sizeDelta.x;
            float height = rect.sizeDelta.y;
            // Only a rect with a positive size is adjusted, and its current width is kept.
            if (width <= 0 || height <= 0)
                return;

            //计算比例
            Texture2D tex = node.sprite.texture;
            // E.g. a 200x100 texture gives scale 2, so a width of 300 becomes a height of 150.
            float scale = (float)tex.width / (float)tex.height;
            height = width / scale;
            rect.sizeDelta = new Vector2(width, height);
        }
    }
}
