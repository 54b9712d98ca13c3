/*
 * Plays the game's sounds through three kinds of AudioSource: a background source, one shared
 * source for single sounds, and short-lived child objects for effects that may overlap. Start
 * loads the saved on/off settings into the two toggles. SoundPlay and SoundPlayDelay create a
 * named child that a coroutine destroys once its clip ends, and SoundStop finds such a child by
 * name to end it early. Clips are looked up by AudioType through clipController.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Gaple;

public class AudioManager : MonoBehaviour
{
	private static AudioManager instanceManager = null;
	public static AudioManager Instance
	{
		get
        {
			// The scene is searched only while nothing has been found, and a null result is not
			// cached, so the search repeats on later calls.
			if (instanceManager == null)
            {			
				instanceManager = FindObjectOfType<AudioManager>();
			}
			return instanceManager;
		}
	}
	public AudioSource asBgMusic;
    public AudioSource asCurPlay;

    [SerializeField]
    private AudioSource currentAudioPlayer;

    /// <summary>
    /// 音效的播放控制开关
    /// </summary>
    public bool AudioEffectToggle = true;

	public bool AudioBGMToggle = true;

    public AudioClipController clipController;

    void Start()
	{
		Init();
	}

    public void Init()
    {
		//背景音乐
		bool ison = PlayerPrefsHelper.GetInstance().GetBgMusicOpen();
		// This starts or stops the background source at once, while the effect setting below only
		// sets the flag.
		SwitchBgMusicToggle(ison);
		//音效
		bool issoundefectopen = PlayerPrefsHelper.GetInstance().GetSoundsEffectOpen();		
		SwitchAudioEffectToggle(issoundefectopen);
	}
    public void SoundPlay(AudioType type, float volume=1f)
    {
		if (AudioEffectToggle)
		{
			var audioClip = GetAudioClip(type);
			// The child is named after the AudioType, and SoundStop needs that name to stop it.
			PlayClip(audioClip, volume, type.ToString());
		}       
    }
	/// <summary>
	/// 延时播放
	/// </summary>
	/// <param name="type"></param>
	/// <param name="delay"></param>
	/// <param name="volume"></param>
	public void SoundPlayDelay(AudioType type,float delay, float volume = 1f)
	{
		if (AudioEffectToggle)
		{
			var audioClip = GetAudioClip(type);
			if (audioClip != null)
			{
				// Here the child is named after the clip, not the AudioType, so SoundStop needs
				// the clip's name instead.
				PlayClipDelay(audioClip, delay, volume, audioClip.name);
			}
		}
	}
	public void SoundStop(string audioname, float delay = 0)
	{
		if (delay > 0)
		{
			// The coroutine waits on this manager, then calls this method again with delay 0.
			StartCoroutine(DelayToStopAudioEffect(audioname, delay));
		}
		else
		{
			// Only the first direct child with this name is destroyed, so another sound with the
			// same name keeps playing.
			var audiotrans = transform.Find(audioname);
			if (audiotrans != null)
			{
				Destroy(audiotrans.gameObject);
			}
		}
    }
    public void PlayAudio(AudioType type)
    {
		if (AudioEffectToggle)
		{
			// Each call cuts off whatever the shared source was playing.
			asCurPlay.Stop();
			//不能在这里面判断Bgm开关,因为还有其他声音，开关bgm的时候其他声音也会受影响
			asCurPlay.clip = GetAudioClip(type);
			if(null == asCurPlay.clip)
            {
				TFDebugLog.Error("AudioManager:PlayAudio,", type," is null!");
			}
			asCurPlay.Play();
		}
    }

    public void PlayBgMusic(bool isPlay)
    {
        if (isPlay)
        {
            // A track that is already running is not restarted from its beginning.
            if (!Instance.asBgMusic.isPlaying)
            {
                Instance.asBgMusic.Play();
            }
		}
        else
        {
            Instance.asBgMusic.Stop();
		}
    }

	/// <summary>
	/// 关闭所有声音
	/// </summary>
	public void StopAllSound()
	{
        if (null == asCurPlay)
            return;
        // Only the shared source stops, while effect children and the background source keep
        // playing.
        asCurPlay.Stop();
	}

    public AudioClip GetAudioClip(AudioType type)
    {
        // With no controller this returns null, so SoundPlay plays nothing and PlayAudio logs an
        // error.
        if (null == clipController)
            return null;
        AudioClip clip = clipController.GetAudioClip(type);
        return clip;
    }

    #region Clip

    private void PlayClip(AudioClip audioClip, float volume = 1f, string audioName = null)
    {
		if (audioClip == null)
		{
			return;
		}
        GameObject go = new GameObject(audioName == null ? "SoundClip" : audioName);
        go.transform.SetParent(transform);
        AudioSource source = go.AddComponent<AudioSource>();
        StartCoroutine(PlayClipEndDestroy(audioClip, go));
        source.pitch = 1;
        source.volume = volume;
        source.clip = audioClip;
        source.Play();
        // Only the most recently created source is kept here.
        currentAudioPlayer = source;
    }
	private void PlayClipDelay(AudioClip audioClip, float delay, float volume = 1f, string audioName = null)
	{
		if (audioClip == null)
		{
			return;
		}
		GameObject go = new GameObject(audioName == null ? "SoundClip" : audioName);
		go.transform.SetParent(transform);
		AudioSource source = go.AddComponent<AudioSource>();
		StartCoroutine(PlayClipEndDestroy(audioClip, go,delay));
		source.pitch = 1;
		source.volume = volume;
		source.clip = audioClip;
	    source.PlayDelayed (delay);		
		currentAudioPlayer = source;
	}
	private IEnumerator PlayClipEndDestroy(AudioClip audioclip,GameObject soundobj,float delay = 0)
    {
        if (soundobj == null || audioclip == null)
        {
            yield break;
        }
        // For a 2 s clip with a 0.5 s delay and timeScale 1, the object is destroyed after 2.5 s.
        yield return Yielders.GetWaitForSeconds(audioclip.length * Time.timeScale + delay);
        // SoundStop may already have destroyed the object, so it is checked again.
        if (soundobj != null)
            GameObject.Destroy(soundobj);
    }
	private IEnumerator DelayToStopAudioEffect(string audioName,float delay)
    {
         if (delay>0)
        {
            yield return Yielders.GetWaitForSeconds(delay);
            SoundStop(audioName,0);
        }
    }

    #endregion

    public void SwitchAudioEffectToggle(bool isPlay)
    {
        this.AudioEffectToggle = isPlay;
	}

    public void SwitchBgMusicToggle(bool isPlay)
    {
		PlayBgMusic(isPlay);		
        this.AudioBGMToggle = isPlay;
	}
}
