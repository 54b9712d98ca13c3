/*
 * Singleton that plays a coin-spray effect after a delay, using DOTween sequences. When the delay
 * ends, it plays the erupt sound, queues the collect sound 1.2 seconds later, loads the GoldCoin
 * prefab and writes the amount text. It then unloads the prefab after its animation clip length.
 */
using UnityEngine;
using Gaple;
using DG.Tweening;

public class SprayGlodCoinHelper
{
    /// <summary>
    /// 显示泼洒金币动画
    /// </summary>
    /// <param name="content">泼洒的量</param>
    public void ShowSprayGlodCoinAni(string content,float DelayTime)
    {
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(DelayTime).AppendCallback(() =>
        { 
            _playShowEruptChipsAudioEffect();
            var sequence1 = DOTween.Sequence();
            // Queued before the prefab loads, so the collect sound plays even if loading fails.
            sequence1.AppendInterval(1.2f).AppendCallback(_playShowGetChipsNumAudioEffect);
            GameObject target = LoadResourcePrefabHelper.Instance().LoadPrefab("GoldCoin", PrefabName.Common, ResourceType.Dynamic, true);
            if (null == target)
            {
                return;
            }
            //total
            var uGT = target.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
            if (uGT != null)
            {
                uGT.text = content;
            }
            //动画播放
            Animation anim = target.GetComponent<Animation>();
            // With no Animation component, no unload is scheduled for the prefab here.
            if (null != anim)
            {
                var sequence2 = DOTween.Sequence();
                // anim.clip must be set; its length decides when the prefab is unloaded.
                sequence2.AppendInterval(anim.clip.length).AppendCallback(() => { LoadResourcePrefabHelper.Instance().UnLoadPrfab(target); });
            }
        });
    }

    //播放获取筹码的声音效果
    private void _playShowGetChipsNumAudioEffect()
    {
        AudioManager.Instance.SoundPlay(AudioType.Common_GetChips);
    }

    private void _playShowEruptChipsAudioEffect()
    {
        AudioManager.Instance.SoundPlay(AudioType.Common_EruptChips);
    }

    /// <summary>
    /// Created eagerly when the class is first used, and shared by every caller.
    /// </summary>
    private static readonly SprayGlodCoinHelper _Instance = new SprayGlodCoinHelper();
    public static SprayGlodCoinHelper Instance
    {
        get { return _Instance; }
    }
}
