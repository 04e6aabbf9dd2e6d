/*
 * Fills in a gem pack's amount and price when shown; id is 1-based, so id 1 reads index 0 of the
 * config arrays and product gem1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDiamondItem : MonoBehaviour
{
    public int id;

    public Text value;

    public Text price;

    private void OnEnable()
    {
        value.text = GlobalConfig.IAP_VALUE[id - 1].ToString();
        string text = Purchaser.Instance.GetLocalPrice(Purchaser.kProductIDGems[id - 1]);
        // An empty store price or $0.01 falls back to the configured price string.
        if (text != string.Empty && text != "$0.01")
        {
            price.text = text;
        }
        else
        {
            price.text = GlobalConfig.IAP_PRICE[id - 1];
        }
    }
}
