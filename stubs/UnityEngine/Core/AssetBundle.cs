// Stand-in for UnityEngine (engine not available here): asset bundles as a folder (or an opaque file) on disk.
// A folder bundle's assets are its files: "X.prefab" is read from "X.prefab.txt" (prefab text format, see Resources),
// a TextAsset from the file itself; anything else, and everything in a file bundle, is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly HashSet<string> s_Open = new HashSet<string>();
        string m_Path;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            var full = Path.GetFullPath(path);
            if (!File.Exists(full) && !Directory.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (s_Open.Contains(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            s_Open.Add(full);
            return new AssetBundle { m_Path = full, name = Path.GetFileName(full) };
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var req = new AssetBundleCreateRequest();
            req.CompleteNextFrame(() => req.m_Bundle = LoadFromFile(path));
            return req;
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) return null;
            var rel = name.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 7) : name;
            var o = Resources.Cached(m_Assets, m_Path, rel, type);
            if (o is AssetBundleManifest m) m.m_Dir = Path.GetDirectoryName(m_Path);
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var req = new AssetBundleRequest();
            req.CompleteNextFrame(() => req.m_Asset = LoadAsset(name, type));
            return req;
        }
        public T[] LoadAllAssets<T>() where T : Object
        {
            return GetAllAssetNames().Select(n => LoadAsset(n, typeof(T)) as T).Where(a => a != null).ToArray();
        }
        public string[] GetAllAssetNames()
        {
            if (!Directory.Exists(m_Path)) return new string[0];
            return Directory.GetFiles(m_Path, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(m_Path.Length).TrimStart('/', '\\').Replace('\\', '/'))
                .Select(f => f.EndsWith(".prefab.txt") ? f.Substring(0, f.Length - 4) : f)
                .Select(f => f.ToLowerInvariant()).ToArray();
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Open.Remove(m_Path);
            if (unloadAllLoadedObjects) foreach (var a in m_Assets.Values) EngineLoop.DestroyNow(a);
            m_Assets.Clear();
            m_Destroyed = true;
        }
    }

    public class AssetBundleManifest : Object
    {
        internal string m_Dir;
        // The hash of the named bundle file next to the manifest's bundle (all zero when there is none).
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            var f = m_Dir == null ? null : Path.Combine(m_Dir, assetBundleName);
            if (f == null || !File.Exists(f)) return new Hash128();
            using (var md5 = MD5.Create()) return new Hash128(md5.ComputeHash(File.ReadAllBytes(f)));
        }
        // The bundles the named bundle needs: the bundles here carry no dependency data, so none.
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
    }

    public struct Hash128
    {
        readonly byte[] m_Bytes;
        internal Hash128(byte[] bytes) { m_Bytes = bytes; }
        public override string ToString() { return m_Bytes == null ? new string('0', 32) : string.Concat(m_Bytes.Select(b => b.ToString("x2"))); }
    }
}
