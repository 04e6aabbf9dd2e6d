/*
 * Shows the shop with one tab open at a time and sells diamonds and packs through Purchaser. Items
 * are credited only in the completion callbacks. Callers set openTab before the panel is shown,
 * and it is applied on each enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelShop : MonoBehaviour
{
    public List<GameObject> listTab = new List<GameObject>();
    public List<Image> listImageTab = new List<Image>();
    public Sprite spriteInUse;
    public Sprite spriteNormal;
    public ShopBallTab ballTab;
    public GameObject countDiamond;
    /// <summary>
    /// PanelContinue sets this to 0 before opening the shop.
    /// </summary>
    public int openTab;

	private void OnEnable()
	{
        AdmobController.Instance.CheckRewardVideo();
		OnSelectTab(openTab);
	}

	/// <summary>
	/// id is a 0-based index into listTab and listImageTab, so the two lists must match in length.
	/// The chosen tab gets spriteInUse and every other tab gets spriteNormal.
	/// </summary>
	public void OnSelectTab (int id)
	{		
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
		for(int i = 0; i < listTab.Count; i++) {
			if (i == id) {
				listTab[i].SetActive(true);
				listImageTab[i].sprite = spriteInUse;
			} else {
				listTab[i].SetActive(false);
				listImageTab[i].sprite = spriteNormal;
			}
        }
    }

    /// <summary>
    /// id is 1-based, so id 1 buys kProductIDGems[0]. Diamonds are added only when Purchaser
    /// invokes the delegate that calls BuyGemComplete.
    /// </summary>
    public void OnBuyDiamond(int id)
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
        Purchaser.Instance.BuyIAP(Purchaser.kProductIDGems[id - 1], delegate {
            BuyGemComplete(id);
        });
    }

    public void OnBuyPack(int id)
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
        Purchaser.Instance.BuyIAP(Purchaser.kProductIDPacks[id - 1], delegate
        {
            BuyPackComplete(id);
        });
    }

    // Buy diamond
    public void BuyGemComplete(int id)
    {
        GameObject effectFirst = SimplePool.Spawn("EffectDiamondAdd", countDiamond.transform.position, Quaternion.identity);
        effectFirst.transform.SetParent(PlayScene.Instance.gameObject.transform);
        effectFirst.transform.localScale = new Vector3(1f, 1f, 1f);
        // Same 1-based id as the purchase, mapped to index id - 1 of IAP_VALUE.
        int value = GlobalConfig.IAP_VALUE[id - 1];
        effectFirst.GetComponent<AddDiamondEffect>().Setup(value);
        GManager.Instance.AddDiamond(value);
    }

    public void BuyPackComplete(int pack)
    {
        GameObject effectFirst = SimplePool.Spawn("EffectDiamondAdd", countDiamond.transform.position, Quaternion.identity);
        effectFirst.transform.SetParent(PlayScene.Instance.gameObject.transform);
        effectFirst.transform.localScale = new Vector3(1f, 1f, 1f);
        int value = GlobalConfig.PACK_VALUE[pack - 1];
        effectFirst.GetComponent<AddDiamondEffect>().Setup(value);
        GManager.Instance.AddDiamond(value);
        // On top of PACK_VALUE[pack - 1] diamonds, pack 1 adds 40 and pack 2 adds 100 of each of
        // the two boosters.
        if (pack == 1)
        {
            GManager.Instance.AddBooster(BOOST_TYPE.REMOVE_BOTTOM_LINE, 40);
            GManager.Instance.AddBooster(BOOST_TYPE.ADDBALL, 40);
        }
        if (pack == 2)
        {
            GManager.Instance.AddBooster(BOOST_TYPE.REMOVE_BOTTOM_LINE, 100);
            GManager.Instance.AddBooster(BOOST_TYPE.ADDBALL, 100);
        }
    }
}
