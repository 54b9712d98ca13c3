/*
 * Holds the local and newest version info, with access and newest flags kept separately for the
 * APK and for resources.
 */
namespace ObdaVel.Main.Download
{
	//检查本地资源是否发生变化
	public interface INativeResCheckModel
	{
		string LocalVersionPath{get;set;}
        string LocalVersion{get;set;}
        int localApkVersion{get;set;}				// 本地的apk版本
		string NewestVersion{get;set;}

		bool ApkAccess{get;set;}
		bool ApkNewest{get;set;}

		bool ResAccsee{get;set;}
		bool ResNewest{get;set;}
	}
}
