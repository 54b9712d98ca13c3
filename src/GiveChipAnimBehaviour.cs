/*
 * Flies chipNum chip objects along Bezier curves from one seat's head background to another's.
 * Seat ids map to children named BottomPlayer, LeftPlayer, TopPlayer and RightPlayer, each with a
 * HeadBg child whose world position is used.
 */
using UnityEngine;
using ObdaVel.Main;
using System;

public class GiveChipAnimBehaviour : MonoBehaviour
{
    public void PlayGiveChipAnim(int sendid,int getid,int chipNum = 3)
    {
        Vector3 sendPos = GetPlayerPosById(sendid);
        Vector3 getPos = GetPlayerPosById(getid);
        string path = string.Empty;
        for (var i = 0;i < chipNum;i++)
        {

            var node = Instantiate(AssetsLodHelper.Instance().LoadAsset<GameObject>(path ));
            node.transform.SetParent(this.transform);
            node.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            BezierBehaviour bezierBehaviour = node.AddComponent<BezierBehaviour>();
            // The first control point is jittered by up to 5 in x and 15 in y around the sender.
            Vector3 node2 = new Vector3(UnityEngine.Random.Range(sendPos.x - 5, sendPos.x + 5), UnityEngine.Random.Range(sendPos.y - 15, sendPos.y + 15), sendPos.z);

            // a1 is the midpoint x in either order: sender x 0 and receiver x 100 give 50.
            float a1 = getPos.x > sendPos.x ? sendPos.x + Math.Abs(getPos.x - sendPos.x) / 2 : getPos.x + Math.Abs(getPos.x - sendPos.x) / 2;
            // b1 and b2 lie 20 above the higher and the lower seat. With sender y 10 and receiver
            // y 40, b1 is 60 and b2 is 30, so node3's y is picked between 30 and 60.
            float b1 = getPos.y > sendPos.y ? getPos.y + 20 : sendPos.y + 20;
            float b2 = getPos.y > sendPos.y ? sendPos.y + 20 : getPos.y + 20;

            Vector3 node3 = new Vector3(a1, UnityEngine.Random.Range(b1, b2), sendPos.z);
            // Each chip takes 2.5 seconds and ends at the receiver's HeadBg.
            bezierBehaviour.StartBezier(2.5f, node2, getPos, node3, null);
            node.transform.Rotate(Vector3.up * 1f);
        }
    }


    private string GetNameByPosid(int posid)
    {
        switch (posid)
        {
            case 0:
                return "BottomPlayer";
            case 1:
                return "LeftPlayer";
            case 2:
                return "TopPlayer";
            case 3:
                return "RightPlayer";
            default:
                // Any id outside 0–3 falls back to BottomPlayer.
                return "BottomPlayer";
        }
    }

    private Vector3 GetPlayerPosById(int posid)
    {
        string playname = GetNameByPosid(posid);
        GameObject player = this.gameObject.transform.Find(playname).gameObject;
        return player.gameObject.transform.Find("HeadBg").gameObject.transform.position;
    }


}
