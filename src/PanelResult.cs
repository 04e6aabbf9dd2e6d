/*
 * Plays the stage-clear sequence. After a pause, stars appear one by one. Each newly earned star
 * advances a 0-100 reward bar, which pays 50 diamonds at 50 and 100 at 100. The star total, the
 * unlock and the per-stage stars are then saved, and only after that are Next and Close enabled.
 * Next moves to the following stage, showing a rewarded video instead of an interstitial on some
 * stages. Close returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelResult : MonoBehaviour
{
    public Text textLevel;
    public List<GameObject> stars;
    public Image imageRewardProgress;
    public GameObject diamond50;
    public GameObject diamond100;
    public Button buttonNext;
    public Button buttonClose;
    private bool pressed;
    public GameObject textAd;

    private void OnEnable()
    {
        AdmobController.Instance.CheckRewardVideo();
        pressed = false;
        for (int i = 0; i < 3; i++)
        {
            stars[i].SetActive(false);
        }

        int level = GManager.Instance.currentMap;
        textLevel.text = "Stage - " + level;
        int rewardProgress = GManager.Instance.playerInfo.m_RewardProgress;
        imageRewardProgress.fillAmount = rewardProgress / 100f;
        // Both stay disabled until coSetup reaches its end, where the stars and the unlock are
        // saved.
        buttonNext.interactable = false;
        buttonClose.interactable = false;
        // Warns ahead that Next will play a video, using the same test OnNext applies.
        if (IsPlayVideo())
        {
            textAd.SetActive(true);
        }
        else
        {
            textAd.SetActive(false);
        }
        StartCoroutine(coSetup());
    }

    private IEnumerator coSetup()
    {
        yield return new WaitForSeconds(0.6f);
        int rewardProgress = GManager.Instance.playerInfo.m_RewardProgress;
        int allStar = GManager.Instance.playerInfo.m_Star;
        int star = GManager.Instance.star;
        int infoCurrentLevel = GManager.Instance.playerInfo.m_CurrentLevel;
        int oldStar = GManager.Instance.playerInfo.GetStarLevel(GManager.Instance.currentMap);
        // Only stars beyond the stage's previous best count: replaying a 2-star stage for 3 stars
        // earns 1. A result no better than before gives zero or less, which means no progress and
        // no save.
        int starEarn = star - oldStar;
        int starEarnDown = starEarn;
        for (int i = 0; i < 3; i++)
        {
            if (i < star)
            {
                yield return new WaitForSeconds(0.25f);
                stars[i].SetActive(true);
                if (i == 0)
                {
                    SoundManager.Instance.PlaySoundFx(SoundName.Star1, 1.0f);
                }
                if (i == 1)
                {
                    SoundManager.Instance.PlaySoundFx(SoundName.Star2, 1.0f);
                }
                if (i == 2)
                {
                    SoundManager.Instance.PlaySoundFx(SoundName.Star3, 1.0f);
                }
                // Progress follows the first starEarn stars revealed. Example: progress 49,
                // previous best 1, now 3. The first star reaches 50 and pays 50 diamonds, the
                // second makes 51, and the third adds nothing.
                if (starEarnDown > 0)
                {
                    rewardProgress++;
                    imageRewardProgress.fillAmount = rewardProgress / 100f;
                    if (rewardProgress == 50)
                    {
                        GameObject effectFirst = SimplePool.Spawn("EffectDiamondAdd", diamond50.transform.position, Quaternion.identity);
                        effectFirst.transform.SetParent(PlayScene.Instance.gameObject.transform);
                        effectFirst.transform.localScale = new Vector3(1f, 1f, 1f);
                        effectFirst.GetComponent<AddDiamondEffect>().Setup(50);
                        GManager.Instance.AddDiamond(50);
                    }
                    if (rewardProgress == 100)
                    {
                        GameObject effectFirst = SimplePool.Spawn("EffectDiamondAdd", diamond100.transform.position, Quaternion.identity);
                        effectFirst.transform.SetParent(PlayScene.Instance.gameObject.transform);
                        effectFirst.transform.localScale = new Vector3(1f, 1f, 1f);
                        effectFirst.GetComponent<AddDiamondEffect>().Setup(100);
                        GManager.Instance.AddDiamond(100);
                        // Reaching 100 pays out and wraps the bar to 0 in the same step.
                        rewardProgress = 0;
                    }
                    // Progress only changes when starEarn > 0, so the Save below always persists
                    // it.
                    GManager.Instance.playerInfo.m_RewardProgress = rewardProgress;
                    starEarnDown--;
                }
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
        // Save star
        if (starEarn > 0)
        {
            allStar += starEarn;
            GManager.Instance.playerInfo.m_Star = allStar;
            // Unlocks the next stage only when it lies beyond the furthest stage reached so far.
            if (GManager.Instance.currentMap + 1 > infoCurrentLevel)
            {
                GManager.Instance.playerInfo.m_CurrentLevel = GManager.Instance.currentMap + 1;
            }
            GManager.Instance.playerInfo.Save();
            GManager.Instance.playerInfo.SetStarLevel(GManager.Instance.currentMap, star);
        }
        buttonNext.interactable = true;
        buttonClose.interactable = true;
    }

    public void OnNext()
    {
        if (!pressed)
        {
            pressed = true;
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1.0f);
            UIManager.Instance.HidePopup(PopupName.PopupResult);
            if (!IsPlayVideo())
            {
                AdmobController.Instance.ShowInterstitial();
            }
            else
            {
                // Flags the next stage so IsPlayVideo never picks it again.
                PlayerPrefs.SetInt("IsVideo_Lv_" + (GManager.Instance.currentMap + 1), 1);
                AdmobController.Instance.ShowRewardVideo(RewardVideoType.UNLOCK_LEVEL, null);
            }
            GManager.Instance.currentMap++;
            // Checked after the increment, so an offer check follows clearing stages 4, 9, 14 and
            // so on.
            if (GManager.Instance.currentMap % 5 == 0)
            {
                UIManager.Instance.CheckShowOffer();
            }
            if (GManager.Instance.currentMap > GlobalConfig.MAX_LEVEL)
            {
                GManager.Instance.currentMap = GlobalConfig.MAX_LEVEL;
            }
            GManager.Instance.Restart(true, 0.5f);
        }
    }

    /// <summary>
    /// Returns false under remove-ads. Otherwise it returns true only for a next stage above 5 that
    /// is a multiple of 3, with a video loaded and no saved flag. Clearing stage 8 gives next stage
    /// 9, which qualifies once; clearing 2 gives 3, which does not.
    /// </summary>
    private bool IsPlayVideo()
    {
        if (PlayerPrefs.GetInt(KeyString.KEY_REMOVE_ADS, 0) == 1)
        {
            return false;
        }
        int nextLevel = GManager.Instance.currentMap + 1;
        if (nextLevel > 5 && nextLevel % 3 == 0 && AdmobController.Instance.IsRewardVideoLoaded() && PlayerPrefs.GetInt("IsVideo_Lv_" + nextLevel) == 0)
        {
            return true;
        }
        return false;
    }

    public void OnClose()
    {
        if (!pressed)
        {
            pressed = true;
            AdmobController.Instance.ShowInterstitial();
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
            GManager.Instance.Restart(false);
            UIManager.Instance.HidePopup(PopupName.PopupResult);
            UIManager.Instance.ShowPopup(PopupName.PopupMainMenu);
        }
    }
}
