/*
 * Persists the sound-effect and background-music switches in PlayerPrefs through one eagerly
 * created shared instance. Each switch is stored as 1 or 0 under its own key. Reading treats a
 * missing key as on and any value other than 0 as on.
 */
using UnityEngine;

public class PlayerPrefsHelper
{
    public static PlayerPrefsHelper GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// 设置音效开关状态
    /// </summary>
    public void SetSoundsEffectOpen(bool isOpen)
    {
        if (isOpen)
        {
            PlayerPrefs.SetInt("OpenSoundsEffect", 1);
        }
        else
        {
            PlayerPrefs.SetInt("OpenSoundsEffect", 0);
        }
    }

    /// <summary>
    /// 读取音效开关状态
    /// </summary>
    /// <returns></returns>
    public bool GetSoundsEffectOpen()
    {
        // A first run with no saved value reports the sound as on.
        if (!PlayerPrefs.HasKey("OpenSoundsEffect"))
        {
            return true;
        }
        else
        {
            if (PlayerPrefs.GetInt("OpenSoundsEffect") == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 设置背景音乐开关状态
    /// </summary>
    public void SetBgMusicOpen(bool isOpen)
    {
        if (isOpen)
        {
            PlayerPrefs.SetInt("OpenBgMusic", 1);
        }
        else
        {
            PlayerPrefs.SetInt("OpenBgMusic", 0);
        }
    }

    /// <summary>
    /// 读取背景音乐开关状态
    /// </summary>
    /// <returns></returns>
    public bool GetBgMusicOpen()
    {
        if (!PlayerPrefs.HasKey("OpenBgMusic"))
        {
            return true;
        }
        else
        {
            if (PlayerPrefs.GetInt("OpenBgMusic") == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Created when the class is first used; GetInstance only returns this one object.
    /// </summary>
    private static readonly PlayerPrefsHelper _instance = new PlayerPrefsHelper();
}
