/*
 * Drives the sign-up form for the offline activity. On entry it clears the cached and visible
 * inputs, then reads the info model's submit state. If the form was already submitted, it locks
 * the form and asks the service for the saved details, which come back through the mediator into
 * RefreshView. While the form is unlocked, each keystroke updates a private cached string.
 * OnClickSubmit validates only those cached strings, copies them into one reused data object and
 * sends it. The mediator then calls the Show methods with the model's new submit state, which
 * switches the form between editable and locked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ObdaVel.Http;
using ObdaVel.Pattern;
using ObdaVel.Lobby;
using ObdaVel.UI;
using ObdaVel.Main;
using ObdaVel.Utils;
using System.Collections;
namespace ObdaVel.Lobby
{
    /// <summary>
    /// Grouped field layout for one input row; nothing shown here reads it.
    /// </summary>
    [System.Serializable]
    public class OfflineInputField
    {
        public Text m_TextTitle;
        public InputField m_Input;
        public GameObject m_InputLightMask;
        public GameObject m_InputDarkMask;
    }

    /// <summary>
    /// Sign-up form. It stays editable until the model reports a submission, then becomes read-only
    /// and shows the fan page link.
    /// </summary>
    public class OfflineActivityInfoView : UIBaseView
    {
        /// <summary>
        /// Filled on each entry from the activity overview model's CheckInfo, not from the info
        /// model.
        /// </summary>
        public Text TextInfo;
        public Text TextNameTitle;
        public InputField InputName;
        public GameObject InputNameLightMask;
        public GameObject InputNameDarkMask;
        public Text TextNameTip;

        public Text TextPhoneNoTitle;
        public InputField InputPhoneNo;
        public GameObject InputPhoneNoLightMask;
        public GameObject InputPhoneNoDarkMask;
        public Text TextPhoneNoTip;

        public Text TextAdressTitle;
        public InputField InputAdress;
        public GameObject InputAdressLightMask;
        public GameObject InputAdressDarkMask;
        public Text TextAdressTip;

        public Text TextFacebookAccountTitle;
        public InputField InputFacebookAccount;
        public GameObject InputFacebookAccountLightMask;
        public GameObject InputFacebookAccountDarkMask;

        /// <summary>
        /// These two objects are shown as opposites: the submit button while the form is editable,
        /// the contact link once it has been submitted.
        /// </summary>
        public GameObject goSubmit;
        public GameObject goContactFB;

        /// <summary>
        /// The two link texts are localized each time the link is shown, and the underline is then
        /// resized to match the width of linkText.
        /// </summary>
        public Text TextContactFB;
        public Text linkText;
        public Image ImageUnderLine;

        /// <summary>
        /// Comes either from RefreshView or from the first OnClickSubmit. OnEnter does not clear
        /// it, so a later opening keeps using the object from the earlier one.
        /// </summary>
        private OfflineActivityInfoData m_offlineActivityInfoData;

        /// <summary>
        /// These cached strings, not the InputField texts, are what OnClickSubmit validates and
        /// sends. The value-change listeners and RefreshView keep them current.
        /// </summary>
        private string m_UserName = string.Empty;
        private string m_PhoneNO = string.Empty;
        private string m_Address = string.Empty;
        private string m_FacebookAccount = string.Empty;

        /// <summary>
        /// Used only to close this panel's pooled view.
        /// </summary>
        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }
        [Inject]
        public IOfflineActivityInfoModel offlineActivityInfoModel { get; set; }
        [Inject]
        public IOfflineActivityModel offlineActivityModel { get; set; }

        /// <summary>
        /// Unity runs Start once per component, so this call covers the first time the view becomes
        /// active.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            OnEnter();
        }

        /// <summary>
        /// Cached values are cleared first because a pooled view keeps its fields from an earlier
        /// opening.
        /// </summary>
        public void OnEnter()
        {
            m_UserName = string.Empty;
            m_PhoneNO = string.Empty;
            m_Address = string.Empty;
            m_FacebookAccount = string.Empty;
            // The inputs are reset together with the cached strings so the form and the values
            // that would be submitted match.
            if (InputName != null) InputName.text = string.Empty;
            if (InputPhoneNo != null) InputPhoneNo.text = string.Empty;
            if (InputAdress != null) InputAdress.text = string.Empty;
            if (InputFacebookAccount != null) InputFacebookAccount.text = string.Empty;

            if (TextInfo != null)
            {
                TextInfo.text = offlineActivityModel.GetOfflineActivityData().CheckInfo;
            }

            // Tips are cleared before the lock state is applied, so a reopened form never shows a
            // warning left from an earlier failed submit.
            HideInputTipAndLightMask();

            // Example with the state true: the submit button is hidden, the contact link is shown,
            // and the inputs are disabled under dark masks before the checkOut request goes out.
            // With false the reverse happens, and the change listeners are attached.
            bool bSubmited = offlineActivityInfoModel.GetSubmitState();
            ShowSunmit(!bSubmited);
            ShowContactFB(bSubmited);
            ShowInputMask(bSubmited);
            // Saved details are fetched only when already submitted; a new form starts empty and
            // sends no request.
            if(bSubmited)
            {
                ShowDataLoading();
                // The checkOut result comes back as the mediator's refresh event, which calls
                // RefreshView with the model's info data.
                Singleton<OfflineActivitySevice>.Instance.RequestOfflineActivityInfoDatas();
            }
        }

        public void RefreshView(OfflineActivityInfoData offlineActivityInfoData)
        {
            // A null result leaves the inputs and cached values untouched.
            if (offlineActivityInfoData == null)
            {
                return;
            }

            // Kept so that a later submit edits this same object instead of creating a new one.
            m_offlineActivityInfoData = offlineActivityInfoData;

            // A null field copied here is treated as empty by the validation in OnClickSubmit.
            m_UserName = m_offlineActivityInfoData.UserName;
            m_PhoneNO = m_offlineActivityInfoData.PhoneNO;
            m_Address = m_offlineActivityInfoData.Address;
            m_FacebookAccount = m_offlineActivityInfoData.FacebookAccount;

            if (InputName != null)
            {
                InputName.text = m_UserName;
            }
            if (InputPhoneNo != null)
            {
                InputPhoneNo.text = m_PhoneNO;
            }
            if (InputAdress != null)
            {
                InputAdress.text = m_Address;
            }
            if (InputFacebookAccount != null)
            {
                InputFacebookAccount.text = m_FacebookAccount;
            }
        }

        public void OnValueChangeName(string sValue)
        {
            // Example: typing "A" sets the cached name to "A" and hides its tip. Deleting it
            // leaves the cached name empty, and the tip stays hidden until the next submit.
            m_UserName = sValue;
            // Typing hides the tip and highlight for that field, but clearing the field does not
            // show them again; only submit does.
            if(!string.IsNullOrEmpty(m_UserName) && TextNameTip != null && TextNameTip.gameObject.activeSelf)
            {
                TextNameTip.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(m_UserName) && InputNameLightMask != null && InputNameLightMask.gameObject.activeSelf)
            {
                InputNameLightMask.gameObject.SetActive(false);
            }
        }

        public void OnValueChangePhoneNO(string sValue)
        {
            m_PhoneNO = sValue;
            // Same hide-only rule as the name field, applied to the phone tip and highlight.
            if (!string.IsNullOrEmpty(m_PhoneNO) && TextPhoneNoTip != null && TextPhoneNoTip.gameObject.activeSelf)
            {
                TextPhoneNoTip.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(m_PhoneNO) && InputPhoneNoLightMask != null && InputPhoneNoLightMask.gameObject.activeSelf)
            {
                InputPhoneNoLightMask.gameObject.SetActive(false);
            }
        }

        public void OnValueChangeAdress(string sValue)
        {
            m_Address = sValue;
            // Same hide-only rule, applied to the address tip and highlight.
            if (!string.IsNullOrEmpty(m_Address) && TextAdressTip != null && TextAdressTip.gameObject.activeSelf)
            {
                TextAdressTip.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(m_Address) && InputAdressLightMask != null && InputAdressLightMask.gameObject.activeSelf)
            {
                InputAdressLightMask.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The social account is optional, so it has no tip or highlight to clear.
        /// </summary>
        public void OnValueChangeFacebookAccount(string sValue)
        {
            m_FacebookAccount = sValue;
        }

        public void ShowSunmit(bool bShow)
        {
            if (goSubmit != null)
            {
                goSubmit.SetActive(bShow);
            }
        }

        public void ShowContactFB(bool bShow)
        {
            if (goContactFB != null)
            {
                goContactFB.SetActive(bShow);
            }
            // The texts and underline are updated only when the link is shown.
            if (!bShow)
            {
                return;
            }

            if (TextContactFB != null)
                TextContactFB.text = Language.Instance.getStringWithKey("OfflineActivity.contact_fb_front");
            if (linkText != null)
                linkText.text = Language.Instance.getStringWithKey("OfflineActivity.contact_fb_back");
            if(goContactFB != null)
            {
                RectTransform rect = goContactFB.GetComponent<RectTransform>();
                // The underline is sized after the layout pass in the coroutine, because
                // linkText's width is not reliable until the layout has been rebuilt.
                StartCoroutine(UpdateLayout(rect, updateLayoutFinish));
            } 
        }
        private delegate void UpdateLayoutFinish();
        /// <summary>
        /// The underline is sized from the text's preferred width, which is only valid after
        /// layout. The rebuild is retried once if the width is still 0 after a frame.
        /// </summary>
        private IEnumerator UpdateLayout(RectTransform rect,UpdateLayoutFinish updateLayoutFinish)
        {
            // The layout is rebuilt immediately, and then the code waits until the end of the
            // frame so rendering and layout have settled.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            yield return new WaitForEndOfFrame();

            // Example: a width of 0 after the first frame causes one more rebuild and wait. If the
            // width is still 0, the callback runs anyway, because there is no further retry.
            if (rect.rect.width == 0)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
                yield return new WaitForEndOfFrame();
            }
            // The callback always runs after one or two end-of-frame waits.
            updateLayoutFinish();
        }

        private void updateLayoutFinish()
        {
            CreateLink(linkText, ImageUnderLine);
        }

        public void CreateLink(Text linkText, Image underline)
        {
            if (linkText == null)
                return;
            if (underline == null)
                return;
            // Example: a preferred width of 180 sets the underline's sizeDelta to (180, its
            // current height), so only the width changes.
            float width = linkText.preferredWidth;
            RectTransform rect = underline.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }

        public void OnClickLineText()
        {
            // The click opens the fan page; this view's state does not change.
            ActivityHelper.ShowFansPage();
        }

        /// <summary>
        /// Fields are checked in order name, phone, city; only the first empty one is flagged per
        /// click. A field whose tip Text is unassigned is not validated.
        /// </summary>
        public void OnClickSubmit()
        {
            // Created here when no checkOut data has arrived, for example on a first-time sign-up.
            if (m_offlineActivityInfoData == null)
            {
                m_offlineActivityInfoData = new OfflineActivityInfoData();
            }
            
            // Example: name "Ann", empty phone and empty address flags only the phone field. A
            // second click flags the phone field again until it is filled, and only then moves on
            // to the address.
            if (string.IsNullOrEmpty(m_UserName) && TextNameTip != null)
            {
                InputNameLightMask.SetActive(true);
                TextNameTip.gameObject.SetActive(true);
                string textTip = Language.Instance.getStringWithKey("OfflineActivity.text_Name_Tip");
                TextNameTip.text = textTip;
                // The inline tip is paired with a two-second middle-screen toast that shows the
                // same localized text.
                TipsHelper.Instance.ShowTips(textTip, CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0F);
                return;
            }
            else if (string.IsNullOrEmpty(m_PhoneNO) && TextPhoneNoTip != null)
            {
                InputPhoneNoLightMask.SetActive(true);
                TextPhoneNoTip.gameObject.SetActive(true);
                string textTip = Language.Instance.getStringWithKey("OfflineActivity.text_PhoneNO_Tip");
                TextPhoneNoTip.text = textTip;
                TipsHelper.Instance.ShowTips(textTip, CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0F);
                return;
            }
            else if (string.IsNullOrEmpty(m_Address) && TextAdressTip != null)
            {
                InputAdressLightMask.SetActive(true);
                TextAdressTip.gameObject.SetActive(true);
                string textTip = Language.Instance.getStringWithKey("OfflineActivity.text_Adress_Tip");
                TextAdressTip.text = textTip;
                TipsHelper.Instance.ShowTips(textTip, CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0F);
                return;
            }

            // The same data object is reused across submits, so a later submit overwrites the
            // earlier values.
            m_offlineActivityInfoData.UserName = m_UserName;
            // The social account is copied even when it is empty, because it is never validated.
            m_offlineActivityInfoData.PhoneNO = m_PhoneNO;
            m_offlineActivityInfoData.Address = m_Address;
            m_offlineActivityInfoData.FacebookAccount = m_FacebookAccount;

            // The submit result reaches this view through the mediator's submit-response handler,
            // which reads the model's submit state.
            Singleton<OfflineActivitySevice>.Instance.RequestSubmitOfflineActivityInfo(m_offlineActivityInfoData);
            // Loading is shown after the request is sent; its hide event comes through the
            // mediator.
            ShowDataLoading();
        }
        public void OnClosePanel()
        {
            // Loading is hidden before closing, in case a request is still outstanding when the
            // panel is dismissed.
            HideDataLoading();
            dialogPoolManager.CloseView(PoolViewType.OfflineActivityInfo_View);
        }

        /// <summary>
        /// Clears all three validation tips and highlights together. OnEnter calls this on each
        /// entry.
        /// </summary>
        public void HideInputTipAndLightMask()
        {
            if (TextNameTip != null)
            {
                TextNameTip.gameObject.SetActive(false);
            }
            if (TextPhoneNoTip != null)
            {
                TextPhoneNoTip.gameObject.SetActive(false);
            }
            if (TextAdressTip != null)
            {
                TextAdressTip.gameObject.SetActive(false);
            }

            if (InputNameLightMask != null)
            {
                InputNameLightMask.SetActive(false);
            }
            if (InputPhoneNoLightMask != null)
            {
                InputPhoneNoLightMask.SetActive(false);
            }
            if (InputAdressLightMask != null)
            {
                InputAdressLightMask.SetActive(false);
            }
        }

        /// <summary>
        /// bShow locks the form. Inputs are disabled under dark masks, and when unlocked each
        /// change listener is removed before it is added so repeated calls never register it twice.
        /// </summary>
        public void ShowInputMask(bool bShow)
        {
            if (InputName != null)
            {
                // Turning the InputField component off blocks editing while the dark mask covers
                // the field. Locking does not remove the change listener.
                InputName.GetComponent<InputField>().enabled = !bShow;
                if (!bShow)
                {
                    InputName.onValueChanged.RemoveListener(OnValueChangeName);
                    InputName.onValueChanged.AddListener(OnValueChangeName);
                }
            }

            if (InputNameDarkMask != null)
            {
                InputNameDarkMask.SetActive(bShow);
            }
            
            if (InputPhoneNo != null)
            {
                InputPhoneNo.GetComponent<InputField>().enabled = !bShow;
                if (!bShow)
                {
                    InputPhoneNo.onValueChanged.RemoveListener(OnValueChangePhoneNO);
                    InputPhoneNo.onValueChanged.AddListener(OnValueChangePhoneNO);
                }
            }
            if (InputPhoneNoDarkMask != null)
            {
                InputPhoneNoDarkMask.SetActive(bShow);
            }

            if (InputAdress != null)
            {
                InputAdress.GetComponent<InputField>().enabled = !bShow;
                if (!bShow)
                {
                    InputAdress.onValueChanged.RemoveListener(OnValueChangeAdress);
                    InputAdress.onValueChanged.AddListener(OnValueChangeAdress);
                }
            }
            if (InputAdressDarkMask != null)
            {
                InputAdressDarkMask.SetActive(bShow);
            }

            if (InputFacebookAccount != null)
            {
                InputFacebookAccount.GetComponent<InputField>().enabled = !bShow;
                if (!bShow)
                {
                    InputFacebookAccount.onValueChanged.RemoveListener(OnValueChangeFacebookAccount);
                    InputFacebookAccount.onValueChanged.AddListener(OnValueChangeFacebookAccount);
                }
            }
            if (InputFacebookAccountDarkMask != null)
            {
                InputFacebookAccountDarkMask.SetActive(bShow);
            }
        }

        /// <summary>
        /// The mediator calls this with the model's submit state: true shows the success toast,
        /// false shows the failure toast, both for two seconds.
        /// </summary>
        public void ShowSumitTips(bool isSubmited)
        {
            if (isSubmited)
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("OfflineActivity.submit_success"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0F);
            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("OfflineActivity.submit_failed"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0F);
            }
        }
    }
}
