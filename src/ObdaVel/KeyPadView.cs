/*
 * Drives an on-screen keypad whose buttons call OnClickDelBtn, OnClickEnterBtn or OnClickNumBtn,
 * and each of these forwards to a delegate assigned by whoever opened the pad. A number press is
 * turned into the pressed button's index in m_arrBtns before it is forwarded. Enabling the view
 * plays the KeyboardAppear clip. Enter closes the view through the injected dialog pool, and waits
 * out the KeyboardDisappear clip first when one exists.
 */
namespace ObdaVel
{
    using System.Collections.Generic;
    using DG.Tweening;
    using Gaple;
    using strange.extensions.mediation.impl;
    using ObdaVel;
    using ObdaVel.Lobby;
    using UnityEngine;

    public class KeyPadView : EventView
    {
        /// <summary>
        /// The callbacks are optional and each handler checks for null, but only a missing number
        /// callback is logged.
        /// </summary>
        public KeyPadOnClickDelete m_keyPadOnClickDelete;
        public KeyPadOnClickEnter m_keyPadOnClickEnter;
        public KeyPadOnClickNumber m_keyPadOnClickNumber;
        /// <summary>
        /// The order of this list defines the number reported, so the button at index i reports i.
        /// </summary>
        public List<GameObject> m_arrBtns;

        public void OnClickDelBtn(GameObject go)
        {
            if (this.m_keyPadOnClickDelete != null)
            {
                this.m_keyPadOnClickDelete(go);
            }
        }

        public void OnClickEnterBtn(GameObject go)
        {
            if (this.m_keyPadOnClickEnter != null)
            {
                this.m_keyPadOnClickEnter(go);
            }
            // After the enter callback has run, the pad starts closing.
            this.OnCloseKeyPadPanel();
        }

        public void OnClickNumBtn(GameObject go)
        {
            if (this.m_arrBtns != null)
            {
                // Stays -1 when go is not in the list, and -1 is still passed to the callback.
                // Example: pressing the third entry of m_arrBtns reports 2.
                int number = -1;
                for (int i = 0; i < this.m_arrBtns.Count; i++)
                {
                    if (go == this.m_arrBtns[i])
                    {
                        number = i;
                        break;
                    }
                }
                if (this.m_keyPadOnClickNumber != null)
                {
                    this.m_keyPadOnClickNumber(number);
                }
                else
                {
                    TFDebugLog.Error(new object[] { "m_keyPadOnClickNumber is null" });
                }
            }
        }

        public void OnCloseKeyPadPanel()
        {
            Animation component = base.GetComponent<Animation>();
            if (component != null)
            {
                AnimationClip clip = component.GetClip("KeyboardDisappear");
                if (clip != null)
                {
                    component.Play("KeyboardDisappear");
                    // The close is delayed by the clip length through a DOTween sequence, so the
                    // disappear animation can finish before the view goes back to the pool.
                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendInterval(clip.length).AppendCallback(delegate {
                        this.dialogManager.CloseView(PoolViewType.KeyPad_View);
                    });
                }
                else
                {
                    // Without the disappear clip, the view is closed at once.
                    this.dialogManager.CloseView(PoolViewType.KeyPad_View);
                }
            }
        }

        public void OnEnable()
        {
            this.playEnterAnimation();
        }

        private void playEnterAnimation()
        {
            Animation component = base.GetComponent<Animation>();
            if (component != null)
            {
                AnimationClip clip = component.GetClip("KeyboardAppear");
                if (clip != null)
                {
                    component.Play("KeyboardAppear");
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            // Start also calls OnEnable, so the appear clip is started once base.Start has run.
            this.OnEnable();
        }

        [Inject]
        public IDialogPoolManager dialogManager { get; set; }

        public delegate void KeyPadOnClickDelete(GameObject go);

        public delegate void KeyPadOnClickEnter(GameObject go);

        public delegate void KeyPadOnClickNumber(int number);
    }
}
