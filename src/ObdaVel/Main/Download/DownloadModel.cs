/*
 * Holds download progress values: bytes received against the total, speed and message text, file
 * count and task numbers. The numeric fields start at zero.
 */
namespace ObdaVel.Main.Download
{
	public class DownloadModel : IDownloadModel
	{
		public long BytesReceived  { get; set;} = 0;
		public long TotalBytesToReceive  { get; set;} = 0;
		public string speedValue { get; set;}
		public string ExceptionMessage { get; set;}
		public string DownloadFileMessage { get; set;}
		public int DownloadFileCount  { get; set;} = 0;
		public int TaskGroupID  { get; set;} = 0;
		public int TaskCode  { get; set;} = 0;
		public DownloadModel ()
		{
			
		}
	}
}
