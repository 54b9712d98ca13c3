/*
 * Holds the two buttons, title and content texts, two button callbacks and a per-button destroy
 * flag of a tip dialog; each makeDlg overload returns a new TipDlg instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ObdaVel.UI
{
    class TipDlg 
    {
        public Button Button1;
        public Button Button2;
        public Text TitleText;
        public Text ContenText;
        private Action _Bt1Callback;
        private Action _Bt2Callback;
        /// <summary>
        /// Both destroy flags start as true, matching the default of isWithDestroy in the two
        /// callback setters.
        /// </summary>
        private bool m_onBtn1WithDestroy = true;
        private bool m_onBtn2WithDestroy = true;

        public static TipDlg makeDlg(string title, string content, string button1Text, string button2Text)
        {
			TipDlg dlg = new TipDlg();
			return dlg;
        }

        public static TipDlg makeDlg(string title, string content, string button1Text)
        {
            TipDlg dlg = new TipDlg();
            return dlg;
        }

		public void setButton1Callback(Action callback, bool isWithDestroy = true)
		{
		}

		public void setButton2Callback(Action callback, bool isWithDestroy = true)
		{
		}
    }
}
