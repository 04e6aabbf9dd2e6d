/*
 * A level button on the main menu map. Setup reads the player's current level and stars from
 * GManager to choose the background, the stars, one arrow from narrows and an ad badge.
 * CheckAdUnlock consumes the badge by recording it in PlayerPrefs and playing a reward video.
 * OnClick opens only levels at or below the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectLevel : MonoBehaviour {

    public int id;
    public Text textLevel;
    public System.Collections.Generic.List<GameObject> stars;

    public Image imageBG;
    public GameObject Ad;
    public System.Collections.Generic.List<GameObject> narrows;
    public void Setup(int _id)
    {
        this.id = _id;
        this.textLevel.text = this.id.ToString();

        int playerLevel = GManager.Instance.playerInfo.m_CurrentLevel;
        int star = 0;
                
        // Ids outside 1 to MAX_LEVEL show no stars.
        if (this.id >= 1 && this.id <= GlobalConfig.MAX_LEVEL)
        {
            star = GManager.Instance.playerInfo.GetStarLevel(this.id);
        }

        // set background
        if (this.id > playerLevel)
        {
            // Sprite index 0 marks levels above the player's, 2 the current level and 1 levels
            // already passed.
            this.imageBG.sprite = PlayScene.Instance.panelMainMenu.buttonSprites[0];
        }else if (this.id == playerLevel)
        {
            this.imageBG.sprite = PlayScene.Instance.panelMainMenu.buttonSprites[2];
        }
        else
        {
            this.imageBG.sprite = PlayScene.Instance.panelMainMenu.buttonSprites[1];
        }

        // set star
        for (int i = 0; i < 3; i++)
        {
            // The first star entries of three are lit, so stars must hold at least three objects.
            if (i < star)
            {
                this.stars[i].SetActive(true);
            }else
            {
                this.stars[i].SetActive(false);
            }
        }


        int n;

        // Chooses one arrow: last digits 6 to 9 give 0 and other digits give 2. Any multiple of 5
        // overrides this with 1, and MAX_LEVEL gets -1 so none is shown. For example, level 7
        // gives 0, level 3 gives 2 and level 15 gives 1.
        if (this.id % 10 > 5) {
            n = 0;
        }
        else {
            n = 2;
        }
        if (this.id % 5==0) {
            n = 1;
        }
        if (this.id==GlobalConfig.MAX_LEVEL) {
            n = -1;
        }

        for (int i = 0; i < narrows.Count; i++) {
            if (i == n) {
                narrows[i].SetActive(true);
            }
            else {
                narrows[i].SetActive(false);
            }
        }



        this.Ad.gameObject.SetActive(false);
        // The badge shows on levels above 5 that are multiples of 3, but only while a reward video
        // is loaded and the level's PlayerPrefs key is still 0. GetInt also returns 0 for a
        // missing key. Level 6 qualifies, and level 3 does not.
        if (this.id > 5 && this.id % 3 == 0 && AdmobController.Instance.IsRewardVideoLoaded() && PlayerPrefs.GetInt("IsVideo_Lv_" + id) == 0) {
            this.Ad.gameObject.SetActive(true);
        }
    }

    public void CheckAdUnlock() {


        if (this.Ad.activeSelf)
        {
            Debug.Log("CheckAdUnlock");
            this.Ad.gameObject.SetActive(false);

            // The key is set before the video plays, so later Setup calls keep the badge hidden
            // for this level.
            PlayerPrefs.SetInt("IsVideo_Lv_" + id, 1);
            Debug.Log(PlayerPrefs.GetInt("IsVideo_Lv_" + id));
            AdmobController.Instance.ShowRewardVideo(RewardVideoType.UNLOCK_LEVEL);
        }
        
    }


    public void OnClick()
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick);

        int playerLevel = GManager.Instance.playerInfo.m_CurrentLevel;

        // Locked levels only play the click sound.
        if (this.id <= playerLevel)
        {
            PlayScene.Instance.panelMainMenu.OnSelectedMap(this.id);
        }

    }
}
