/*
 * Picks one of three AssetBundle load paths: a file, in-memory bytes, or an asynchronous file
 * load.
 */
namespace ObdaVel.Main
{
	// AssetBundle 的加载方式
	public enum BundleLoadType
	{
		LoadFromFile,
		LoadFromMemory,
		LoadFromFileAsync,
	}
}
