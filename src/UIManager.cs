using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the popups, each the panel object named after its PopupName.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    public List<GameObject> popups = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    private GameObject GetPopup(PopupName popupName)
    {
        return popups.Find(p => p.name == popupName.ToString());
    }

    public void ShowPopup(PopupName popupName)
    {
        GetPopup(popupName).SetActive(true);
    }

    public void HidePopup(PopupName popupName)
    {
        GetPopup(popupName).SetActive(false);
    }

    public void ShowPopupWithDelay(PopupName popupName, float delay)
    {
        StartCoroutine(coShowPopup(popupName, delay));
    }

    private IEnumerator coShowPopup(PopupName popupName, float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowPopup(popupName);
    }

    /// <summary>
    /// Shows the starter offers while one of them can still be bought.
    /// </summary>
    public void CheckShowOffer()
    {
        if (GManager.Instance.playerInfo.IsOfferAvailable())
        {
            ShowPopup(PopupName.PopupStarterPack);
        }
    }
}
