/*
 * Runs the popup offered when a run is lost. A paid continue spends 200 diamonds and calls
 * Continue(3), a rewarded video leads to Continue(1) through OnContinueAdComplete, and closing
 * hands over to the failed popup. The pressed flag is reset on every enable and is set by each
 * action that closes the popup, so only one of them runs per showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelContinue : MonoBehaviour
{
    /// <summary>
    /// Guards against a second tap while the popup hides, which would spend diamonds twice or stack
    /// popups.
    /// </summary>
    private bool pressed;
    public Button buttonAd;

    private void OnEnable()
    {
        pressed = false;
        // The ad button reflects whether a reward video was loaded at the moment the popup opened.
        // It is not refreshed while the popup stays open.
        if (AdmobController.Instance.IsRewardVideoLoaded())
        {
            buttonAd.interactable = true;
        }
        else
        {
            buttonAd.interactable = false;
        }
    }

    public void OnContinue()
    {
        if (!pressed)
        {
            pressed = true;
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1.0f);

            // Exactly 200 is enough. The new balance is saved before the popup hides and the game
            // resumes.
            if (GManager.Instance.playerInfo.m_Diamond >= 200)
            {
                GManager.Instance.playerInfo.m_Diamond -= 200;
                GManager.Instance.playerInfo.Save();
                UIManager.Instance.HidePopup(PopupName.PopupContinue);
                GManager.Instance.Continue(3);
            }
            else
            {
                // Not enough gems: send the player to the starter offer if it is still available,
                // otherwise to the shop, and leave this popup's buttons working for the return.
                pressed = false;
                if (GManager.Instance.playerInfo.IsOfferAvailable())
                {
                    UIManager.Instance.ShowPopup(PopupName.PopupStarterPack);
                }
                else
                {
                    PlayScene.Instance.panelShop.openTab = 0;
                    UIManager.Instance.ShowPopup(PopupName.PopupShop);
                }
            }
        }
    }

    public void OnContinueAd()
    {
        // pressed is not set here, so the popup stays usable if the video never plays.
        // OnContinueAdComplete is what closes it.
        if (!pressed)
        {
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1.0f);
            if (AdmobController.Instance.IsRewardVideoLoaded())
            {
                AdmobController.Instance.ShowRewardVideo(RewardVideoType.CONTINUE, null);
            }
        }
    }

    public void OnContinueAdComplete()
    {
        // Sets pressed without checking it, because OnContinueAd left the flag clear and the
        // reward must still apply.
        pressed = true;
        UIManager.Instance.HidePopup(PopupName.PopupContinue);
        GManager.Instance.Continue(1);
    }

    public void OnClose()
    {
        if (!pressed)
        {
            pressed = true;
            SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
            UIManager.Instance.HidePopup(PopupName.PopupContinue);
            UIManager.Instance.ShowPopupWithDelay(PopupName.PopupFailed, 0.5f);
        }
    }
}
