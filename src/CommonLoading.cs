/*
 * Shows one loading indicator at a time from the Loading list, cycles localized hint phrases on
 * it, and hides this whole GameObject after a maximum time. Awake assigns list slots to the
 * picture, bottom, middle and middle-with-background roles. Each Show method stores the timeout
 * callback, activates only its object through _showLoadingObj, and schedules text changes five
 * seconds apart as coroutines. It then starts a WaitTime timer. The shared m_waitTimeToken lets
 * only the newest timer fire the callback and hide the object, so the last Show call decides when
 * the loading ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CommonLoading : MonoBehaviour
{
    public enum LoadingType
    {
        Picture = 0,// 圖片
        Middle = 1,	// 風車中
        Bottom = 2,	// 底部
    }
    public GameObject PictureLoading;
    public GameObject BottomLoading;
    public GameObject MidLoading;
    public GameObject MidLoadingWithBg;
    public List<GameObject> Loading = new List<GameObject>();
    /// <summary>
    /// Builds a new array on every access and looks up all six localized strings each time, so a
    /// caller that reads it inside a loop repeats those lookups on every pass.
    /// </summary>
    public string[] LoginPhrase
    {
        get
        {
            string[] ret = new string[6];
            ret[0] = Language.Instance.getStringWithKey("CommonLoading.MentionOne");
            ret[1] = Language.Instance.getStringWithKey("CommonLoading.MentionTwo");
            ret[2] = Language.Instance.getStringWithKey("CommonLoading.MentionThree");
            ret[3] = Language.Instance.getStringWithKey("CommonLoading.MentionFour");
            ret[4] = Language.Instance.getStringWithKey("CommonLoading.MentionFive");
            ret[5] = Language.Instance.getStringWithKey("CommonLoading.MentionSix");
            return ret;
        }
    }
    /// <summary>
    /// Maps list slots to roles and clamps each index to the last element. With two entries,
    /// picture is Loading[0], and bottom, middle and middle-with-background all share Loading[1].
    /// An empty or null list leaves the four role fields as they were serialized.
    /// </summary>
    public void Awake()
    {
        if (Loading == null || Loading.Count <= 0)
        {
            return;
        }
        int index = 0;
        PictureLoading = Loading[index];
        index = Mathf.Min(Loading.Count - 1, 1);
        BottomLoading = Loading[index];
        index = Mathf.Min(Loading.Count - 1, 2);
        MidLoading = Loading[index];
        index = Mathf.Min(Loading.Count - 1, 3);
        MidLoadingWithBg = Loading[index];
    }

    private IEnumerator delaySecondsHide(float s, GameObject obj)
    {
        yield return Yielders.GetWaitForSeconds(s);
        obj.SetActive(false);
    }

    /// <summary>
    /// Deactivates every non-null indicator and then this GameObject. Deactivating it also stops
    /// this component's running coroutines, including pending phrase changes and timers.
    /// </summary>
    public void SetStop(bool bIsDelay)
    {
        foreach (GameObject obj in Loading)
        {
            if (null == obj)
            {
                continue;
            }
            obj.SetActive(false);
        }
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Each Show call whose null guard passes replaces this. The winning WaitTime timer invokes it
    /// once and then clears it.
    /// </summary>
    public TimeOutCallback m_timeoutCallback;
    /// <summary>
    /// Incremented each time a WaitTime starts; a timer acts only if the value it captured still
    /// matches.
    /// </summary>
    private int m_waitTimeToken = 0;

    private void _showPictureLoading(string content, float MaxTime = 8f, TimeOutCallback timeoutCallback = null)
    {
        // All three role objects must be set. Otherwise nothing is shown and the previously stored
        // callback stays in place, yet a new timer still starts below.
        if (MidLoading != null && BottomLoading != null && PictureLoading != null)
        {
            m_timeoutCallback = timeoutCallback;
            _showLoadingObj(PictureLoading);
            var script = PictureLoading.GetComponent<LoadingParams>();
            if (script != null)
            {
                script.Content.text = content;
                // The picture layout hides the text and centers the icon, so the content string
                // set above is not visible.
                _ResetPictureLayout(script.Content, script.LoadingIcon);
            }
        }
        StartCoroutine(WaitTime(MaxTime));
    }

    private IEnumerator _delayShow(float s, string content, float MaxTime = 8f, TimeOutCallback timeoutCallback = null)
    {
        yield return Yielders.GetWaitForSeconds(s);
        _showPictureLoading(content, MaxTime, timeoutCallback);
    }

    public void ShowPictureLoading(string content, float MaxTime = 8f, TimeOutCallback timeoutCallback = null, float fDelayShow = 0.8f)
    {
        _showPictureLoading(content, MaxTime, timeoutCallback);
    }
    public void ShowMidLoading(string content, float MaxTime = 8f, TimeOutCallback timeoutCallback = null)
    {
        if (MidLoading != null && BottomLoading != null && PictureLoading != null)
        {
            m_timeoutCallback = timeoutCallback;
            _showLoadingObj(MidLoading);
            var script = MidLoading.GetComponent<LoadingParams>();
            List<string> LoginPhraseList = new List<string>();
            // An empty content gives a shuffled rotation of all six hint phrases; otherwise the
            // rotation holds only the given content.
            if (string.IsNullOrEmpty(content))
            {
                for (int i = 0; i < LoginPhrase.Length; i++)
                {
                    LoginPhraseList.Add(LoginPhrase[i]);
                }
            }
            else
            {
                LoginPhraseList.Add(content);
            }
            if (script != null)
            {
                // The content is shown first and then overwritten by the coroutine scheduled at
                // zero delay.
                script.Content.text = content;
                _ResetMiddleLayout(script.Content, script.LoadingIcon);
                float tempTime = 0;
                // The count is captured before the loop because each pass removes the phrase it
                // picked, which shrinks the list.
                int phraseCount = LoginPhraseList.Count;
                for (int i = 0; i < phraseCount; i++)
                {
                    // Picks without replacement, so the k-th pick is shown at 5k seconds. With six
                    // phrases the changes fall at 0, 5, 10, 15, 20 and 25 seconds, but with the
                    // default MaxTime of 8 the timer hides the object after the second change.
                    int Randonidx = Random.Range(0, LoginPhraseList.Count);
                    StartCoroutine(IntervalMiddle(script, tempTime, LoginPhraseList[Randonidx]));
                    LoginPhraseList.Remove(LoginPhraseList[Randonidx]);
                    tempTime += 5f;
                }
            }
        }
        // Earlier WaitTime coroutines keep running, but only the most recently started timer may
        // hide the loading and fire the callback.
        StartCoroutine(WaitTime(MaxTime));
    }

    public void ShowMidLoadingWithBg(string content, float MaxTime = 8f, TimeOutCallback timeoutCallback = null)
    {
        if (MidLoading != null && BottomLoading != null && PictureLoading != null)
        {
            m_timeoutCallback = timeoutCallback;
            _showLoadingObj(MidLoadingWithBg);
            var script = MidLoadingWithBg.GetComponent<LoadingParams>();
            // Unlike ShowMidLoading, this always rotates all six phrases, so the given content is
            // visible only until the zero-delay coroutine replaces it.
            List<string> LoginPhraseList = new List<string>();
            for (int i = 0; i < LoginPhrase.Length; i++)
            {
                LoginPhraseList.Add(LoginPhrase[i]);
            }
            if (script != null)
            {
                script.Content.text = content;
                _ResetMiddleLayout(script.Content, script.LoadingIcon);
                float tempTime = 0;
                for (int i = 0; i < LoginPhrase.Length; i++)
                {
                    int Randonidx = Random.Range(0, LoginPhraseList.Count);
                    StartCoroutine(IntervalMiddle(script, tempTime, LoginPhraseList[Randonidx]));
                    LoginPhraseList.Remove(LoginPhraseList[Randonidx]);
                    tempTime += 5f;
                }
            }
        }
        StartCoroutine(WaitTime(MaxTime));
    }
    /// <summary>
    /// Entries are compared by reference; the matching one is activated and every other one is
    /// deactivated. If goLoading is not in the list, all entries end up hidden.
    /// </summary>
    private void _showLoadingObj(GameObject goLoading)
    {
        for (int i = 0; i < Loading.Count; i++)
        {
            if (goLoading == Loading[i])
            {
                Loading[i].SetActive(true);
            }
            else
            {
                Loading[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Changes only the text, because the middle layout was already applied when the indicator was
    /// shown.
    /// </summary>
    private IEnumerator IntervalMiddle(LoadingParams script, float time, string content)
    {
        yield return Yielders.GetWaitForSeconds(time);
        script.Content.text = content;
    }

    /// <summary>
    /// Rotates all six phrases on the bottom indicator in 5-second steps, like
    /// ShowMidLoadingWithBg, but through Interval so the layout is rebuilt after each change.
    /// </summary>
    public void ShowBottomLoading(string content = "", float MaxTime = 8f, TimeOutCallback timeoutCallback = null)
    {
        if (MidLoading != null && BottomLoading != null && PictureLoading != null)
        {
            m_timeoutCallback = timeoutCallback;
            _showLoadingObj(BottomLoading);
            var script = BottomLoading.GetComponent<LoadingParams>();
            List<string> LoginPhraseList = new List<string>();
            for (int i = 0; i < LoginPhrase.Length; i++)
            {
                LoginPhraseList.Add(LoginPhrase[i]);
            }
            if (script != null)
            {
                float tempTime = 0;
                for (int i = 0; i < LoginPhrase.Length; i++)
                {
                    int Randonidx = Random.Range(0, LoginPhraseList.Count);
                    StartCoroutine(Interval(script, tempTime, LoginPhraseList[Randonidx]));
                    LoginPhraseList.Remove(LoginPhraseList[Randonidx]);
                    tempTime += 5f;
                }
            }
        }
        StartCoroutine(WaitTime(MaxTime));
    }
    /// <summary>
    /// Shows the single given content on the bottom indicator through a zero-delay Interval, so the
    /// layout rebuild comes with it.
    /// </summary>
    public void ShowBottomLoadingWithText(string content = "", float MaxTime = 8f, TimeOutCallback timeoutCallback = null)
    {
        if (MidLoading != null && BottomLoading != null && PictureLoading != null)
        {
            m_timeoutCallback = timeoutCallback;
            _showLoadingObj(BottomLoading);
            var script = BottomLoading.GetComponent<LoadingParams>();
            float tempTime = 0;
            StartCoroutine(Interval(script, tempTime, content));
        }
        StartCoroutine(WaitTime(MaxTime));
    }
    /// <summary>
    /// The layout is rebuilt after each text change because the new string can change the text's
    /// preferred size.
    /// </summary>
    private IEnumerator Interval(LoadingParams script, float time, string content)
    {
        yield return Yielders.GetWaitForSeconds(time);
        script.Content.text = content;
        _ResetBottomLayout(script.Content, script.LoadingIcon);
    }

    /// <summary>
    /// Sets the text, applies the layout that matches type, and starts a timer. A missing text or
    /// icon returns before the timer starts, unlike the Show methods.
    /// </summary>
    private void _ResetLayout(Text contentText, GameObject icon, string cShowContent, LoadingType type, float MaxTime)
    {
        if (contentText == null || icon == null)
        {
            return;
        }
        contentText.text = cShowContent;
        switch (type)
        {
            case LoadingType.Picture:
                _ResetPictureLayout(contentText, icon);
                break;
            case LoadingType.Middle:
                _ResetMiddleLayout(contentText, icon);
                break;
            case LoadingType.Bottom:
                _ResetBottomLayout(contentText, icon);
                break;
        }
        StartCoroutine(WaitTime(MaxTime));
    }

    private void _ResetPictureLayout(Text contentText, GameObject icon)
    {
        if (contentText == null || icon == null)
        {
            return;
        }
        contentText.gameObject.SetActive(false);
        icon.SetActive(true);
        icon.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Turns the text back on, which undoes the picture layout's hiding when roles share one object
    /// through Awake's index clamping.
    /// </summary>
    private void _ResetMiddleLayout(Text contentText, GameObject icon)
    {
        if (contentText == null || icon == null)
        {
            return;
        }
        contentText.gameObject.SetActive(true);
        icon.SetActive(true);
    }

    private void _ResetBottomLayout(Text contentText, GameObject icon)
    {
        // GetComponentInParent checks the Text's own GameObject first, and every UI object has a
        // RectTransform, so the rebuild starts from the Text's own RectTransform.
        RectTransform topTrans = contentText.GetComponentInParent<RectTransform>();
        if (topTrans != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(topTrans);
        }
    }

    private IEnumerator WaitTime(float time)
    {
        // Example: a Show at 0 s with MaxTime 8 takes token 1, and another Show at 3 s takes token
        // 2. At 8 s the first timer sees 1 ≠ 2 and exits; at 11 s the second timer invokes the
        // callback and hides the object.
        int token = ++m_waitTimeToken;
        yield return Yielders.GetWaitForSeconds(time);
        if (token != m_waitTimeToken)
        {
            yield break;
        }
        if (m_timeoutCallback != null)
        {
            m_timeoutCallback();
            // Cleared after the call, so a stored callback runs at most once.
            m_timeoutCallback = null;
        }
        // Hiding this GameObject also stops its remaining coroutines, so phrase changes scheduled
        // after MaxTime never run.
        this.gameObject.SetActive(false);
    }
}
