/*
 * Shows help pages one at a time. Entering shows loading and requests help data; Refresh stores
 * the list it receives and draws the page given by the one-based page counter. Each redraw loads
 * that page's image, sets its text, syncs a row of page dots under tfPages, and shows the next and
 * previous buttons only where such a page exists. The page buttons step the counter and redraw
 * from the stored list; stepping past either end unloads the view.
 */
using Gaple.Table;
using System.Collections.Generic;
using ObdaVel.Pattern;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnerHelpView : ObdavelEventView
    {
        public Image goImgIcon = null;
        public Text goTextDesc = null;
        public Transform tfPages = null;
        public GameObject goNextPageBtn = null;
        public GameObject goLastPageBtn = null;
        public Image imgPageDot = null;
        /// <summary>
        /// Last list passed to Refresh; while it is null, either page button closes the view.
        /// </summary>
        List<DianmondWinnerHelpData> _data = null;

        /// <summary>
        /// One-based current page, so page 1 reads element 0.
        /// </summary>
        int page = 1;

        #region UNITY_YUNGA

        protected override void Start()
        {
            base.Start();
            this.OnEnter();
            page = 1;
        }

        #endregion

        public override void OnEnter()
        {
            base.OnEnter();
            this.ShowDataLoading();
            Singleton<DiamondWinnerHttpService>.Instance.RequestHelpDatas();
        }

        public void Refresh(List<DianmondWinnerHelpData> datas)
        {
            if (null == datas)
            {
                return;
            }
            _data = datas;

            // A page beyond the list leaves the view as drawn; for example, page 3 with two pages
            // returns here.
            if (page - 1 >= datas.Count)
            {
                return;
            }
            if (null != goImgIcon)
            {
                string url = datas[page - 1].m_imgurl;
                ImageHelper.Instance.updateSpriteImage(goImgIcon, 0, url,
                    string.Empty, url,
                    string.Empty, (Image img, bool ret) =>
                    {
                        if (ret)
                        {
                            ImageHelper.adaptImageSize(goImgIcon);
                        }
                        goImgIcon.gameObject.SetActive(ret);
                    });
            }
            if (null != goTextDesc)
            {
                goTextDesc.text = datas[page - 1].m_desc;
            }

            //refresh pages
            if (null != imgPageDot && null != tfPages)
            {              
                Image[] pageIconList = tfPages.GetComponentsInChildren<Image>(true);
                // Surplus dots left from an earlier, longer list are hidden, working back from the
                // end.
                if (pageIconList.Length > datas.Count)
                {
                    for (int i = pageIconList.Length - 1; i >= datas.Count; i--)
                    {
                        pageIconList[i].gameObject.SetActive(false);
                    }
                }

                for (int i = 0; i < datas.Count; i++)
                {
                    Image toCreateChild = null;
                    // Missing dots are cloned from imgPageDot under tfPages with their local
                    // transform reset, so they sit in the parent's layout.
                    if (i >= pageIconList.Length)
                    {
                        toCreateChild = Instantiate(imgPageDot);
                        //set child info
                        toCreateChild.transform.SetParent(tfPages);
                        toCreateChild.transform.localPosition = Vector3.zero;
                        toCreateChild.transform.localEulerAngles = Vector3.zero;
                        toCreateChild.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        toCreateChild = pageIconList[i];
                    }

                    toCreateChild.gameObject.SetActive(true);

                    // Dot i stands for page i + 1; the current page's dot gets the lighter color
                    // and the rest get the darker one.
                    if (i + 1 == page)
                    {
                        toCreateChild.color = CommonTool.HexToColor("884c4b");
                    }
                    else
                    {
                        toCreateChild.color = CommonTool.HexToColor("290402");
                    }
                }
            }

            // With 3 pages, page 1 shows only Next and page 3 shows only Last.
            this.ShowNextPageBtn(page < datas.Count);
            this.ShowLastPageBtn(page > 1);
        }

        public void ShowNextPageBtn(bool bShow)
        {
            if (null == goNextPageBtn)
            {
                return;
            }
            goNextPageBtn.SetActive(bShow);
        }

        public void ShowLastPageBtn(bool bShow)
        {
            if (null == goLastPageBtn)
            {
                return;
            }
            goLastPageBtn.SetActive(bShow);
        }

        public void OnClickLastPageBtnCallBack()
        {
            if (null == _data)
            {
                this.OnCloseBtnCallback();
                return;
            }
            page--;

            // Stepping below page 1 closes the view instead of redrawing.
            if (page < 1)
            {
                this.OnCloseBtnCallback();
            }
            else
            {
                this.Refresh(_data);
            }
        }

        public void OnClickNextPageBtnCallBack()
        {
            if (null == _data)
            {
                this.OnCloseBtnCallback();
                return;
            }
            page++;

            // Stepping past the last page closes the view, for example Next on page 3 of 3.
            if (page > _data.Count)
            {
                this.OnCloseBtnCallback();
            }
            else
            {
                this.Refresh(_data);
            }
        }

        public void OnCloseBtnCallback()
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(gameObject);
        }
    }
}
