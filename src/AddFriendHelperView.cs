/*
 * Plays a fly-to-player animation from one seat to another at the table. Start reads the four seat
 * transforms from the parent's PlayerInfoView and gives each FlyObjectAdjust in FlyToPlayer its
 * sending seat. PlayAddFriendAnim then sets the receiving seat, starts the path flight on a node
 * under the sender's animation object, and after one second plays that node's DOTween animations
 * and sounds. Start must have run first, because the seat transforms stay null until then.
 */
using UnityEngine;
using Gaple;
using System.Collections.Generic;

public class AddFriendHelperView : strange.extensions.mediation.impl.EventView
{
    Transform LeftPlayr;

    Transform TopPlayr;

    Transform RightPlayr;

    Transform BottomPlayr;

    /// <summary>
    /// Needs at least four entries, indexed by seat id: 0 Down, 1 Left, 2 Top, 3 Right.
    /// </summary>
    public Transform[] FlyToPlayer;


    public List<GameObject> m_arrAddFriendAnims = new List<GameObject>();
    protected override void Start()
    {
        base.Start();
        // tfPlayer is read in the order bottom, left, top, right, which is the same order
        // getPosNameByPosId uses.
        BottomPlayr = this.transform.parent.GetComponent<PlayerInfoView>().tfPlayer[0];
        LeftPlayr = this.transform.parent.GetComponent<PlayerInfoView>().tfPlayer[1];
        TopPlayr = this.transform.parent.GetComponent<PlayerInfoView>().tfPlayer[2];
        RightPlayr = this.transform.parent.GetComponent<PlayerInfoView>().tfPlayer[3];

        FlyToPlayer[0].GetComponent<FlyObjectAdjust>().sendPlayer = BottomPlayr;
        FlyToPlayer[1].GetComponent<FlyObjectAdjust>().sendPlayer = LeftPlayr;
        FlyToPlayer[2].GetComponent<FlyObjectAdjust>().sendPlayer = TopPlayr;
        FlyToPlayer[3].GetComponent<FlyObjectAdjust>().sendPlayer = RightPlayr;
    }

    public void PlayAddFriendAnim(int nSendPosid,int nRecPosid)
    {
        // The sender id must index m_arrAddFriendAnims; an out-of-range sender returns with no
        // animation.
        if (nSendPosid < 0 || nSendPosid >= m_arrAddFriendAnims.Count)
        {
            return;
        }
        string sName = getPosNameByPosId(nSendPosid);
        string sGetName = getPosNameByPosId(nRecPosid);
        GameObject GO_anim = m_arrAddFriendAnims[nSendPosid];
        // For receiver 2, sNodeName is "To_Top". That child is found under the sender's animation
        // object, and its parent is the node that flies.
        string sNodeName = "To_" + sGetName;
        // A receiver id outside 0–3 maps to an empty name, so no case matches and recPlayer keeps
        // the value it had before.
        switch (sGetName)
        {
            case "Down":
                FlyToPlayer[nSendPosid].GetComponent<FlyObjectAdjust>().recPlayer = BottomPlayr;
                break;
            case "Left":
                FlyToPlayer[nSendPosid].GetComponent<FlyObjectAdjust>().recPlayer = LeftPlayr;
                break;
            case "Top":
                FlyToPlayer[nSendPosid].GetComponent<FlyObjectAdjust>().recPlayer = TopPlayr;
                break;
            case "Right":
                FlyToPlayer[nSendPosid].GetComponent<FlyObjectAdjust>().recPlayer = RightPlayr;
                break;
        }
        GameObject GO_end = GO_anim.transform.Find(sNodeName).parent.gameObject;
        float time = 0;
        FlyObjectAdjust adjust = GO_end.GetComponent<FlyObjectAdjust>();
        // GetDoPathInfo runs before m_DurationList is read, so the check below sees the current
        // path data.
        adjust.GetDoPathInfo();
        if (adjust != null && adjust.m_DurationList != null && adjust.m_DurationList.Count > 0)
        {
            adjust.StartFly(sNodeName);
            // time becomes the first path duration, or 0.8 seconds when no durations are
            // available.
            time = adjust.m_DurationList[0];
        }
        else
        {
            TFDebugLog.Error("PlayerInfoView::PlayGiveChipAnim, adjust : ", adjust == null ? -1 : 0, " list :", adjust != null && adjust.m_DurationList != null ? adjust.m_DurationList.Count : -1);
            time = 0.8f;
        }
        // The node is activated before Animation.Play and CreateTween so that both act on an
        // active object.
        if (!GO_end.activeSelf)
        {
            GO_end.SetActive(true);
        }
        Animation anim = GO_end.GetComponent<Animation>();
        if (null != anim)
        {
            anim.Play();
        }
        DG.Tweening.DOTweenAnimation[] arrAnims = GO_end.GetComponents<DG.Tweening.DOTweenAnimation>();
        for (int i = 0; i < arrAnims.Length; i++)
        {
            // Tweens are built now and played forward by the sequence below after a one-second
            // interval.
            arrAnims[i].CreateTween();
        }
        DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
        seq.AppendInterval(1f).AppendCallback(() =>
        {
            for (int i = 0; i < arrAnims.Length; i++)
            {
                arrAnims[i].DOPlayForward();
                // Both sounds sit inside the loop, so they play once for each DOTweenAnimation on
                // the node.
                AudioManager.Instance.SoundPlay(AudioType.Table_AddFriend, 1f);
                AudioManager.Instance.SoundPlay(AudioType.Table_AddFriendComplete, 1f);
            }
        });
    }

    /// <summary>
    /// Maps a seat id to the suffix used in node names and in the receiver switch; any other id
    /// gives an empty string.
    /// </summary>
    private string getPosNameByPosId(int posid)
    {
        switch (posid)
        {
            case 0:
                return "Down";
            case 1:
                return "Left";
            case 2:
                return "Top";
            case 3:
                return "Right";
            default:
                return string.Empty;
        }
    }
}
