/*
 * Shows the seven-day gift strip and pays out one day's reward. The reward is granted as soon as
 * Setup runs, while OnGet only records the claim and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelDailyGift : MonoBehaviour
{
    public GameObject tick;
    public List<CanvasGroup> days = new List<CanvasGroup>();

    /// <summary>
    /// day is 1-based and must lie in 1..days.Count, since days[day - 1] is read. Every entry up to
    /// and including that day is dimmed to 0.7 alpha: day 3 dims entries 0 to 2 and puts the tick
    /// on entry 2. Any day outside 1..7 pays nothing.
    /// </summary>
    public void Setup(int day)
    {
        for (int i = 0; i < days.Count; i++)
        {
            if (i < day)
            {
                days[i].alpha = 0.7f;
            }
            else
            {
                days[i].alpha = 1f;
            }
        }
        tick.transform.position = days[day - 1].transform.position;
        switch (day)
        {
            case 1:
                GManager.Instance.AddBooster(BOOST_TYPE.LIGHTING, 1);
                break;
            case 2:
                GManager.Instance.AddBooster(BOOST_TYPE.ADDBALL, 1);
                break;
            case 3:
                GManager.Instance.AddDiamond(50);
                break;
            case 4:
                GManager.Instance.AddBooster(BOOST_TYPE.PLACE_4_RAYS, 1);
                break;
            case 5:
                GManager.Instance.AddDiamond(100);
                break;
            case 6:
                GManager.Instance.AddBooster(BOOST_TYPE.IRONBLOCK, 1);
                GManager.Instance.AddBooster(BOOST_TYPE.REMOVE_BOTTOM_LINE, 1);
                break;
            case 7:
                GManager.Instance.AddDiamond(150);
                break;
        }
    }

    public void OnGet()
    {
        // Stores only the day of the month, not a full date, along with a running claim count.
        // Both are saved in one call.
        GManager.Instance.playerInfo.m_DailyGiftDay = DateTime.Now.Day;
        GManager.Instance.playerInfo.m_DailyGiftCount += 1;
        GManager.Instance.playerInfo.Save();
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick, 1.0f);
        UIManager.Instance.HidePopup(PopupName.PopupDailyGift);
    }
}
