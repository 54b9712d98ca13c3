/*
 * Two bundle-loading events: one bundle finished, then all bundles complete.
 */
using UnityEngine;

namespace ObdaVel.Main
{
	public enum BundleEvent
	{
		EVENT_FINISH_LOAD_A_BUNDLE,
		ENENT_COMPLETE_LOAD_BUNDLE
	}
}
