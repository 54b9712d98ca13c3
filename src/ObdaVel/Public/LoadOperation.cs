/*
 * Wraps asynchronous asset loads as IEnumerator objects, so a Unity coroutine can yield on them
 * until IsDone reports true. AssetLoadOperation needs Update to be called repeatedly. Each call
 * requests the bundle if it is not loaded, and once it is loaded, starts the asset request.
 * ManifestLoadOperation also stores the loaded manifest in AssetBundleManager once its request
 * finishes.
 */
using UnityEngine;
using System.Collections;

namespace ObdaVel.Public
{
  public  abstract class LoadOperation : IEnumerator
  {
    protected LoadOperation() { }
    public abstract bool Update();
    public abstract bool IsDone();

    public object Current
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// A yielding coroutine keeps waiting while this returns true. Current is always null.
    /// </summary>
    public bool MoveNext()
    {
      return !IsDone();
    }

    public void Reset()
    {
    }
  }

  public class AssetLoadOperation : LoadOperation
  {
    protected BundleInfo m_BundleInfo;
    protected string m_AssetName;
    protected AssetBundleRequest m_Request = null;

    public AssetLoadOperation(BundleInfo bundle, string asset)
    {
      m_BundleInfo = bundle;
      m_AssetName = asset;
    }

    public T GetAsset<T>() where T : UnityEngine.Object
    {
      if (IsDone())
        return m_Request.asset as T;
      else
        return null;
    }


    public override bool IsDone()
    {
      return m_Request != null && m_Request.isDone;
    }

    /// <summary>
    /// Returns true until the asset request has been started, meaning Update still has work to do.
    /// The bundle load is requested only when the bundle is neither loaded nor already loading.
    /// </summary>
    public override bool Update()
    {
      if (null != m_Request)
      {
        return false;
      }

      AssetBundle assetBundle;
      if (AssetBundleManager.GetLoadedBundle(m_BundleInfo.name, out assetBundle) && assetBundle != null)
      { 
        m_Request = assetBundle.LoadAssetAsync(m_AssetName);
        return false;
      }
      else if (!AssetBundleManager.IsInLoadBundle(m_BundleInfo.name))
      {
        AssetBundleManager.LoadBundleAsync(m_BundleInfo, null);
      }
      return true;
    }

  }
  class ManifestLoadOperation : AssetLoadOperation
  {
    public ManifestLoadOperation(BundleInfo bundle, string asset) : base(bundle, asset)
    {

    }

    public override bool IsDone()
    {
      bool ret = m_Request != null && m_Request.isDone;
      if (ret)
      {
        // Runs on every IsDone check that finds the request finished, so the same manifest is
        // stored again each time.
        AssetBundleManager.m_AssetBundleManifest = m_Request.asset as AssetBundleManifest;
      }
      return ret;
    }
  }

  public  class BundleInfo
  {
    public string name;
    public string path;
  }
}
