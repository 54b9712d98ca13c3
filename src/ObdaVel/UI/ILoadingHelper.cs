/*
 * Declares the loading helper's Init, plus two common UI delegates: one highlights a GameObject,
 * the other reports a tab index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.UI
{
    public interface ILoadingHelper
    {
        void Init();
    }

    #region 使用较频繁的委托

    public delegate void HighlightHandler(GameObject obj, bool value);

    public delegate void TabCallback(int index);

    #endregion
}
