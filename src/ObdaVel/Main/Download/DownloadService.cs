/*
 * Requests the version check over HTTP, parses the JSON reply into the injected
 * IServiceVersionModel and its update tips, then dispatches EVENT_VERSION_RESPONSE on the context
 * dispatcher. Request starts the call with a 10-second timeout, and onRequestResponseCallBack
 * fills the model. When the response is not a success, only Flag and the domain name are set
 * before the event fires. Retcodes 0 and 2 stop after the tip text; any other code also reads the
 * store link, domain list, download URL and package list, summing the package sizes into the tip
 * size. CommitError separately sends a feedback request built from an error type, version and
 * package name.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using ObdaVel.Http;
using ObdaVel.Json;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;

namespace ObdaVel.Main.Download
{
	public class DownloadService : IDownloadService
	{
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView  { get; set;} = null;

		[Inject]
		public IEventDispatcher dispatcher  { get; set;} = null;

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher g_dispatcher  { get; set;} = null;

		private float delayTime = 0;
		[Inject]
		public IServiceVersionModel versionModel  { get; set;} = null;


		public DownloadService ()
		{
		}

		private Dictionary<string,Ping> pingMap = new Dictionary<string, Ping> ();
		private float pingTime = 100;
		private string pingUrl = string.Empty;
		private int pingTimeOut = 1;

		#region  error

		/// <summary>
		/// Formats the three arguments into the feedback query string and sends the request with a
		/// 15-second connect timeout. The reply is handled by onCommitErrorCallBack.
		/// </summary>
		public void CommitError(int errorType,string version,string packageName)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("http://d.updates.example/ugaple.php?act=feedback&type={0}&version={1}&package={2}",errorType,version,packageName);
			string strUrl = sb.ToString();
			Uri uri = new Uri(strUrl);
			BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(uri, onCommitErrorCallBack);
			TimeSpan timeOut = new TimeSpan(0,0,0,15,0);  //超时时间为15s
			request.ConnectTimeout = timeOut;
			request.Send();
		}

		/// <summary>
		/// The parsed JSON is not stored. Any exception, including one raised by a null response,
		/// is logged here and does not propagate.
		/// </summary>
		private void onCommitErrorCallBack(BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse response)
		{
			try{
				string result = response.DataAsText;
				JsonData jsons = JsonMapper.ToObject(result);
				string strLog = string.Empty;
			}
			catch(Exception e)
			{
				TFDebugLog.Error("commit error Exception==",e.Message);
			}
		}
		#endregion
		/// <summary>
		/// Starts the version request through HttpClientHelper. The 10-second timeout is applied
		/// only when a send unit is returned.
		/// </summary>
		public void Request(string url)
		{
			HttpSentUnit sentUnit = HttpClientHelper.RequestS("DownloadService",url,string.Empty,string.Empty,onRequestResponseCallBack);
			if(sentUnit != null)
			{
				sentUnit.TimeoutSeconds = 10F;
			}
		}

		private void onRequestResponseCallBack(HttpResponseData responseData)
		{
			// The domain name is set before the flag check, so a failed response still leaves this
			// fallback domain in the model.
			versionModel.currentDomainName = "d.updates.example";
			versionModel.Flag = responseData.flag;
			// On a non-success flag the same event still fires, so listeners must check
			// versionModel.Flag before relying on any parsed fields.
			if(responseData.flag != HttpRespCode.SUCCESS)
			{
				g_dispatcher.Dispatch(DownloadEvent.EVENT_VERSION_RESPONSE, "EVENT_VERSION_RESPONSE");
				return;
			}
			
			JsonData retJsons = JsonMapper.ToObject(responseData.responseBody);
			string key = string.Empty;
			key = "retCode";
			// Each lookup passes its own default, 0 for integers and an empty string for text, for
			// use when the key is absent.
			versionModel.RetCode = JsonHelper.GetIntFromObj(retJsons,key,0);
			key = "version";
			versionModel.NewestVersion = JsonHelper.GetStringFromObj(retJsons,key,string.Empty);
			key = "downloadType";
			versionModel.downType = JsonHelper.GetIntFromObj(retJsons,key,0);
			key = "allowVersion";
			versionModel.AllowVersion = JsonHelper.GetStringFromObj(retJsons, key, string.Empty);
			key = "versionContent";
			JsonData versionContents = JsonHelper.GetJsonObjectFromObj(retJsons,key,null);
			key = "add_function";
			// When versionContents is null, GetStringListFromObj returns null, which leaves
			// TextContentList null.
			List<string> contents = GetStringListFromObj(versionContents,key, null);
			versionModel.updateTipsModel.TextContentList = contents;
			// TextSize starts as "0" and is overwritten with the summed package size only on the
			// update path below.
			versionModel.updateTipsModel.TextSize = "0";
			versionModel.updateTipsModel.TextVersion = versionModel.NewestVersion;
			//无需更新不需要往下走
			if(versionModel.RetCode == 0 || versionModel.RetCode == 2)
			{
				g_dispatcher.Dispatch(DownloadEvent.EVENT_VERSION_RESPONSE, "EVENT_VERSION_RESPONSE");
			}
			else
			{
				// Every RetCode other than 0 or 2 reaches this branch and reads the full update
				// data.
				key = "googleStore";
				versionModel.GoogleStore = JsonHelper.GetStringFromObj(retJsons,key,string.Empty);
				// An empty store value is replaced with a fixed fallback address.
				if(versionModel.GoogleStore.Length == 0)
				{
					versionModel.GoogleStore = "https://www.baidu.com/";
				}

				key = "urls";
				versionModel.domainNameUrls = GetStringListFromObj(retJsons,key,null);

				// The first entry in urls becomes the current domain. With no list, or an empty
				// one, the default set earlier remains.
				if(versionModel.domainNameUrls != null && versionModel.domainNameUrls.Count > 0)
				{
					versionModel.currentDomainName = versionModel.domainNameUrls[0];
				}

				key = "constitute";
				versionModel.constitute = JsonHelper.GetStringFromObj(retJsons,key,string.Empty);
				key = "downUrl";
				versionModel.DownloadUrl = JsonHelper.GetStringFromObj(retJsons,key,string.Empty);

				Int64 total = 0;
				key = "list";
				// A missing list becomes an empty one, so on this path DownListModel is never null
				// and TextSize ends as "0".
				List<JsonData> downLoadLists = JsonHelper.GetListFromObj(retJsons,key,null) ?? new List<JsonData>();
				List<DownListModel> downList = new List<DownListModel>();
				foreach (JsonData onedata in downLoadLists)
				{
					DownListModel model = new DownListModel();
					string key1 = string.Empty;
					key1 = "version";
					model.ZipVersion = JsonHelper.GetStringFromObj(onedata,key1,string.Empty);
					key1 = "packageName";
					model.PackageName = JsonHelper.GetStringFromObj(onedata,key1,string.Empty);
					key1 = "md5";
					model.Md5String = JsonHelper.GetStringFromObj(onedata,key1,string.Empty);
					key1 = "packageUrl";
					model.PackageUrl = JsonHelper.GetStringFromObj(onedata,key1,string.Empty);
					key1 = "size";
					// The size only feeds the 64-bit total and is not kept on the entry. For
					// example, packages of sizes 1200 and 800 give TextSize "2000".
					int itemSize = JsonHelper.GetIntFromObj(onedata,key1,0);
					total = total + itemSize;
					downList.Add(model);
				}
				versionModel.DownListModel = downList;
				versionModel.updateTipsModel.TextSize = total.ToString();
				g_dispatcher.Dispatch(DownloadEvent.EVENT_VERSION_RESPONSE, "EVENT_VERSION_RESPONSE");
			}

		}

		/// <summary>
		/// Converts the JSON array under key into strings by calling ToString on each element. A
		/// null object, missing key, null value or non-array value returns defaultValue instead.
		/// </summary>
		private List<string> GetStringListFromObj(JsonData data, string key, List<string> defaultValue = null)
		{
			if(data != null && data.Keys.Contains(key) && data[key] != null &&
				data[key].IsArray)
			{
				List<string> retlist = new List<string>();
				for(int i=0;i< data[key].Count;i++)
				{
					retlist.Add(data[key][i].ToString());
				}
				return retlist;
			}
			return defaultValue;
		}


	}
}
