/*
 * Shared static settings: asset bundle names, a bundle file suffix, a Lua scripts folder name,
 * names of version, update-list, prefab map and build map files, a string length limit, a
 * wizard-finished flag and a list of host names. Every field is public static and none is const or
 * readonly. Any code can therefore reassign a value at runtime, and the new value is seen by all
 * readers for the rest of the process.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObdaVel.Main {
    //app const, not modify every time
    public class AppConst 
    {
		/// <summary>
		/// Holds the number 256; it applies only where other code reads this field.
		/// </summary>
		public static int iStringMaxLength = 256;

		/// <summary>
		/// Folder name under which asset bundles are saved.
		/// </summary>
		public static string strAssetBundlesSaveDirectory = "AB";

        public static string strLuaOnlyNameReplaceFlag = "@";

        /// <summary>
        /// Folder name for Lua script files, separate from the Lua bundle name below.
        /// </summary>
        public static string strLuaScriptsDirectoryName = "ScriptsOfLua";

		/// <summary>
		/// The bundle names from here to the texture entries are plain lowercase strings, each used
		/// as a key on its own.
		/// </summary>
		public static string strAudioBundleName = "audio";
		public static string strAnimationBundleName = "animation";
		public static string strShaderBundleName = "shaders";
		public static string strMaterialBundleName = "material";

		/// <summary>
		/// The Lua scripts bundle is named "uiconfig", not after Lua.
		/// </summary>
		public static string strLuaScriptsBundleName = "uiconfig";

		public static string strEffectBundleName = "effect";

		public static string strFontBundleName = "uifont";

		/// <summary>
		/// Common UI widgets and UI sprites are kept in two separate bundles.
		/// </summary>
		public static string strUIBundleName4Common = "uicommon";
		public static string strUIBundleName4Sprite = "uisprite";

		public static string strUIBundleName4Gaple = "uigaple";

		/// <summary>
		/// Rummy and its guidance scene have separate UI bundles.
		/// </summary>
		public static string strUIBundleName4Rummy = "uirummy";
        public static string strUIBundleName4RummyGuidance = "uirummyguidance";

		public static string strUIBundleName4Lobby = "uilobby";

		public static string strUIBundleName4Login = "uilogin";

		public static string strUIBundleName4Main = "uimain";

		public static string strUIBundleName4HotUpdate = "uihotupdate";

		public static string strTextureBundleName = "texture";

		/// <summary>
		/// Texture bundles are split into a general one and one per UI area: common, Gaple and
		/// Rummy.
		/// </summary>
		public static string strTextureOfUICommonBundleName = "uitexturecommon";

        public static string strTextureOfUIGapleBundleName = "uitexturegaple";

        public static string strTextureOfUIRummyBundleName = "uitexturerummy";

		/// <summary>
		/// Suffix for bundle file names; for example "audio" followed by this suffix gives
		/// "audio.unity3d".
		/// </summary>
		public static string strBundleSuffixName = ".unity3d";


		/// <summary>
		/// 本地版本号文本名
		/// </summary>
		public static string strLocalVersionName = "LocalVersion.txt";

		/// <summary>
		/// 文件列表名
		/// </summary>
		public static string strFileUpdateList = "fileUpdateList.txt";

		/// <summary>
		/// Prefab表
		/// </summary>
		public static string strPrefabMap = "update_prefab_map.xml";

		/// <summary>
		/// Native Prefab表
		/// </summary>
		public static string strNativePrefabMap = "native_prefab_map.xml";

        /// <summary>
        /// Build表
        /// </summary>
        public static string strBuildMap = "build_map.xml";

        /// <summary>
        /// 新手引导是否完成
        /// </summary>
        public static bool bIsWizardFinished = false;

		/// <summary>
		/// DNS测速IP
		/// </summary>
		public static List<string> DomainNames = new List<string>() { "www.google.com", "8.8.8.8", "8.8.4.4" };
    }
}
