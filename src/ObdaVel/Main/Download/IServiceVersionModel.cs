/*
 * Holds what a version check produced: a response flag and status code, store availability, the
 * newest and allowed versions, a download URL and list, a download type, candidate domains with
 * the current one, and the update-tip model.
 */
using System.Collections.Generic;
using strange.extensions.mediation.api;
using ObdaVel.Http;
using UnityEngine;

namespace ObdaVel.Main.Download
{
    public interface IServiceVersionModel
    {
        /// <summary>
        /// 是否请求到正确的版本号
        /// </summary>
        HttpRespCode Flag { get; set; }

        /// <summary>
        /// 服务器返回的状态码
        /// </summary>
        int RetCode { get; set; }
        
        /// <summary>
        /// 谷歌商店是否可用
        /// </summary>
        string GoogleStore { set; get; }
        
        /// <summary>
        /// 最新版本号
        /// </summary>
        string NewestVersion { set; get; }
                
        /// <summary>
        /// 允许下载的版本号
        /// </summary>
        string AllowVersion { set; get; }
        
        /// <summary>
        /// 更新弹窗图片地址
        /// </summary>
        [Inject]
        IUpdateTipsModel updateTipsModel { set; get; }
        
        /// <summary>
        /// 下载地址
        /// </summary>
        string  DownloadUrl { get; set; }
        
        List<DownListModel> DownListModel { get;set;}
        
        /// <summary>
        /// downType is a plain int, so nothing here limits its values; every reader and writer must
        /// agree on them.
        /// </summary>
        int downType { get; set; }
        
        List<string> domainNameUrls { get; set; }
        
        string currentDomainName { get; set; }
        
        string constitute { get; set; }


    }
}
