/*
 * Plays the chosen popup sound when the object starts and the chosen click sound when Play is
 * called, skipping either one when it is set to None.
 */
using UnityEngine;

public class ObdavelPlaySound : MonoBehaviour
{
    [Header("添加【按钮点击时】音效，要去button onClick 添加 Play()")]
    [EnumLabel("点击按钮音效")]
    public AudioType ButtonClickSound;
    [Header("添加【弹框出现时】音效，在这里面选择,要啥有啥！！")]
    [EnumLabel("出现弹框音效")]
    public AudioType PopUpSound;

    void Start()
    {
        PlayOnStart();
    }

    public void Play()
    {
        if (ButtonClickSound != AudioType.None)
            PlayAudio(ButtonClickSound);
    }

    void PlayOnStart()
    {
        if (PopUpSound != AudioType.None)
            PlayAudio(PopUpSound);
    }

    void PlayAudio(AudioType type)
    {
        if (AudioManager.Instance == null)
        {
            Gaple.TFDebugLog.Error(" AudioManager.Instance is null");
            return;
        }
        // This goes through the manager's shared source, so each call cuts off the sound already
        // playing there.
        AudioManager.Instance.PlayAudio(type);
    }
}
