/*
 * Drives the in-table menu list, playing a spread animation on start and a retract animation when
 * it is closed through the dialog pool manager. Press and release on the first two entries swap
 * highlight children and change the alpha of the entry image. The quit entry sends a return event
 * on the context dispatcher and the help entry opens the help popup, and both then close the list.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Lobby;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    public class MenuView : EventView
    {
        public GameObject[] goList;
        public GameObject[] goQuitChild;
        public GameObject[] goHelpChild;
        public Animation aniMenu;
        #region IOC
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher globalDispatcher { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        #endregion

        protected override void Start()
        {
            base.Start();
            OnEnter();


            // goList must have at least two entries: index 0 is the quit entry paired with
            // goQuitChild, and index 1 is the help entry paired with goHelpChild.
            ClickListenerEvent.Get(goList[0]).onDown = (GameObject go) =>
            {
                HighLight(0, goQuitChild);
            };
            ClickListenerEvent.Get(goList[0]).onUp = (GameObject go) =>
            {
                CloseHighLight(0, goQuitChild);
            };
            ClickListenerEvent.Get(goList[1]).onDown = (GameObject go) =>
            {
                HighLight(1, goHelpChild);
            };
            ClickListenerEvent.Get(goList[1]).onUp = (GameObject go) =>
            {
                CloseHighLight(1, goHelpChild);
            };
        }

        public void OnEnter()
        {
            aniMenu.Play("Room_List_spread");
        }
        //离开房间按钮
        public void ClickQuitRoomBtn(GameObject go)
        {
            ObdavelPlaySound _topPlaySound = GetComponent<ObdavelPlaySound>();
            // The ObdavelPlaySound on this object, if there is one, travels as the event payload.
            globalDispatcher.Dispatch(Gaple.Table.MenuEvent.Send_Click_Return_Btn_Event, _topPlaySound);
            CloseList();
        }

        //帮助按钮
        public void ClickHelpPopBtn(GameObject go)
        {
            m_manager.OpenView(PoolViewType.HelpPop_View);
            HelpPopView.flag = 0;
            CloseList();
        }

        private void HighLight(int currentIndex, GameObject[] goChild)
        {
            for (int i = 0; i < goChild.Length; i++)
            {
                // On press, children 0 and 2 are shown and all others hidden; on release,
                // CloseHighLight shows children 1 and 3 instead.
                if (i == 0 || i == 2)
                {
                    goChild[i].SetActive(true);
                }
                else
                {
                    goChild[i].SetActive(false);
                }
            }

            // The entry image keeps white RGB and only its alpha changes: 1 on press, 0 on
            // release.
            goList[currentIndex].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        private void CloseHighLight(int currentIndex, GameObject[] goChild)
        {
            for (int i = 0; i < goChild.Length; i++)
            {
                if (i == 1 || i == 3)
                {
                    goChild[i].SetActive(true);
                }
                else
                {
                    goChild[i].SetActive(false);
                }
            }

            goList[currentIndex].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0f);
        }

        public void CloseList()
        {
            aniMenu.Play("Room_List_retract");
            // Besides retracting, closing announces EVENT_SHOW_MENU_BTN and returns the view to
            // the pool.
            globalDispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_MENU_BTN);
            m_manager.CloseView(PoolViewType.MenuList_View);
        }
    }
}
