/*
 * Shows a pack's store price on enable, falling back to the GlobalConfig entry at id - 1 when the
 * store returns an empty string or "$0.01".
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopPackItem : MonoBehaviour
{
    public int id;
    public Text price;
    void OnEnable()
    {
        string stringPrice = Purchaser.Instance.GetLocalPrice(Purchaser.kProductIDPacks[id - 1]);      
        if (stringPrice != string.Empty && stringPrice != "$0.01")
        {
            price.text = stringPrice;
        }
        else
        {
            price.text = GlobalConfig.PACK_PRICE[id - 1];
        }
    }
}
