/*
 * Turns a list of GameObjects into a tab group. InitItems gives each item a BaseTabEventHandler
 * and routes its pointer events, converted to the item's index, into four callbacks, which Awake
 * points at this class's own onItemOn* methods. Down and enter record which item the pointer is on
 * in _ItemSelectState, and exit clears that record. Up selects the item through SetSelectedTab
 * only when the pointer is still on it and it is not already selected; otherwise the highlight
 * goes back to the current tab. The visual effects for highlight and press come from handlers the
 * caller supplies.
 */
using Gaple;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ObdaVel.UI
{
    public class BaseTabControl : MonoBehaviour, IBaseTabControl
    {
        /// <summary>
        /// Starts at 0 and is updated only by SetSelectedTab, so it always holds an index that was
        /// in range when it was set.
        /// </summary>
        protected int _lastSelectedIdx = 0;
        /// <summary>
        /// Holds one entry per item. It is appended on each InitItems, so calling SetItems
        /// again grows it past _Items.
        /// </summary>
        private List<bool> _ItemSelectState = new List<bool>();

        public List<GameObject> _Items = new List<GameObject>();
        public List<GameObject> GroupItems
        {
            get { return _Items; }
        }

        /// <summary>
        /// Called by SetSelectedTab with the new index, but only when bWithCallback is true.
        /// </summary>
        TabCallback _SelectedCallback;
        public TabCallback ItemSelectedCallback
        {
            get { return _SelectedCallback; }
            set { _SelectedCallback = value; }
        }
        /// <summary>
        /// Receives the item and its highlighted flag. Entries that are null in _Items can be
        /// passed to it with false.
        /// </summary>
        HighlightHandler _HighlightItemHandler;
        public HighlightHandler HighlightItemHandler
        {
            get { return _HighlightItemHandler; }
            set { _HighlightItemHandler = value; }
        }

        HighlightHandler _PressedItemHandler;
        public HighlightHandler PressedItemHandler
        {
            get { return _PressedItemHandler; }
            set { _PressedItemHandler = value; }
        }

        TabCallback _onItemOnDown;
        public TabCallback ItemOnDownCallback
        {
            get { return _onItemOnDown; }
            set { _onItemOnDown = value; }
        }

        TabCallback _onItemOnExit;
        public TabCallback ItemOnExitCallback
        {
            get { return _onItemOnExit; }
            set { _onItemOnExit = value; }
        }

        TabCallback _onItemOnEnter;
        public TabCallback ItemOnEnterCallback
        {
            get { return _onItemOnEnter; }
            set { _onItemOnEnter = value; }
        }

        TabCallback _onItemOnUp;
        public TabCallback ItemOnUpCallback
        {
            get { return _onItemOnUp; }
            set { _onItemOnUp = value; }
        }
        /// <summary>
        /// The delegates built in InitItems read these properties when an event fires, so a
        /// subclass or caller can replace any callback later and the change takes effect.
        /// </summary>
        void Awake()
        {
            ItemOnExitCallback = onItemOnExit;
            ItemOnEnterCallback = onItemOnEnter;
            ItemOnDownCallback = onItemOnDown;
            ItemOnUpCallback = onItemOnUp;
            InitItems();
        }

        public virtual void InitItems()
        {
            // With a null or empty list, no handlers are attached and no tab is selected.
            if (null == _Items || _Items.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < _Items.Count; i++)
            {
                GameObject go = _Items[i];
                // A null item still gets a state entry, so _ItemSelectState indices stay in
                // step with _Items.
                _ItemSelectState.Add(false);
                if (go == null)
                {
                    continue;
                }

                // An existing handler is reused and its delegates are overwritten, so running
                // InitItems again replaces the hooks instead of adding more.
                var eventHandler = go.GetComponent<BaseTabEventHandler>();
                if (null == eventHandler)
                    eventHandler = go.AddComponent<BaseTabEventHandler>();
                if (null != eventHandler)
                {
                    eventHandler._OnDown = delegate(PointerEventData evt)
                    {
                        if (ItemOnDownCallback != null)
                        {
                            // The index is looked up when the event fires, not captured here, so
                            // an item that has left _Items after SetItems reports -1.
                            int index = GetIndex(eventHandler.gameObject);
                            ItemOnDownCallback(index);
                        }
                    };
                    eventHandler._OnUp = delegate(PointerEventData evt)
                    {
                        if (ItemOnUpCallback != null)
                        {
                            int index = GetIndex(eventHandler.gameObject);
                            // A release that ends a drag defers the up callback to _mouseMove
                            // until the touch ends.
                            if (evt.dragging)
                            {
                                StartCoroutine(_mouseMove(index));
                            }
                            else
                            {
                                ItemOnUpCallback(index);
                            }
                        }
                    };
                    eventHandler._OnExit = delegate()
                    {
                        if (ItemOnExitCallback != null)
                            ItemOnExitCallback(GetIndex(eventHandler.gameObject));
                    };
                    eventHandler._OnEnter = delegate()
                    {
                        if (ItemOnEnterCallback != null)
                            ItemOnEnterCallback(GetIndex(eventHandler.gameObject));
                    };
                }
            }
            // Tab 0 is selected without raising ItemSelectedCallback. If item 0 is null, every
            // item is left unhighlighted.
            SetSelectedTab(0, false);
        }

        /// <summary>
        /// Checks once per frame at end of frame while the first touch is stationary or moving,
        /// then reports the release for the index it was given.
        /// </summary>
        private IEnumerator _mouseMove(int curSelectIdx)
        {
            // With no active touch, such as on a mouse, the selection is made at once.
            while (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved))
            {
                yield return Yielders.EndOfFrame;
            }
            ItemOnUpCallback(curSelectIdx);
        }

        /// <summary>
        /// Returns -1 for a null object, a null list, or an object not in the list; otherwise it
        /// returns the first matching position.
        /// </summary>
        private int GetIndex(GameObject go)
        {
            if (null == go || _Items == null)
            {
                return -1;
            }
            if (_Items.Contains(go))
            {
                return _Items.IndexOf(go);
            }
            return -1;
        }

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later edits to that list change
        /// the tab group.
        /// </summary>
        public virtual void SetItems(List<GameObject> items)
        {
            if (items == null)
            {
                TFDebugLog.Error("[", GetType(), "], null items.");
                return;
            }
            _Items = items;
            InitItems();
        }

        public virtual void SetSelectedTab(int curIndex, bool bWithCallback = true)
        {
            string strFunc = "SetSelectedTab";
            if (null == _Items)
            {
                TFDebugLog.Error("[", GetType(), "] ", strFunc, ". invalid itemGroup.");
                return;
            }

            // An out-of-range index is logged and ignored, and _lastSelectedIdx keeps its old
            // value.
            if (curIndex < 0 || curIndex >= _Items.Count)
            {
                TFDebugLog.Error(string.Format("[{0}] {1} . invalid selIdx: {2}", GetType().ToString(), strFunc, curIndex));
                return;
            }
            for (int i = 0; i < _Items.Count; i++)
            {
                SetItemHighlighted(_Items[i], false);
            }
            if (null != _Items[curIndex])
            {
                SetItemHighlighted(_Items[curIndex], true);
            }

            if (bWithCallback && ItemSelectedCallback != null)
            {
                ItemSelectedCallback(curIndex);
            }
            // This is set after the callback, so GetLastSelectedIndex still returns the previous
            // tab while ItemSelectedCallback runs.
            _lastSelectedIdx = curIndex;
        }

        public int GetLastSelectedIndex()
        {
            return _lastSelectedIdx;
        }

        protected virtual void SetItemHighlighted(GameObject obj, bool value)
        {
            if (HighlightItemHandler != null)
            {
                HighlightItemHandler(obj, value);
            }
        }

        protected virtual void SetItemPressed(GameObject obj, bool value)
        {
            if (PressedItemHandler != null)
            {
                PressedItemHandler(obj, value);
            }
        }

        /// <summary>
        /// Only the entered item is marked; entering index 2 of 4 items gives [false, false, true,
        /// false].
        /// </summary>
        protected virtual void onItemOnEnter(int index)
        {
            for (int i = 0; i < _ItemSelectState.Count; i++)
            {
                _ItemSelectState[i] = (index == i);
            }
        }

        /// <summary>
        /// Any exit clears every mark, so releasing after leaving an item does not select it.
        /// </summary>
        protected virtual void onItemOnExit(int index)
        {
            for (int i = 0; i < _ItemSelectState.Count; i++)
            {
                _ItemSelectState[i] = false;
            }
        }

        protected virtual void onItemOnDown(int index)
        {
            if (null == _Items)
            {
                TFDebugLog.Error("[", GetType(), "] ", "onItemTouchedBegan", ". invalid itemGroup.");
                return;
            }
            for (int i = 0; i < _ItemSelectState.Count; i++)
            {
                _ItemSelectState[i] = (index == i);
            }
            // Keeps the current tab highlighted while another item is held down.
            if (_lastSelectedIdx >= 0 && _lastSelectedIdx < _Items.Count && _Items[_lastSelectedIdx])
            {
                SetItemHighlighted(_Items[_lastSelectedIdx], true);
            }

            // The press effect is applied only to an item other than the current tab.
            if (index >= 0 && index < _Items.Count && _Items[index] && index != _lastSelectedIdx)
            {
                SetItemPressed(_Items[index], true);
            }
        }

        protected virtual void onItemOnUp(int index)
        {
            if (index >= 0 && index < _Items.Count && _Items[index])
            {
                SetItemPressed(_Items[index], false);
            }
            // Worked case with tab 0 current: pressing on 2, leaving it, coming back and releasing
            // on 2 leaves its mark true, so 2 is selected. Releasing after leaving leaves the mark
            // false, and the highlight returns to 0.
            bool isTouch = (index != _lastSelectedIdx) && _ItemSelectState[index];
            if (isTouch)
            {
                // SetSelectedTab highlights the same item again, and it also raises
                // ItemSelectedCallback.
                for (int i = 0; i < _Items.Count; i++)
                {
                    SetItemHighlighted(_Items[i], index == i);
                }
                SetSelectedTab(index);
            }
            else
            {
                for (int i = 0; i < _Items.Count; i++)
                {
                    SetItemHighlighted(_Items[i], _lastSelectedIdx == i);
                }
            }
        }
    }
}
