/*
 * Spawns card UI and hand-group tip objects from the "PokerPool" pool, resets their local
 * transform when a parent is given, and despawns them back under the pool root. CreateCardUI
 * spawns the big or small card prefab, resets it and its direct children, strips Canvas components
 * from the card root and its face and joker parts, then fills it through
 * PokerScripts.UpdatePokerInfo. Card objects return through DestroyCardUI and tips through
 * DestroyPokerGroupTip. Both CreateCardModel overloads return null.
 */
using System;
using ObdaVel.Poker_Card.Rummy;
using UnityEngine;
using PathologicalGames;
using Gaple;

namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// Singleton factory for card UI taken from the "PokerPool" pool; the instances it returns must
    /// be given back through DestroyCardUI so the pool stays consistent.
    /// </summary>
    public class PokerFactory : UnityEngine.Object
    {
        /// <summary>
        /// Built once when the type loads, through the protected constructor; callers share this
        /// one instance.
        /// </summary>
        public static readonly PokerFactory Instance = new PokerFactory();

        private GameObject goBigPokerUI;
        private GameObject goSmallPokerUI;

		#region create poker
		/// <summary>
		/// Protected, so outside code can only make more instances by subclassing.
		/// </summary>
		protected PokerFactory()
		{

		}
		#endregion


		public GameObject CreateCardModel(int Up, int Down)
		{
		    return null;
		}

		public GameObject CreateCardModel(Poker p)
		{
		    return null;
		}


        /// <summary>
        /// Returns null for a null poker, a failed spawn or a missing PokerScripts. Any
        /// cardProperty other than BIG or SMALL leaves obj_poker null.
        /// </summary>
        public GameObject CreateCardUI(Poker m_poker, Transform tfParent = null, CardProperty cardProperty = CardProperty.BIG_CARD)
        {
            if (null == m_poker)
            {
                TFDebugLog.Error("CreateCardUI:poker is null");
                return null;
            }

            GameObject obj_poker = null;
			if (CardProperty.BIG_CARD == cardProperty)
			{
                // Spawning with tfParent parents the instance at once; a reused instance can keep
                // its earlier transform, which is why the reset below exists.
                Transform tfPokerUI = PoolManager.Pools["PokerPool"].Spawn("PokerUI", tfParent);

                if (null == tfPokerUI)
                {
                    TFDebugLog.Error("PokerFactory:CreateCardUI,PokerUI is null");
                    return null;
                }

                obj_poker = tfPokerUI.gameObject;
                // The instance is renamed to its prefab key on every spawn, so lookups by name see
                // the same name for reused objects.
                obj_poker.name = "PokerUI";
			}
			else if (CardProperty.SMALL_CARD == cardProperty)
			{
				Transform tfPokerUI = PoolManager.Pools["PokerPool"].Spawn("SmallPokerUI", tfParent);

                if (null == tfPokerUI)
                {
                    TFDebugLog.Error("PokerFactory:CreateCardUI,SmallPokerUI is null");
                    return null;
                }

                obj_poker = tfPokerUI.gameObject;						
                obj_poker.name = "SmallPokerUI";
			}

            //规整化对象数据
            if (null != tfParent)
            {
                // Runs only with a parent; without one the object keeps whatever transform it had.
                // The loop resets direct children only, not deeper descendants.
                obj_poker.transform.localPosition = Vector3.zero;
                obj_poker.transform.localEulerAngles = Vector3.zero;
                obj_poker.transform.localScale = Vector3.one;

                for (int i = 0; i < obj_poker.transform.childCount; ++i)
                {
                    Transform ftChild = obj_poker.transform.GetChild(i);
                    ftChild.localPosition = Vector3.zero;
                    ftChild.localEulerAngles = Vector3.zero;
                    ftChild.localScale = Vector3.one;
                }
            }

            // PokerScripts supplies the face and joker objects whose Canvas components are removed
            // next.
            PokerScripts ps = obj_poker.GetComponent<PokerScripts>();
            if (null == ps)
            {
                return null;
            }

            // Nested Canvas components are removed immediately so the card renders inside its
            // parent canvas before UpdatePokerInfo runs.
            RemoveCanvas(ps.goPokerFace);
            RemoveCanvas(obj_poker);
            RemoveCanvas(ps.goImageJoker);

            //更新牌数据
            ps.UpdatePokerInfo(m_poker, cardProperty);

            return obj_poker;
		}

        /// <summary>
        /// Acts only on a Canvas on go itself, not on its children; a null object or one without a
        /// Canvas is left alone.
        /// </summary>
        private void RemoveCanvas(GameObject go)
        {
            if (null == go)
            {
                return;
            }

            Canvas cvs = go.GetComponent<Canvas>();
            if (null == cvs)
            {
                return;
            }

            // DestroyImmediate removes the component in this call rather than at the end of the
            // frame, so UpdatePokerInfo runs without the nested canvas.
            GameObject.DestroyImmediate(cvs);
        }


        /// <summary>
        /// Counterpart of CreateCardUI; a null object is ignored.
        /// </summary>
        public void DestroyCardUI(GameObject goPoker)
        {
            if (null == goPoker)
            {
                return;
            }

            // Despawned objects are reparented under the pool so they do not stay inside the
            // destroyed parent's hierarchy.
            PathologicalGames.PoolManager.Pools["PokerPool"].Despawn(goPoker.transform);
            goPoker.transform.SetParent(PathologicalGames.PoolManager.Pools["PokerPool"].transform);
        }

        public GameObject CreatePokerGroupTip(PokerModelType type,Transform tfParent = null)
        {
            // The type argument plays no part; each tip comes from the same "HandPokerGroupTip"
            // prefab, and a failed spawn returns null.
            Transform tfTip = PoolManager.Pools["PokerPool"].Spawn("HandPokerGroupTip", tfParent);

            if (null == tfTip)
            {
                TFDebugLog.Error("PokerFactory:CreateCardUI,HandPokerGroupTip is null");
                return null;
            }

            if (null != tfParent)
            {
                // Only the tip's own transform is reset here, not its children.
                tfTip.localPosition = Vector3.zero;
                tfTip.localEulerAngles = Vector3.zero;
                tfTip.localScale = Vector3.one;
            }

            return tfTip.gameObject;
        }

        /// <summary>
        /// Counterpart of CreatePokerGroupTip, with the same despawn-then-reparent order as
        /// DestroyCardUI.
        /// </summary>
        public void DestroyPokerGroupTip(GameObject goTip)
        {
            if (null == goTip)
            {
                return;
            }

            PathologicalGames.PoolManager.Pools["PokerPool"].Despawn(goTip.transform);
            goTip.transform.SetParent(PathologicalGames.PoolManager.Pools["PokerPool"].transform);
        }
    }
}
