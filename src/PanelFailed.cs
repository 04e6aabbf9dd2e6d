/*
 * Drives the stage-failed popup. It shows the stage number, then either restarts or resets and
 * returns to the main menu, trying an interstitial ad first in each case.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFailed : MonoBehaviour
{
    public Text textLevel;
    /// <summary>
    /// Cleared on enable; the first button press sets it so a restart cannot run twice.
    /// </summary>
    private bool pressed;

    private void OnEnable()
    {
        AdmobController.Instance.CheckRewardVideo();
        pressed = false;
        int level = GManager.Instance.currentMap;
        textLevel.text = "Stage - " + level;
    }

    public void OnRetry()
    {
        if (!pressed)
        {
            pressed = true;
            AdmobController.Instance.ShowInterstitial();
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1.0f);
            UIManager.Instance.HidePopup(PopupName.PopupFailed);
            // This is the same call PanelResult.OnNext makes after advancing currentMap. Here
            // currentMap is left unchanged.
            GManager.Instance.Restart(true, 0.5f);
        }
    }

    public void OnClose()
    {
        if (!pressed)
        {
            pressed = true;
            AdmobController.Instance.ShowInterstitial();
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1.0f);
            GManager.Instance.Restart(false);
            UIManager.Instance.HidePopup(PopupName.PopupFailed);
            UIManager.Instance.ShowPopup(PopupName.PopupMainMenu);
        }
    }
}
