using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's ball skins tab.
/// </summary>
public class ShopBallTab : MonoBehaviour
{
    public List<ShopBallItem> items = new List<ShopBallItem>();

    private void OnEnable()
    {
        Reload();
    }

    public void Reload()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Setup();
        }
    }
}
