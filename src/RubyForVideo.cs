/*
 * Offers a reward video for currency while a video is ready and the "vc" balance is under 100,
 * rechecking every 3 seconds starting 0.1 s after Start. Watching grants 25 through
 * CurrencyManager's gradual grant, restarts a particle effect and plays the celebration sound.
 */
using UnityEngine;

public class RubyForVideo : MonoBehaviour
{
    public static RubyForVideo instance;

    public GameObject rubyForVideo;
    public ParticleSystem particle;

    private void Awake()
    {
        instance = instance == null ? this : instance;
    }

    void Start()
    {
        InvokeRepeating("CheckToShowRubyForVideo", 0.1f, 3f);
    }

    void CheckToShowRubyForVideo()
    {
        // Both conditions must hold, so once the balance reaches 100 the button hides on the next
        // check.
        if(IsVideoAvailable() && IStore.GetBalance("vc") < 100)
        {
            rubyForVideo.SetActive(true);
        }
        else
        {
            rubyForVideo.SetActive(false);
        }
    }

    bool IsVideoAvailable()
    {
        return com.ralvetro.services.AdManager.AdManager.IsAvailableRewardVideo();
    }

    public void ShowVideo()
    {
        rubyForVideo.SetActive(false);
        AdExpert.instance.ResetFlags();
        AdExpert.instance.ResetCounter();
        // With a video ready, the 25 currency is granted right after the video is requested. It
        // doesn't wait for a completion callback.
        if (IsVideoAvailable())
        {
            com.ralvetro.services.AdManager.AdManager.ShowRewardVideoAd(VideoType.GOLD_FOR_VIDEO);
            DoCelebration();
        }
    }

    public void DoCelebration()
    {
        CurrencyManager.instance.GiveVirtualCurrency(25);
        PlayParticle();
        PlaySound();
    }

    void PlayParticle()
    {
        // Stopping first makes Play restart the effect even while it is still running.
        particle.Stop();
        particle.Play();
    }

    void PlaySound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.celebrate);
    }
}
