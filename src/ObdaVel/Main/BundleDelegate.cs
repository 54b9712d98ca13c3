/*
 * Callback types for bundle loading: one for completion, one per loaded object, one per bundle
 * name.
 */
using UnityEngine;

namespace ObdaVel.Main
{
	public delegate void CompleteBundleDelegate();
	
    public delegate void BundleDelegate<T>(T tObject);
    
	public delegate void BundleDelegate(string bundleName);
}
