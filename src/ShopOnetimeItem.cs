/*
 * Runs one limited-time shop offer: it shows a price, keeps a countdown saved under "OfferTime"
 * plus id, and keeps the buy button and status text in step with the player's offer state. Awake
 * or IsExpired creates and loads the counter. OnEnable restarts it only on the first showing. Each
 * Update advances it, marks an unpurchased offer expired, then redraws through Reload.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopOnetimeItem : MonoBehaviour
{
    public int id;
    public Text price;
    public Button buttonBuy;
    public Text countDown;
    /// <summary>
    /// Created lazily by Awake or IsExpired; Update and GetTimeToNextAddLife assume it already
    /// exists.
    /// </summary>
    TimeRefillUnit m_LifeRefillCounter;
    void Awake()
    {
        if (m_LifeRefillCounter == null)
        {
            if (id == 9)
            {
                m_LifeRefillCounter = new TimeRefillUnit(60 * 60 * 24 * 30, 10, 0, "OfferTime" + id);
            }
            else
            {
                m_LifeRefillCounter = new TimeRefillUnit(60 * 60 * 24 * 30, 10, 0, "OfferTime" + id);
            }
            m_LifeRefillCounter.Load();
        }
    }
    void OnEnable()
    {
        // Index id - 1 means id starts at 1; an empty store price or "$0.01" counts as unavailable
        // and is replaced from GlobalConfig.
        string stringPrice = Purchaser.Instance.GetLocalPrice(Purchaser.kProductIDStarterPacks[id - 1]);        
        if (stringPrice != string.Empty && stringPrice!="$0.01")
        {
            price.text = stringPrice;
        }
        else
        {
            price.text = GlobalConfig.STARTERPACK_PRICE[id - 1];
        }

        // The saved flag limits the reset to the first enable for this id, so later enables keep
        // the running countdown.
        if (PlayerPrefs.GetInt("OfferShowed"+id, 0) == 0)
        {
            if (m_LifeRefillCounter != null)
                m_LifeRefillCounter.Reset();
            PlayerPrefs.SetInt("OfferShowed" + id, 1);
        }
    }
    void Update()
    {        
        m_LifeRefillCounter.Update();
        if (IsExpired())
        {
            // id 1 maps to slot 0 and id 2 to slot 1; any other id stays on slot 0.
            int value = 0;
            if (id == 1)
            {
                value = 0;
            }

            if (id == 2)
            {
                value = 1;
            }
            int packValue = GManager.Instance.playerInfo.GetOfferPurchased(value);
            if (packValue != 2 /*not purchased*/)
            {
                GManager.Instance.playerInfo.SetOfferExpired(value);
            }                        
        }
        Reload();
    }
    public bool IsExpired()
    {
        if (m_LifeRefillCounter == null)
        {
            if (id == 9)
            {
                m_LifeRefillCounter = new TimeRefillUnit(60 * 60 * 24 * 30, 10, 0, "OfferTime" + id);
            }
            else
            {
                m_LifeRefillCounter = new TimeRefillUnit(60 * 60 * 24 * 30, 10, 0, "OfferTime" + id);
            }
            m_LifeRefillCounter.Load();
        }

        return m_LifeRefillCounter.m_CurrentValue == m_LifeRefillCounter.m_MaxValue;
    }
    public string GetTimeToNextAddLife()
    {
        return m_LifeRefillCounter.GetTimeToNextAdd(3, "EXPIRED"); 
    }
    public void Reload()
    {
        int value = 0;
        if (id == 1)
        {
            value = 0;
        }

        if (id == 2)
        {
            value = 1;
        }
      
        int packValue = GManager.Instance.playerInfo.GetOfferPurchased(value);

        // State 2 disables buying and shows PURCHASED, 1 shows EXPIRED, and any other value keeps
        // the button active with the remaining time.
        if (packValue == 2)
        {
            buttonBuy.interactable = false;
            countDown.text = "PURCHASED";
        }
        else if (packValue == 1)
        {
            buttonBuy.interactable = false;
            countDown.text = "EXPIRED";
        }
        else
        {
            buttonBuy.interactable = true;
            countDown.text = "OFFER ENDS IN " + GetTimeToNextAddLife();
        }
    }
}
