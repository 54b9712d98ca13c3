/*
 * Loads typed Unity assets by file name, optionally from a named bundle, and unloads bundles;
 * isThorough defaults to false.
 */
using UnityEngine;

namespace ObdaVel.Main {
    public interface IAssetsLodHelper {
        T LoadAsset<T>(string fileName) where T : Object;
        T LoadAsset<T>(string abName, string fileName) where T : Object;
        void UnloadAssetBundle(string abName, bool isThorough = false);
    }


}
