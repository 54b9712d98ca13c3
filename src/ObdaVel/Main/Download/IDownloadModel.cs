/*
 * Holds download progress for display: bytes received against the total, a speed string, messages,
 * a file count, and task group and task codes.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Main.Download
{
	public interface IDownloadModel
	{
		long BytesReceived{get;set;}
		long TotalBytesToReceive{get;set;}
		string speedValue{get;set;}
		string ExceptionMessage{get;set;}
		string DownloadFileMessage{get;set;}
		int DownloadFileCount{get;set;}
		int TaskGroupID{get;set;}
		int TaskCode{get;set;}
	}
}
