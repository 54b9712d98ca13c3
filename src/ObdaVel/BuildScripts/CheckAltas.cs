/*
 * Counts how many sprite atlases the UI Images under this object draw from, and logs the result.
 * Update reruns the scan when StartCheck is set or the limit field changes. The scan groups images
 * by atlas name and raises the limit to 3 when both Common and Common_BG are used. It then logs
 * each atlas with the paths of its images, as errors when the limit is exceeded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObdaVel.BuildScripts
{
    /// <summary>
    /// Records one image found in an atlas: its path from the checked root, and the object itself,
    /// which is passed to the log as context.
    /// </summary>
    class ImageInfo
    {
        public string strPath;
        public GameObject obj;
    }

    public class CheckAltas : MonoBehaviour
    {
        /// <summary>
        /// Maps each atlas name to the images that use it, and is cleared before every scan.
        /// </summary>
        private Dictionary<string, List<ImageInfo>> dicSpritePackTexture = new Dictionary<string, List<ImageInfo>>();

        /// <summary>
        /// 图集限制数
        /// </summary>
        public int AtlasCountLimit = 2;

        // 检查开关
        public bool StartCheck = true;

        /// <summary>
        /// Holds the limit the last scan ran with.
        /// </summary>
        private int _recordAtlasCountLimit = 0;

        void Update()
        {
            // The scan itself sets AtlasCountLimit to 2 or 3. When that differs from the recorded
            // value, the next frame scans once more, and a value typed into the field is replaced
            // the same way.
            if (StartCheck || _recordAtlasCountLimit != AtlasCountLimit)
            {
                StartCheck = false;
                _recordAtlasCountLimit = AtlasCountLimit;

                dicSpritePackTexture.Clear();

                // Passing true includes inactive children, and the root's own Image if it has one.
                Image[] imgs = this.gameObject.GetComponentsInChildren<Image>(true);
                _checkAtlas(imgs);
            }
        }

        private void _checkAtlas(Image[] imgs)
        {
            for (int i = 0; i < imgs.Length; i++)
            {
                if (imgs[i].sprite != null && imgs[i].sprite.texture != null)
                {
                    // Only textures whose text before the first dash is SpriteAtlasTexture are
                    // counted. The second dash-separated part, cut at any '(' and trimmed, is the
                    // atlas name, so 'Common (x)' gives Common.
                    string[] strInfos = imgs[i].sprite.texture.ToString().Split('-');

                    // 是图集，再记录
                    if (strInfos[0] == "SpriteAtlasTexture")
                    {
                        string cAttlasName = strInfos[1];
                        string[] strInfos1 = strInfos[1].Split('(');
                        if (strInfos1.Length > 1)
                        {
                            cAttlasName = strInfos1[0].Trim();
                        }

                        List<ImageInfo> lstImgInfo = null;
                        if (!dicSpritePackTexture.TryGetValue(cAttlasName, out lstImgInfo))
                        {
                            lstImgInfo = new List<ImageInfo>();
                            dicSpritePackTexture.Add(cAttlasName, lstImgInfo);
                        }

                        ImageInfo cImageInfo = new ImageInfo();
                        cImageInfo.strPath = _genFullPath(imgs[i].gameObject.transform, this.gameObject.transform);
                        cImageInfo.obj = imgs[i].transform.gameObject;
                        lstImgInfo.Add(cImageInfo);
                    }
                }
            }


            Debug.Log(this.gameObject.name + "的图集检查结果如下:", this.gameObject);
            // 如果有公用背景图集存在，则单独计入一种图集
            if (dicSpritePackTexture.ContainsKey("Common") &&
                dicSpritePackTexture.ContainsKey("Common_BG"))
            {
                // When both shared atlases are present, one extra atlas is allowed.
                AtlasCountLimit = 3;
            }
            else
            {
                AtlasCountLimit = 2;
            }

            if (dicSpritePackTexture.Count > AtlasCountLimit)
            {
                Debug.LogError(string.Format("图集数限制{0}，拥有{1}", AtlasCountLimit, dicSpritePackTexture.Count));
            }
            else
            {
                Debug.Log(string.Format("图集数限制{0}，拥有{1}", AtlasCountLimit, dicSpritePackTexture.Count));
            }

            System.Collections.IDictionaryEnumerator enumDicSprite = dicSpritePackTexture.GetEnumerator();
            while (enumDicSprite.MoveNext())
            {
                // Each atlas header and image line is logged as an error when the limit is
                // exceeded, and as a normal log otherwise.
                if (dicSpritePackTexture.Count > AtlasCountLimit)
                {
                    Debug.LogError(string.Format("{0}atlas: ({1}) contain images:", 256, enumDicSprite.Key.ToString()));
                }
                else
                {
                    Debug.Log(string.Format("{0}atlas: ({1}) contain images:", 256, enumDicSprite.Key.ToString()));
                }

                List<ImageInfo> lstImgPath = enumDicSprite.Value as List<ImageInfo>;
                for (int i = 0; i < lstImgPath.Count; i++)
                {
                    if (dicSpritePackTexture.Count > AtlasCountLimit)
                    {
                        Debug.LogError("          " + lstImgPath[i].strPath, lstImgPath[i].obj);
                    }
                    else
                    {
                        Debug.Log("          " + lstImgPath[i].strPath, lstImgPath[i].obj);
                    }

                }
            }
        }

        private string _genFullPath(Transform _target, Transform _root)
        {
            // Builds the path by walking parents up to _root, so an Icon at Panel/Bg/Icon under
            // Panel gives Panel/Bg/Icon. The target must be _root or below it, which holds for
            // images found by GetComponentsInChildren.
            string path = _target.name;

            if (_target == _root)
                return path;
            do
            {
                path = _target.parent.name + "/" + path;
                _target = _target.parent;
            }
            while (_target != _root);
            return path;
        }
    }
}
