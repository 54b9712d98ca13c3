/*
 * Holds the parsed version-check result shared through injection: response flag, retcode, version
 * strings, store link, download URL, package list, download type, domain list and the injected
 * update tips model.
 */
using System.Collections.Generic;
using ObdaVel.Http;
using strange.extensions.context.impl;

namespace ObdaVel.Main.Download
{
	public class ServiceVersionModel : IServiceVersionModel
	{
		public ServiceVersionModel ()
		{
		}
		public HttpRespCode Flag { get; set;} = 0;
		public int RetCode { get; set;} = 0;
		public string GoogleStore { get; set;}
		public string NewestVersion { get; set;}
		public string AllowVersion  { get; set;}
		[Inject]
		public IUpdateTipsModel updateTipsModel { get; set;}
		public string DownloadUrl { get; set;}
		public List<DownListModel> DownListModel  { get; set;} = null;
		public int downType  { get; set;} = 0;
		public List<string> domainNameUrls { get; set;} = null;
		public string currentDomainName { get; set;}
		public string constitute { get; set;}
	}
}
