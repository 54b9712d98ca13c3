/*
 * This keeps a static name-to-record map of asset-bundle file entries, each record holding a name,
 * a path and a bundle path. Init registers one entry for the Lua scripts under the "uiconfig"
 * bundle path.
 */
using System;
using System.Collections.Generic;

namespace ObdaVel.Main.ResourceMgr
{
    class AssetsBundleFileIndexOf
    {
        public string m_strName = string.Empty;
        public string m_strPath = string.Empty;
        public string m_strABPath = string.Empty;
    }

    class ResourceMgr : ObdaVel.Pattern.Singleton<ResourceMgr>
    {
        public static void Init()
        {
            AssetsBundleFileIndexOf fileOfLua = new AssetsBundleFileIndexOf();
            fileOfLua.m_strName = "LuaScripts";
            fileOfLua.m_strPath = String.Empty; 
            fileOfLua.m_strABPath = "uiconfig";
            // Dictionary.Add throws ArgumentException if Init runs twice, because the key already
            // exists.
            dicOfABRes.Add("LuaScripts", fileOfLua);
        }


        public static string LoadTextFile(string strFullPath)
        {
            string txtContent = string.Empty;

            return txtContent;
        }
        static Dictionary<string, AssetsBundleFileIndexOf> dicOfABRes = new Dictionary<string, AssetsBundleFileIndexOf>();
    }
}
