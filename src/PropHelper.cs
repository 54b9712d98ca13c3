/*
 * Plays a thrown-prop effect between two seats. It spawns the prop from the prop pool, flies it
 * along a three-point path from sender to receiver, then swaps it for a pooled spine animation and
 * plays the matching sound. PlayPropAnim starts the flight and uses a DOTween sequence to call
 * _propAnimFinished after the flight time. That method despawns the flying prop and schedules the
 * spine object's despawn after the animation length. The props daoju-3 and daoju-6 get an offset
 * landing point and no arc.
 */
using System;
using UnityEngine;
using Gaple;
using DG.Tweening;
using System.Collections.Generic;
using Gaple.Table;

public class PropHelper 
{

    private static readonly PropHelper _Instance = new PropHelper();

    public static PropHelper Instance
    {
        get
        {
            return _Instance;
        }
    }

    public PropHelper() { }

    public void PlayPropAnim(string propName,Vector3 sendPos,Vector3 recPos,int sendPosid, int recPosid,Transform tfParent)
    {
        // Only sender seat ids 0 to 4 are accepted; recPosid is not checked here.
        if(0 > sendPosid || sendPosid > 4)
        {
            TFDebugLog.Error("PropHelper::PlayPropAnim is error,sendposid : " + sendPosid);
            return;
        }

        if(null == tfParent)
        {
            TFDebugLog.Error("PropHelper::PlayPropAnim is error,tfParent is null!");
            return;
        }

        Transform tfProp = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.PropPoolName, propName, tfParent);
        if(null == tfProp)
            return;
        Animation propAni = tfProp.GetComponent<Animation>();
        if(null != propAni)
        {
            propAni.Play();
        }
        // endP is only where the flight ends; _propAnimFinished still receives the unadjusted
        // recPos for placing the landing animation.
        Vector3 endP = _getEndPos(sendPosid, recPosid, sendPos, recPos, propName);
        float tweenTime = _playSendFlyAnim(tfProp.gameObject, sendPos, endP, _getBezierHeight(propName));

        Sequence seqProp = DOTween.Sequence(); 
        // The callback runs after the 0.8 s returned by _playSendFlyAnim, not on the path tween's
        // own completion.
        seqProp.AppendInterval(tweenTime).AppendCallback(() =>
        {
            _propAnimFinished(tfProp,sendPos,recPos, propName,tfParent);
        });
    }

    //endpos is onlyto deal with tomato,add a offset for tomato cause it is a carrot
    private Vector3 _getEndPos(int nSendPosid,int nRecPosid,Vector3 sendPos,Vector3 recPos,string cPropName)
    {
        if (!cPropName.Equals("daoju-3") && !cPropName.Equals("daoju-6"))
            return recPos;

        // Shifts the landing point 10 units sideways towards the sender and 7 units up. For
        // example, with the sender at x=0 and the receiver at x=100, the end becomes x=90 with y
        // raised by 7. When both x values are equal, seats 1 and 2 land on the +x side and the
        // other seats on the -x side.
        float endPOffset = 10f;
        float offsetY = 7f;
        if (sendPos.x < recPos.x)
        {
            recPos = recPos + new Vector3(-endPOffset, offsetY, 0);
        }
        else if (sendPos.x > recPos.x)
        {
            recPos = recPos + new Vector3(endPOffset, offsetY, 0);
        }
        else
        {
            if (nSendPosid == 1 || nSendPosid == 2)
            {
                recPos = recPos + new Vector3(endPOffset, offsetY, 0);
            }
            else
            {
                recPos = recPos + new Vector3(-endPOffset, offsetY, 0);
            }
        }
        return recPos;
    }


    private float _getBezierHeight(string cPropName)
    {
        if (cPropName.Equals("daoju-3") || cPropName.Equals("daoju-6"))
            return 0;
        return 5f;
    }

    public float _playSendFlyAnim(GameObject prop, Vector3 sendPos,Vector3 endP,float fHeight)
    {
        float fSec = 0f;
        if (prop == null)
        {
            return fSec;
        }

        Vector3 startP = sendPos;
        prop.transform.position = startP;
        // The control point is the start-end midpoint with fHeight added to both x and y. For
        // example, start (0,0), end (100,40) and height 5 give (55, 25) at the start's z. With
        // height 0 the point lies on the straight line, so there is no arc.
        float bezierX = Mathf.Min(startP.x, endP.x) + Mathf.Abs(startP.x - endP.x) / 2 + fHeight;
        float bezierY = Mathf.Min(startP.y, endP.y) + Mathf.Abs(startP.y - endP.y) / 2 + fHeight;
        float bezierZ = startP.z;
        Vector3 bezierP = new Vector3(bezierX,bezierY,bezierZ);

        fSec = 0.8f;
        List<Vector3> tweenPointList = new List<Vector3>();
        tweenPointList.Add(startP);
        tweenPointList.Add(bezierP);
        tweenPointList.Add(endP);
        // A CatmullRom path through the three points over 0.8 s at linear ease, with a path
        // resolution of 10.
        prop.transform.DOPath(tweenPointList.ToArray(), fSec, PathType.CatmullRom,PathMode.Full3D,10).SetEase(Ease.Linear);
        return fSec;
    }

    //animation finished
    private void _propAnimFinished(Transform tfProp,Vector3 startPos,Vector3 endPos,string cPropName,Transform tfParent)
    {
        string propPoolName = ObjectPoolHelper.PropPoolName;
        ObjectPoolHelper.Instance.DespawnPrefab(tfProp,propPoolName);

        Transform tfPropSpineAni = ObjectPoolHelper.Instance.SpawnPrefab(propPoolName, PrefabName.Prop_Anim, tfParent);
        tfPropSpineAni.position = endPos;
        bool isRotate = false;
        PropType curType = CommonTool.GetPropTypeByName(cPropName);
        if(curType == PropType.Rose || curType == PropType.Bucket)
        {
            // Rose and Bucket animations are flipped when the sender is right of the receiver;
            // other types are never rotated.
            isRotate = startPos.x > endPos.x;
        }
        // The returned length decides when the spine object goes back to the pool.
        float aniTime = CommonTool.PlaySpineAni(cPropName,tfPropSpineAni,false,null,isRotate,true);
        Sequence seqAni = DOTween.Sequence();
        seqAni.AppendInterval(aniTime).AppendCallback(()=>
        {
            ObjectPoolHelper.Instance.DespawnPrefab(tfPropSpineAni, propPoolName);
        });
        
        //Play audio
        PlayerPropAudioEffect(curType);
    }
    
    ///
    /// <summary>
    /// Play the audio according to the prop type
    /// 0,1,2,3,4,5
    /// Bomb,Beer,Kiss,Bucket,Rose,Tomato
    /// Need to keep frame rate synchronous with prop animation frame
    /// </summary>
    private void PlayerPropAudioEffect(PropType theType)
    {
        switch (theType)
        {
            case PropType.Bomb:
                AudioManager.Instance.SoundPlay(AudioType.Table_Bomb, 1);
                break;
            case PropType.Beer:
                // Beer and Rose sounds are delayed 0.4 s and Bucket 0.5 s, while Bomb, Kiss and
                // Tomato play at once; any other type plays nothing.
                AudioManager.Instance.SoundPlayDelay(AudioType.Table_Beer, 0.4f, 1);
                break;
            case PropType.Kiss:
                AudioManager.Instance.SoundPlay(AudioType.Table_Kiss, 1);
                break;
            case PropType.Bucket:
                AudioManager.Instance.SoundPlayDelay(AudioType.Table_Bucket, 0.5f, 1);
                break;
            case PropType.Rose:
                AudioManager.Instance.SoundPlayDelay(AudioType.Table_Rose, 0.4f, 1);
                break;
            case PropType.Tomato:
                AudioManager.Instance.SoundPlay(AudioType.Table_Tomato, 1);
                break;
            default:
                break;
        }
    }
    
    
}
