/*
 * Loads and shows a banner, an interstitial and a rewarded video through the mobile ads library.
 * While the device is offline, setup tries again every 30 seconds. A remove-ads flag in
 * PlayerPrefs blocks the banner and the interstitial, but not the rewarded video. ShowRewardVideo
 * stores what to grant, and the rewarded event then calls OnRewardVideoCompleted, which hands out
 * that reward. After an ad closes, a new one is requested, so the next show call usually finds one
 * ready.
 */
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Singleton kept across scene loads; the first awakened copy stays Instance, and a copy made by
/// loading the scene again goes at once, so the video events keep one subscriber.
/// </summary>
public class AdmobController : MonoBehaviour {
    private static AdmobController m_sInstance;

    public static AdmobController Instance
    {
        get
        {
            return m_sInstance;
        }
    }

    void Awake()
    {
        if (m_sInstance && m_sInstance != this)
        {
            Destroy(this);
            return;
        }
        m_sInstance = this;
        DontDestroyOnLoad(this);
        InitAds();
    }

    void InitAds()
    {
        // With no network, Initialize is never called and rewardBasedVideo stays null; Invoke
        // calls this method again by name 30 seconds later, and keeps doing so until the device is
        // reachable.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            MobileAds.Initialize(GlobalConfig.ADMOB_APP_ID);

            rewardBasedVideo = RewardBasedVideoAd.Instance;
            // The handlers are attached only here, on a path that Awake reaches once per kept
            // instance, so each reward fires the grant once.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            // An absent key reads as 0, so the interstitial is preloaded until the remove-ads flag
            // is set to 1.
            if (PlayerPrefs.GetInt(KeyString.KEY_REMOVE_ADS, 0) == 0)
            {
                RequestInterstitial();
            }
            RequestRewardVideo();
        }
        else
        {
            Debug.Log("NO INTERNET!");
            Invoke("InitAds", 30);
        }
    }

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Set by ShowRewardVideo and read by OnRewardVideoCompleted; the values stay until the next
    /// ShowRewardVideo call.
    /// </summary>
    private RewardVideoType currentRewardType;
    private GameObject currentRewardObject;

    void RequestBanner()
    {
        string adUnitId = GlobalConfig.BANNER_ADS_ID;

        // The old banner is hidden and destroyed before it is replaced, so repeated calls keep a
        // single view.
        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
            bannerView = null;
        }

        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
            .Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    void RequestInterstitial()
    {
        string adUnitId = GlobalConfig.INTERSTITIAL_ADS_ID;

        // Initialize an InterstitialAd.
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }

        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdClosed += HandleOnAdClosed;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
            .Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    void RequestRewardVideo()
    {
        string adUnitId = GlobalConfig.REWARD_ADS_ID;


        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
            .Build();
        // Needs rewardBasedVideo to be set; it is called from InitAds after assignment, from the
        // close handler, and from CheckRewardVideo behind a null check.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowInterstitial()
    {
        // No interstitial on maps 0 to 2; for example, currentMap 2 returns here and 3 goes on.
        if (GManager.Instance.currentMap < 3)
            return;

        if (PlayerPrefs.GetInt(KeyString.KEY_REMOVE_ADS, 0) == 1)
            return;

        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            // If nothing is loaded yet, a fresh request is made instead, so a later call can show
            // it.
            RequestInterstitial();
        }
    }

    public void ShowAdBanner()
    {
        // Each call builds and loads a new top SmartBanner in place of any existing one.
        if (PlayerPrefs.GetInt(KeyString.KEY_REMOVE_ADS, 0) == 0)
        {
            RequestBanner();
        }
    }

    public void HideAdBanner()
    {
        // Only hides the banner; the view stays until RequestBanner or RemoveAds destroys it.
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public bool IsRewardVideoLoaded()
    {
        return rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
    }

    public void CheckRewardVideo()
    {
        // Before InitAds has reached the network there is no video to load yet; InitAds loads it.
        if(rewardBasedVideo != null && IsRewardVideoLoaded() == false)
        {
            RequestRewardVideo();
        }
    }

    /// <summary>
    /// ham nay de goi khi user mua unremove admob
    /// </summary>
    public void RemoveAds()
    {
        // Once saved, the flag makes InitAds, ShowInterstitial and ShowAdBanner skip their ads;
        // only the banner is removed right away.
        PlayerPrefs.SetInt(KeyString.KEY_REMOVE_ADS, 1);

        if(bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
            bannerView = null;
        }
    }

    public void ShowRewardVideo(RewardVideoType type, GameObject objectReward = null)
    {
        // Type and object are stored first so the editor's reward and the rewarded callback grant
        // what this call asks for.
        currentRewardType = type;
        currentRewardObject = objectReward;

        // In the editor the reward is granted at once, without a video.
        if (Application.isEditor)
        {
            OnRewardVideoCompleted();
        }

        // Outside the editor, if no video is loaded, nothing is shown and no reward is given;
        // IsRewardVideoLoaded lets callers check first.
        if (rewardBasedVideo != null && IsRewardVideoLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    void OnRewardVideoCompleted()
    {
        // GET_DIAMOND always adds 30 diamonds, CONTINUE resumes through the continue panel, and
        // UNLOCK_BALL calls the ShopBallItem on the stored object.
        switch (currentRewardType)
        {
            case RewardVideoType.GET_DIAMOND:
                if (currentRewardObject != null)
                {
                    GameObject go = SimplePool.Spawn("EffectDiamondAdd", currentRewardObject.transform.position, Quaternion.identity);
                    // The effect is parented under PlayScene and its local scale is reset to 1, so
                    // the new parent's scale does not resize it.
                    go.transform.SetParent(PlayScene.Instance.gameObject.transform);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.GetComponent<AddDiamondEffect>().Setup(30);
                }
                // The diamonds are added even without a reward object; only the visual effect
                // needs one.
                GManager.Instance.AddDiamond(30, false);

                break;
            case RewardVideoType.CONTINUE:
                PlayScene.Instance.panelContinue.OnContinueAdComplete();
                break;
            case RewardVideoType.UNLOCK_BALL:
                if (currentRewardObject != null)
                {
                    currentRewardObject.GetComponent<ShopBallItem>().OnWatchAdComplete();
                }
                break;
        }
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        // Requests the next interstitial as soon as one is dismissed.
        RequestInterstitial();
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // The rewarded and closed events are separate, so a video closed early reloads here
        // without any grant.
        RequestRewardVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
        OnRewardVideoCompleted();
    }
}
