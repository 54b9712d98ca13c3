using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using System;
using System.Text;
using System.Numerics;
using System.IO;
using Gaple;
using UnityEngine.UI;

namespace Gaple.Table
{
public class CommonTool
{
    #region 公用方法
    static UnityEngine.UI.Text curNumText;
    //将数值转化为K M BT，有符号
    static string ConvertAmount2StrTran(long amount, int pointLen = 2)
    {
        string tmpAmount;
        string flag = string.Empty;

        if (amount < 0)//数值是负数，将符号保存
        {
            flag = "-";
            tmpAmount = (-amount).ToString();
        }
        else
        {
            flag = string.Empty;
            tmpAmount = amount.ToString();
        }

        //修改：最少为5位数时才进行转换
        if (tmpAmount.Length <= 4)
        {
            return flag + tmpAmount;
        }

        int tmpLen = tmpAmount.Length;//总长度
        string strBase = string.Empty;//单位
        int tmpBase = (tmpLen - 1) / 3;

        switch (tmpBase)
        {
            case 1:
                strBase = "K";
                break;
            case 2:
                strBase = "M";
                break;
            case 3:
                strBase = "B";
                break;
            case 4:
                strBase = "T";
                break;
            default:
                tmpBase = 4;
                strBase = "T";
                break;
        }
        int tmpLargeLen = tmpLen - tmpBase * 3;//整数部分的长度
        string tmpLarge = tmpAmount.Substring(0, tmpLargeLen);
        int tmpLen2 = pointLen > tmpAmount.Length - tmpLargeLen ? tmpAmount.Length - tmpLargeLen : pointLen;
        tmpAmount = tmpAmount.Substring(tmpLargeLen, tmpLen2);
        #region xls减少小数点后00
        tmpAmount = tmpAmount.TrimEnd("0".ToCharArray());//20170724减少尾部0
        #endregion

        string tmpPoint = ".";
        if (tmpAmount.Length > 0)
        {
            return flag + tmpLarge + tmpPoint + tmpAmount + strBase; //含小数点后数值，加单位
        }
        return flag + tmpLarge + strBase;//不含小数点后数值，加单位

    }

    static public string LoadJson(string cFilePath)
    {
        if (false == System.IO.File.Exists(cFilePath))
        {
            return null;
        }

        StreamReader cReader = new StreamReader(cFilePath);
        if (null == cReader)
            return null;
        string cJson = cReader.ReadToEnd();
        cReader.Close();
        return cJson;
    }

    static public string LoadText(string cFilePath)
    {
        TextAsset objTextAsset = ObdaVel.Main.AssetsLodHelper.Instance().LoadAsset<TextAsset>(cFilePath);
        if (null == objTextAsset)
        {
            return string.Empty;
        }
        return objTextAsset.text;
    }


    static public void GetTimeDeltaMs(float BeforeTime, string functionName, string prefabName)
    {
    }
    //还原高亮的橙色按钮
    static public void RecoverOrangeBtn(GameObject btn)
    {
        if (null == btn)
            return;
        Image imgHighlight = btn.transform.Find("Image_Highlight").GetComponent<Image>();
        GameObject textHighlight = btn.transform.Find("Text_Highlight").gameObject;
        if (null != imgHighlight && null != textHighlight)
        {
            //激活
            imgHighlight.color = Color.white;
            textHighlight.GetComponent<GradientColor>().firstColor = new Color(252f / 255f, 255f / 255f, 227f / 255f, 1);
            textHighlight.GetComponent<GradientColor>().secondColor = new Color(252f / 255f, 205f / 255f, 158f / 255f, 1);
            textHighlight.GetComponent<Outline>().effectColor = new Color(165f / 255f, 57f / 255f, 9f / 255f, 140f / 255f);
        }
    }

    //还原高亮的绿色按钮
    static public void RecoverGreenBtn(GameObject btn)
    {
        if (null == btn)
            return;
        Image imgHighlight = btn.transform.Find("Image_Highlight").GetComponent<Image>();
        GameObject textHighlight = btn.transform.Find("Text_Highlight").gameObject;
        if (null != imgHighlight && null != textHighlight)
        {
            //激活          
            imgHighlight.color = Color.white;
            textHighlight.GetComponent<GradientColor>().firstColor = new Color(252f / 255f, 255f / 255f, 227f / 255f, 1);
            textHighlight.GetComponent<GradientColor>().secondColor = new Color(107f / 255f, 236f / 255f, 110f / 255f, 1);
            textHighlight.GetComponent<Outline>().effectColor = new Color(17f / 255f, 53f / 255f, 0f / 255f, 140f / 255f);
        }
    }

    #region textTip
    // 提示字符信息
    /// <param name="bg">整块底色</param>
    /// <param name="bShow">是否现实</param>
    /// <param name="str">提示字符串</param>
    static public void UpdateTip(GameObject bg, bool bShow, string str)
    {
        if (null == bg || bg.activeSelf == bShow)
            return;

        bg.SetActive(bShow);
        if (bShow)
        {
            GameObject textTip = bg.transform.Find("Text_Tips").gameObject;
            UnityEngine.UI.Text textTips = textTip.GetComponent<UnityEngine.UI.Text>();
            if (null == textTips)
            {
                return;
            }

            textTips.text = str;
        }
    }
    #endregion

    #region joint by bg
    public static string ColorToHex(Color color)
    {
        int r = Mathf.RoundToInt(color.r * 255);
        int g = Mathf.RoundToInt(color.g * 255);
        int b = Mathf.RoundToInt(color.b * 255);
        int a = Mathf.RoundToInt(color.a * 255);
        string colorStr = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        return colorStr;
    }

    public static Color HexToColor(string hex)
    {
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        byte cc = 255;
        string cStr = "ff";
        if (hex.Length >= 8)
        {
            cStr = hex.Substring(6, 2);
        }
        if (!string.IsNullOrEmpty(cStr))
        {
            cc = byte.Parse(cStr, System.Globalization.NumberStyles.HexNumber);
        }

        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float a = cc / 255f;
        return new Color(r, g, b, a);
    }
    #endregion

    #region textTip auto vanish with count down
    // 提示字符信息 根据显示时间倒计时
    /// <param name="bg">整块底色</param>
    /// <param name="bShow">是否现实</param>
    /// <param name="str">提示字符串</param>
    static public void UpdateTipNeedCountDown(GameObject bg, bool bShow, string str, int appearTime)
    {
        if (null == bg || bg.activeSelf == bShow)
            return;

        bg.SetActive(bShow);
        if (bShow)
        {
            Transform objText_Tips = bg.transform.Find("Text_Tips");
            UnityEngine.UI.Text textTips = objText_Tips.GetComponent<UnityEngine.UI.Text>();

            if (null == textTips)
            {
                return;
            }

            textTips.text = str;

            Transform objText_Num = bg.transform.Find("Text_Num");
            curNumText = objText_Num.GetComponent<UnityEngine.UI.Text>();

            if (null == curNumText)
            {
                return;
            }
            _tipAppearCountDown(curNumText, appearTime);
        }
        else
        {
            _stopTipAppearCountDown();
        }
    }

    static private void _tipAppearCountDown(UnityEngine.UI.Text textTips, int appearTime)
    {
        if (appearTime < 0)
        {
            appearTime = 0;
        }
        TimerManager.Instance.Register("TipAppearCountDown", appearTime, 1f, _startTipAppearCountDownIntervalCallback, _startTipAppearCountDownEndCallback);
    }

    static void _startTipAppearCountDownIntervalCallback(int remainCountDown)
    {
        if (null == curNumText)
        {
            return;
        }
        curNumText.text = string.Format("{0}s", remainCountDown);
    }

    static void _startTipAppearCountDownEndCallback()
    {
        if (null == curNumText)
        {
            return;
        }
        curNumText.transform.parent.gameObject.SetActive(false);
    }

    public static void _stopTipAppearCountDown()
    {
        TimerManager.Instance.UnRegister("TipAppearCountDown");
    }

    #endregion
    public static PropType GetPropTypeByName(string cName)
    {
        string strPropType = cName.Substring(cName.Length - 1);
        int iPropType = Convert.ToInt32(strPropType);
        if (iPropType >= 1 && iPropType <= 6)
        {
            return (PropType)iPropType;
        }
        return PropType.Kiss;
    }

    public static bool JudgeParamNullException(object[] objs, string scriptsName, string functionName)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            if (null == objs[i])
            {
                TFDebugLog.Error(scriptsName, ":", functionName, " param is null");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 播放spine动画
    /// </summary>
    /// <param name="aniName">播放的笑脸的动作名</param>
    /// <param name="isLoop">是否循环</param>
    /// <returns>返回动画的秒数</returns>
    static public float PlaySpinePartAni(string aniName, Transform tfAni,float startFrame,float endFrame, bool isLoop = true, int trackIndex = 0)
    {
        if (null == tfAni)
        {
            TFDebugLog.Error("CommonTool:PlaySpineAni,tfAni is null");
            return 0;
        }
        tfAni.name = aniName;
        SkeletonGraphic anim = tfAni.GetComponent<SkeletonGraphic>();
        if (null == anim)
        {
            TFDebugLog.Error("CommonTool:PlaySpineAni,anim is null");
            return 0;
        }
        Spine.TrackEntry currentTrack = anim.AnimationState.SetAnimation(trackIndex, aniName, isLoop);
        //(30f)每秒30帧
        currentTrack.AnimationStart = startFrame / 30f;
        currentTrack.AnimationEnd = endFrame/30;
        float delay = currentTrack.AnimationEnd - currentTrack.AnimationStart;
        return delay;
    }
    /// <summary>
    /// 播放spine动画
    /// </summary>
    /// <param name="aniName">播放的笑脸的动作名</param>
    /// <param name="isLoop">是否循环</param>
    /// <returns>返回动画的秒数</returns>
    static public float PlaySpineAni(string aniName, Transform tfAni, bool isLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallback = null, bool isFlipX = false,bool isPlayAni = true)
    {
        if (null == tfAni)
        {
            TFDebugLog.Error("CommonTool:PlaySpineAni,tfAni is null");
            return 0;
        }
        tfAni.name = aniName;
        SkeletonGraphic anim = tfAni.GetComponent<SkeletonGraphic>();
        if (null == anim)
        {
            TFDebugLog.Error("CommonTool:PlaySpineAni,anim is null");
            return 0;
        }

        anim.initialFlipX = isFlipX;
        anim.startingAnimation = aniName;
        anim.startingLoop = isLoop;
        anim.Initialize(true);
        if (onCompleteCallback != null)
        {
            anim.AnimationState.Complete += onCompleteCallback;
        }

        SkeletonDataAsset skdataAsset = anim.skeletonDataAsset;
        if (null == skdataAsset)
            return 0;
        Spine.Animation sa = skdataAsset.GetSkeletonData(false).FindAnimation(aniName);
        if (sa == null) return 0;
        //不播放动画直接跳到结束
        if (!isPlayAni)
        {
            Spine.TrackEntry currentTrack = anim.AnimationState.GetCurrent(0);
            if (currentTrack != null)
            {
                currentTrack.TrackTime = sa.duration;
            }
        }
        return sa.duration;
    }

    public delegate void DelayTimeCallBack(params object[] objs);

    public void DelayTime(float delayTime, DelayTimeCallBack callback)
    {
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(delayTime).AppendCallback(() =>
        {
            callback();
        });
    }

    /// <summary>
    /// 播放动画2016/12/31 
    /// </summary>
    /// <param name="tfAni"></param>
    static public float PlayAnimation(Transform tfAni, string aniName = "")
    {
        if (null == tfAni)
        {
            return 0f;
        }

        Animation anim = tfAni.GetComponent<Animation>();
        if (null == anim)
        {
            return 0f;
        }

        float delaytime = 0f;
        if (anim.isPlaying)
        {
            anim.Stop();
        }
        if (string.IsNullOrEmpty(aniName))
        {
            delaytime = anim.clip.length;
            anim.Play();
        }
        else
        {
            AnimationClip clip = anim.GetClip(aniName);
            if (null == clip)
            {
                return 0f;
            }
            delaytime = clip.length;
            anim.Play(aniName);
        }
        return delaytime;
    }

    #endregion

    public static string getMd5FromFile(string file)
    {

        //把一个目录下的文件都生成一个md5值，暂时没有见到有权限的问题
        try
        {
            FileStream fs = System.IO.File.Open(file, System.IO.FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            TFDebugLog.Error("CommonTool | md5file() | " + ex.Message);
        }
        return string.Empty;
    }

    private static string strContent = string.Empty;

    public static string ReadTextFromFile(string filePath)
    {
        try
        {

            string strPath = filePath;
#if UNITY_ANDROID
			// 如果是安卓
			if (Application.platform == RuntimePlatform.Android)
			{
				WWW www = new WWW(strPath);
				while(!www.isDone){}
				return www.text;
			}
#endif
            return File.ReadAllText(strPath);
        }
        catch (Exception ex)
        {
            TFDebugLog.Error("CommonTool.cs | ReadTextFromFile() | " + ex.Message);
        }

        return string.Empty;
    }
}
}
