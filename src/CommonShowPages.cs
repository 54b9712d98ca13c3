/*
 * Runs a tab bar in which each Bind pairs a tab button, goName, with its page, goValue. Awake
 * wires click, press and exit handlers on every button and selects the first tab. Selecting a tab
 * shows only its page and moves the shared goHightLight onto it, either instantly or over
 * sliderTime. StorePreviousBtn tracks the highlighted tab, which decides which animations play on
 * switch and on press.
 */
using UnityEngine;
using UnityEngine.UI;
using Gaple.Table;
using DG.Tweening;

public class CommonShowPages : MonoBehaviour
{
	public enum TabSwitchType
	{
		Slider = 0,
		SwitchQuick = 1,
	}
	public TabSwitchType m_type = TabSwitchType.SwitchQuick;
	public Bind[] Binds;
	GameObject autoToggleObjc;

	public GameObject goHightLight;

	GameObject StorePreviousBtn;
	public float sliderTime;

	bool _isPress = false;
	void Awake()
	{
		// Every goName must be non-null here, because handlers are attached to each one.
		for (int i = 0; i < Binds.Length; i++)
		{
			ClickListenerEvent.Get(Binds[i].goName).onClick = ClickBtn;
			ClickListenerEvent.Get(Binds[i].goName).onDown = DownBtn;
			ClickListenerEvent.Get(Binds[i].goName).onExit = ExitBtn;
		}

		ShowDefaultTab(0);
	}
	/// <summary>
	/// Selects a tab without animation, and the highlight jumps straight to the tab's position. The
	/// index must be inside Binds, so Awake needs at least one entry.
	/// </summary>
	public void ShowDefaultTab(int index)
	{
		autoToggleObjc = Binds[index].goName;
		StorePreviousBtn = Binds[index].goName;
		InitBtnStatus(autoToggleObjc);
	}

	private void InitBtnStatus(GameObject go)
	{
		for (int i = 0; i < Binds.Length; ++i)
		{
            Bind b = Binds[i];
            if (null == b.goName)
            {
                continue;
            }
			bool isOn = b.goName == go;
			
			if (isOn && goHightLight != null)
			{
				goHightLight.transform.position = go.transform.position;
			}
			SetTextAlpha(b.goName, isOn);
			ShowTabValue(b.goValue, isOn);
		}
	}
	private void SetTextAlpha(GameObject go, bool isShowHighlight)
    {   // 在4.5.6上面会重复调用该方法，导致堆越摧毁，计划增加缓存， 但发现需要生成的GameObj无法确定，因此不加缓存
        // Highlight text is opaque only when the tab is selected, and normal text only when it is
        // not. A missing Text_Highlight child returns before Text_Normal is touched.
        Transform tfHighLight = go.transform.Find("Text_Highlight");
        if (null == tfHighLight)
        {
            return;
        }
		Text txtHighlight = tfHighLight.GetComponent<Text>();
		if (null != txtHighlight)
		{
			Color color = txtHighlight.color;
			color.a = isShowHighlight ? 1 : 0;
			txtHighlight.color = color;
		}

        Transform tfNormal = go.transform.Find("Text_Normal");
        if (null == tfNormal)
        {
            return;
        }
		Text txtNormal = tfNormal.GetComponent<Text>();
		if (null != txtNormal)
		{
			Color color = txtNormal.color;
			color.a = isShowHighlight ? 0 : 1;
			txtNormal.color = color;
		}
	}

    /// <summary>
    /// _isPress lets ExitBtn undo the press animation only while a press is in progress.
    /// </summary>
    private void DownBtn(GameObject go)
    {
        _isPress = true;
        _controlTabTextState(go, true);
	}

	public void ClickBtn(GameObject go)
	{
        _isPress = false;
        _controlTabTextState(go, false);
		_refreshBtnStatus(go);
    }

    private void ExitBtn(GameObject go)
    {
        if (_isPress)
        {
            _controlTabTextState(go, false);
            _isPress = false;
        }
    }

	/// <summary>
	/// Appear and disappear animations play only when the clicked tab differs from
	/// StorePreviousBtn. If goHightLight is null, StorePreviousBtn is not updated and only the
	/// pages switch.
	/// </summary>
	private void _refreshBtnStatus(GameObject goClick, bool showAnimation = true)
	{
		for (int i = 0; i < Binds.Length; i++)
		{
			GameObject go = Binds[i].goName;
			if (go == goClick && goHightLight != null)
			{
				if (showAnimation && null != StorePreviousBtn && goClick != StorePreviousBtn)
				{
					CommonTool.PlayAnimation(goClick.transform, "Slider_Button_Appear");
					//說明：為了讓退出按鈕時的slider平滑消失； 這很詭异
					CommonTool.PlayAnimation(StorePreviousBtn.transform, "Slider_Button_Disappear");
				}

				if (showAnimation)
				{
					TabHightLight(m_type, Binds[i].goName);
				}
			}
			ShowTabValue(Binds[i].goValue, go == goClick);
		}
	}

	private void ShowTabValue(GameObject go, bool bShow)
	{
		if (null == go)
        {
			return;
        }
		go.SetActive(bShow);
	}

    /// <summary>
    /// The highlighted tab animates the shared highlight object, while any other tab animates its
    /// own Text_Normal child.
    /// </summary>
    private void _controlTabTextState(GameObject go, bool isPress)
    {
        string AniName = string.Empty;
        // 用於控制按鈕形狀（slider tab 使用)
        if (StorePreviousBtn == go)
        {
            AniName = isPress ? "Tab_Highlight" : "Tab_Normal";
            CommonTool.PlayAnimation(goHightLight.transform, AniName);
        }
        else
        {
            Transform  tfNormal = go.transform.Find("Text_Normal");
            if (null == tfNormal)
            {
                return;
            }
            AniName = isPress ? "Text_Highlight" : "Text_Normal";
            CommonTool.PlayAnimation(tfNormal, AniName);
        }
    }

	/// <summary>
	/// SwitchQuick moves the highlight with a zero-length tween and Slider moves it over sliderTime
	/// seconds. The parameter hides the field of the same name.
	/// </summary>
	public void TabHightLight(TabSwitchType m_type,GameObject goClick)
	{
		if (m_type == TabSwitchType.SwitchQuick)
        {
			goHightLight.transform.DOMove(goClick.transform.position, 0f, false);
        }
		else
		{
			goHightLight.transform.DOMove(goClick.transform.position, sliderTime, false);
		}

		StorePreviousBtn = goClick;
	}
}
