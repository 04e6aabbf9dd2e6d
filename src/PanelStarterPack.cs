/*
 * Sells the one-time starter offers through Purchaser. Each completed purchase adds diamonds with
 * a fly-in effect at the diamond counter and marks its offer as bought.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelStarterPack : MonoBehaviour
{
    public GameObject countDiamond;
    public List<ShopOnetimeItem> packs;

    public void OnBuyPack(int id)
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1f);
        Purchaser.Instance.BuyIAP(Purchaser.kProductIDStarterPacks[id - 1], delegate
        {
            BuyComplete(id);
        });
    }

    /// <summary>
    /// pack is 1-based for STARTERPACK_VALUE and the product list, but SetOfferPurchased takes
    /// 0-based indexes. Pack 1 marks offer 0; pack 2 also adds 50 of each booster and marks offer
    /// 1.
    /// </summary>
    public void BuyComplete(int pack)
    {
        GameObject effectFirst = SimplePool.Spawn("EffectDiamondAdd", countDiamond.transform.position, Quaternion.identity);
        effectFirst.transform.SetParent(PlayScene.Instance.gameObject.transform);
        effectFirst.transform.localScale = new Vector3(1f, 1f, 1f);
        int value = GlobalConfig.STARTERPACK_VALUE[pack - 1];
        effectFirst.GetComponent<AddDiamondEffect>().Setup(value);
        GManager.Instance.AddDiamond(value);
        if (pack == 1)
        {
            GManager.Instance.playerInfo.SetOfferPurchased(0);
        }
        if (pack == 2)
        {
            GManager.Instance.AddBooster(BOOST_TYPE.REMOVE_BOTTOM_LINE, 50);
            GManager.Instance.AddBooster(BOOST_TYPE.ADDBALL, 50);
            GManager.Instance.playerInfo.SetOfferPurchased(1);
        }
    }
}
