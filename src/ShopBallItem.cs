/*
 * Shows one ball-skin entry in the shop. Setup picks which of the buy, watch-ad, use and in-use
 * buttons to show from the unlock state and the equipped ball. The button handlers unlock the skin
 * for 100 diamonds or after a rewarded video, then equip it through OnUse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBallItem : MonoBehaviour
{
    public int id;

    public Image ballImage;

    public Text sizeText;

    public Text price;

    public GameObject buttonBuy;

    public GameObject buttonWatchAd;

    public GameObject buttonUse;

    public GameObject buttonInUse;

    public BALL_UNLOCK_TYPE unlockType;

    public void Setup()
    {
        price.text = 100 + string.Empty;
        // Ids 14 and above get the larger size label.
        if (id >= 14)
        {
            sizeText.text = "40mm";
        }
        else
        {
            sizeText.text = "28mm";
        }
        int ballUnlocked = GManager.Instance.playerInfo.GetBallUnlocked(id);
        // Ball 0 counts as unlocked whatever its stored flag says.
        if (id == 0)
        {
            ballUnlocked = 1;
        }
        if (ballUnlocked == 0)
        {
            // A locked ball offers only one route, chosen by unlockType.
            if (unlockType == BALL_UNLOCK_TYPE.BUY)
            {
                buttonBuy.SetActive(true);
                buttonWatchAd.SetActive(false);
            }
            else
            {
                buttonBuy.SetActive(false);
                buttonWatchAd.SetActive(true);
            }
            buttonUse.SetActive(false);
            buttonInUse.SetActive(false);
        }
        else
        {
            buttonBuy.SetActive(false);
            buttonWatchAd.SetActive(false);
            if (GManager.Instance.playerInfo.m_UsingBall == id)
            {
                buttonInUse.SetActive(true);
                buttonUse.SetActive(false);
            }
            else
            {
                buttonInUse.SetActive(false);
                buttonUse.SetActive(true);
            }
        }
        ballImage.sprite = GManager.Instance.ballSprites[id];
    }

    /// <summary>
    /// With at least 100 diamonds it unlocks, deducts, saves and equips; otherwise it switches the
    /// shop to tab 0 instead of buying.
    /// </summary>
    public void OnBuy()
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
        if (GManager.Instance.playerInfo.m_Diamond >= 100)
        {
            GManager.Instance.playerInfo.SetBallUnlocked(id);
            // SetBallUnlocked stores the unlock itself; Save is still needed to persist the
            // reduced diamond count.
            GManager.Instance.playerInfo.m_Diamond -= 100;
            GManager.Instance.playerInfo.Save();
            OnUse();
        }
        else
        {
            PlayScene.Instance.panelShop.openTab = 0;
            PlayScene.Instance.panelShop.OnSelectTab(0);
        }
    }

    public void OnWatchAd()
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
        // When no rewarded video is loaded, the tap does nothing.
        if (AdmobController.Instance.IsRewardVideoLoaded())
        {
            AdmobController.Instance.ShowRewardVideo(RewardVideoType.UNLOCK_BALL, gameObject);
        }
    }

    /// <summary>
    /// Unlocks without a diamond cost and equips the ball at once.
    /// </summary>
    public void OnWatchAdComplete()
    {
        GManager.Instance.playerInfo.SetBallUnlocked(id);
        OnUse();
    }

    /// <summary>
    /// Saving, then reloading the ball tab and the ball sprite, makes the new choice visible
    /// straight away.
    /// </summary>
    public void OnUse()
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
        GManager.Instance.playerInfo.m_UsingBall = id;
        GManager.Instance.playerInfo.Save();
        PlayScene.Instance.panelShop.ballTab.Reload();
        GManager.Instance.RefreshBallAnchorSprite();
    }
}
