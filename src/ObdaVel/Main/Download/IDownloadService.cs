/*
 * Requests a URL, reports errors with a version and package name, and exposes an event dispatcher.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Main.Download
{
	public interface IDownloadService
	{
		void CommitError(int errorType, string version, string packageName);

		void Request(string url);

		IEventDispatcher dispatcher{get;set;}
	}
}
