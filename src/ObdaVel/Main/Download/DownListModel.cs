/*
 * Holds one downloadable package entry read from the version response: version, name, checksum and
 * URL.
 */
namespace ObdaVel.Main.Download
{
	public class DownListModel
	{
		public DownListModel ()
		{
		}
		public string ZipVersion { get; set;}
		public string PackageName{ get; set;}
		public string Md5String { get; set;}
		public string PackageUrl { get; set;}
	}
}
