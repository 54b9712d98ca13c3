/*
 * One row in the merchant chooser. It keeps its MerchantData and list position, shows a separator
 * line on every row but the first, and shows a highlight while pressed. Pointer down turns the
 * highlight on, and a release after dragging clears it once the touch ends unless it was already
 * lit at press time. A click plays the parent's sound and dispatches EVENT_CLICK_MERCHANT_ITEM
 * with the row's data, which the mediator uses to switch merchant. SetMerchantData and
 * SetMerchanlIconInfo have to run before Start, since Start reads both to pick the icon.
 */
namespace ObdaVel.Main
{
    using System.Collections;
    using System.Collections.Generic;
    using Payment;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class BankruptMerchantItem : EventView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public GameObject goLine;

        public GameObject goHighlight;

        public Image imgHighlightIcon;

        /// <summary>
        /// True when the highlight was already on at pointer down; a drag release then leaves it
        /// lit.
        /// </summary>
        public bool isAlreadySelected;

        /// <summary>
        /// Maps an image id to a (normal, highlight) sprite pair; only the highlight sprite is used
        /// here.
        /// </summary>
        public Dictionary<int, KeyValuePair<Sprite, Sprite>> m_arrIconSprites;

        public MerchantData m_data;

        public int curIndex;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        protected override void Start()
        {
            base.Start();
            _initIcon();
            ShowLine();
        }

        public void ShowLine()
        {
            if (null == goLine)
            {
                Gaple.TFDebugLog.Error("BankruptDiscountView:ShowLine,goLine is null!");
                return;
            }

            // The first row has no separator line above it.
            if (curIndex == 0)
            {
                goLine.SetActive(false);
            }
            else
            {
                goLine.SetActive(true);
            }
        }

        public void Reset()
        {
            ShowHighlightState(false);
        }

        public void SetMerchantData(MerchantData data, int index)
        {
            m_data = data;
            curIndex = index;
        }
        
        public void SetMerchanlIconInfo(List<StoreMerchantIconInfo> arrMerchantIconInfo)
        {
            if (null == m_arrIconSprites)
            {
                m_arrIconSprites = new Dictionary<int,KeyValuePair<Sprite,Sprite>>();
            }
            // A map with the same count is treated as already built and kept; Add below throws if
            // two entries share an imgId.
            if (m_arrIconSprites.Count == arrMerchantIconInfo.Count)
            {
                return;
            }

            m_arrIconSprites.Clear();

            for (int i = 0; i < arrMerchantIconInfo.Count; i++)
            {
                StoreMerchantIconInfo sInfo = arrMerchantIconInfo[i];

                if (sInfo == null)
                {
                    continue;
                }

                m_arrIconSprites.Add(sInfo.imgId, new KeyValuePair<Sprite, Sprite>(sInfo.sprNormalIcon, sInfo.sprHighlightIcon));
            }
        }
        
        void _initIcon()
        {
            if (m_data == null || null == m_arrIconSprites)
            {
                return;
            }

            if (null == imgHighlightIcon)
            {
                return;
            }

            // The indexer throws if the row's image id has no entry in the map.
            imgHighlightIcon.sprite = m_arrIconSprites[m_data.m_image_id].Value;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (null == goHighlight)
            {
                return;
            }

            if (goHighlight.activeSelf)
            {
                isAlreadySelected = true;
            }
            else
            {
                ShowHighlightState(true);
                isAlreadySelected = false;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Only releases after a drag start the wait; a plain tap leaves the highlight, and the
            // mediator's click handler later resets every row.
            if (eventData.dragging)
            {
                if (!isAlreadySelected)
                {
                    StartCoroutine(_mouseMove());
                }
            }
        }
        
        IEnumerator _mouseMove()
        {
            // Waits a frame at a time while the first touch is held or moving; with no touches the
            // loop ends at once and the highlight clears.
            while (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Stationary
                   || Input.GetTouch(0).phase == TouchPhase.Moved))
            {
                yield return Yielders.EndOfFrame;
            }
            ShowHighlightState(false);
        }

        public void ShowHighlightState(bool isHighlight)
        {
            if (null == goHighlight)
            {
                return;
            }

            goHighlight.SetActive(isHighlight);
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // The click sound comes from the parent transform, so rows play it only when placed
            // under a parent that has one.
            ObdavelPlaySound sound = transform.parent.GetComponent<ObdavelPlaySound>();
            if (null != sound)
            {
                sound.Play();
            }
            // The mediator looks up discount info by this data's merchant type.
            m_globalDispatcher.Dispatch(BankruptDiscountEvent.EVENT_CLICK_MERCHANT_ITEM, m_data);
        }
    }
}
