/*
 * A booster button that shows the player's stock of one boost type and spends it on click. Setup
 * picks the stock label or the buy label from GManager's player data. OnClick tries stored stock
 * first, then 100 diamonds, then opens the starter pack offer or the shop, and refreshes the
 * labels afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonBooster : MonoBehaviour {

    public BOOST_TYPE boostType;

    public Text textCout;
    public Text textBuy;

    // Use this for initialization
    void Start ()
    {
        Setup();
	}

    public void Setup()
    {
        // A stock of 3 shows "x 3"; zero or less shows only the buy label.
        int amount = GManager.Instance.playerInfo.GetBoostAmount(this.boostType);

        if (amount > 0)
        {
            this.textCout.gameObject.SetActive(true);
            this.textBuy.gameObject.SetActive(false);

            this.textCout.text = "x " + amount;

        }else
        {
            this.textCout.gameObject.SetActive(false);
            this.textBuy.gameObject.SetActive(true);
        }
    }

    public void OnClick()
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick);
        int amount = GManager.Instance.playerInfo.GetBoostAmount(this.boostType);

        if (amount > 0)
        {
            // Stock is used first, and diamonds are charged only when stock is 0.
            amount--;

            GManager.Instance.playerInfo.SetBoostAmount(this.boostType, amount);

            GManager.Instance.DoBoost(this.boostType);
        }else if (GManager.Instance.playerInfo.m_Diamond >= 100)
        {
            // 100 diamonds buy a single use, saved right away before the boost runs.
            GManager.Instance.playerInfo.m_Diamond -= 100;
            GManager.Instance.playerInfo.Save();

            GManager.Instance.DoBoost(this.boostType);
        }
        else
        {
            // With neither stock nor diamonds, no boost happens. The starter pack offer takes
            // priority over the shop, which opens on tab 0.
            if(GManager.Instance.playerInfo.IsOfferAvailable())
            {
                UIManager.Instance.ShowPopup(PopupName.PopupStarterPack);
            }
            else
            {
                PlayScene.Instance.panelShop.openTab = 0;
                UIManager.Instance.ShowPopup(PopupName.PopupShop);
            }
        }

        // Refreshes so the count reflects the decrement, or the buy label appears once stock runs
        // out.
        this.Setup();
    }

    
}
