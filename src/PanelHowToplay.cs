using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages through the how-to-play screens one at a time, starting from the first page every time the
/// panel is enabled.
/// </summary>
public class PanelHowToplay : MonoBehaviour
{
    public List<GameObject> pages;
    public Text textCount;
    public Button buttonBack;
    public Button buttonNext;
    private int currentPage = 0;

    private void OnEnable()
    {
        currentPage = 0;
        ShowPage(currentPage);
    }

    /// <summary>
    /// Activates only the page at the given index and shows a 1-based counter, so index 0 of 3
    /// pages reads "1/3". Next is disabled on the last page and Back on the first. That is what
    /// keeps OnNext and OnBack inside the list.
    /// </summary>
    private void ShowPage(int page)
    {
        for (int i = 0; i < pages.Count; i++)
        {
            if (i == page)
            {
                pages[i].SetActive(true);
            }
            else
            {
                pages[i].SetActive(false);
            }
        }
        textCount.text = (page + 1) + "/" + pages.Count;
        if (currentPage == pages.Count - 1)
        {
            buttonNext.interactable = false;
        }
        else
        {
            buttonNext.interactable = true;
        }
        if (currentPage == 0)
        {
            buttonBack.interactable = false;
        }
        else
        {
            buttonBack.interactable = true;
        }
    }

    public void OnNext()
    {
        currentPage++;
        ShowPage(currentPage);
    }

    public void OnBack()
    {
        currentPage--;
        ShowPage(currentPage);
    }
}
