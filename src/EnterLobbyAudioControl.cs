/*
 * On start, stops all audio through the shared audio manager, then starts background music with
 * its AudioBGMToggle value.
 */
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

public class EnterLobbyAudioControl : MonoBehaviour
{
    void Start()
    {
        AudioManager.Instance.StopAllSound();
        AudioManager.Instance.PlayBgMusic(AudioManager.Instance.AudioBGMToggle);
    }
}
