using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReportBoard : MonoBehaviour
{
    private bool m_bIsInited = false;

    /// <summary>
    /// 头像
    /// </summary>
    public GameObject m_headObj = null;

    /// <summary>
    /// 名字
    /// </summary>
    public GameObject m_nameObj = null;

    /// <summary>
    /// 最终筹码自己
    /// </summary>
    public GameObject m_finalChipsText = null;

    /// <summary>
    /// 过牌筹码
    /// </summary>
    public GameObject m_passChipsText = null;

    /// <summary>
    /// 手牌筹码
    /// </summary>
    public GameObject m_handChipsText = null;

    /// <summary>
    /// 过牌花费时间
    /// </summary>
    public GameObject m_passTimeText = null;

    /// <summary>
    /// 手牌分数
    /// </summary>
    public GameObject m_handPokerPointText = null;

    /// <summary>
    /// 手牌
    /// </summary>
    public List<GameObject> m_arrPokers = new List<GameObject>();

    /// <summary>
    /// 手牌
    /// </summary>
    public List<Sprite> m_arrPoints = new List<Sprite>();

    /// <summary>
    /// Unused point count constant.
    /// </summary>
    private const int Point_Num = 6;

	
    public GameObject m_bankRuptIcon = null;


    public GameObject goMe;

    public GameObject headBg;

    /// <summary>
    /// Guards one-time setup through m_bIsInited; it currently does nothing else.
    /// </summary>
    private void Init()
    {
        if (m_bIsInited)
            return;

        m_bIsInited = true;
    }
    public void PlayEnterAnim()
    {
        // The animation sits on the first child, so changing the child order breaks the enter
        // animation silently.
        Animation anim = this.transform.GetChild(0).GetComponent<Animation>();
        if (anim)
        {
            anim.Play();
        }
    }
}
