/*
 * Builds the scrolling level map from a pool of 10 rows of 5 buttons and recycles rows as the
 * player scrolls, so up to GlobalConfig.MAX_LEVEL levels fit without one button per level. Rows
 * snake: even rows count left to right, odd rows right to left. Init runs on the first enable and
 * later enables only call Reload. FixedUpdate moves any row that leaves the band between the two
 * anchors to the opposite end and renumbers it. minY/maxY and minLevel/maxLevel always shift
 * together by 220 units and 5 levels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelMainMenu : MonoBehaviour
{
    public GameObject buttonSelectLevelPrefab;
    public RectTransform content;
    public List<ButtonSelectLevel> buttons = new List<ButtonSelectLevel>();
    public GameObject anchor;
    public List<Sprite> buttonSprites;
    private bool init;
    public GameObject anchorMinY;
    public GameObject anchorMaxY;
    /// <summary>
    /// Local y of the bottom and top rows, which Init places 9 rows (1980 units) apart.
    /// </summary>
    private float minY;
    private float maxY;
    /// <summary>
    /// The level just before the top row's first level, which is 45 for the initial top row of 46
    /// to 50. minLevel plays the same role for the bottom row and starts at 0.
    /// </summary>
    private int maxLevel = 45;
    private int minLevel;

    private void OnEnable()
    {
        StartCoroutine(coDelayInit());
    }

    private IEnumerator coDelayInit()
    {
        yield return new WaitForEndOfFrame();
        if (!init)
        {
            Init();
            init = true;
        }
        else
        {
            Reload();
        }
    }

    /// <summary>
    /// Re-runs Setup on each button with its current id to refresh what it shows, then scrolls the
    /// same way Init does.
    /// </summary>
    public void Reload()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            ButtonSelectLevel button = buttons[i];
            button.Setup(button.id);
        }
        // Init scroll
        content.anchoredPosition = Vector3.zero;
        Vector3 pos = content.anchoredPosition;
        // Uses integer division. Level 23 gives 23 / 5 - 2 = 2 rows, so y is -440. Levels below 10
        // give a positive y, which is clamped to 0.
        pos.y -= (GManager.Instance.playerInfo.m_CurrentLevel / 5 - 2) * 220;
        if (pos.y > 0)
        {
            pos.y = 0;
        }
        content.anchoredPosition = pos;
    }

    private void FixedUpdate()
    {
        // Tests only the first button of each row, since all five share one y.
        for (int i = 0; i < buttons.Count / 5; i++)
        {
            ButtonSelectLevel button = buttons[i * 5];
            if (button.gameObject.transform.position.y < anchorMinY.transform.position.y)
            {
                maxY += 220;
                minY += 220;
                maxLevel += 5;
                minLevel += 5;
                int levelSub = 1;
                bool revert = false;
                // The parity of maxLevel picks the direction. 50 gives levels 51 to 55 from left
                // to right, and 55 gives 60 down to 56, matching Init's snaking.
                if (maxLevel % 10 == 5)
                {
                    revert = true;
                }
                if (revert)
                {
                    levelSub = 5;
                }
                for (int k = i * 5; k < i * 5 + 5; k++)
                {
                    Vector3 newPos = buttons[k].GetComponent<RectTransform>().anchoredPosition;
                    newPos.y = maxY;
                    buttons[k].GetComponent<RectTransform>().anchoredPosition = newPos;
                    int newLevel = maxLevel + levelSub;
                    buttons[k].Setup(newLevel);
                    // Rows past MAX_LEVEL, or below level 1 when scrolled past the start, stay in
                    // the pool but hidden.
                    if (newLevel < 1 || newLevel > GlobalConfig.MAX_LEVEL)
                    {
                        buttons[k].gameObject.SetActive(false);
                    }
                    else
                    {
                        buttons[k].gameObject.SetActive(true);
                    }
                    if (revert)
                    {
                        levelSub--;
                    }
                    else
                    {
                        levelSub++;
                    }
                }
            }
            else if (button.gameObject.transform.position.y > anchorMaxY.transform.position.y)
            {
                maxY -= 220;
                minY -= 220;
                maxLevel -= 5;
                minLevel -= 5;
                int levelSub = 1;
                bool revert = false;
                // C# % keeps the sign, so Mathf.Abs lets -5 match as well. minLevel dropping to 5
                // gives 10 down to 6, to 0 gives 1 to 5, and to -5 gives 0 down to -4, all hidden.
                if (Mathf.Abs(minLevel % 10) == 5)
                {
                    revert = true;
                }

                if (revert)
                {
                    levelSub = 5;
                }
                for (int k = i * 5; k < i * 5 + 5; k++)
                {
                    Vector3 newPos = buttons[k].GetComponent<RectTransform>().anchoredPosition;
                    newPos.y = minY;
                    buttons[k].GetComponent<RectTransform>().anchoredPosition = newPos;
                    int newLevel = minLevel + levelSub;
                    buttons[k].Setup(newLevel);
                    if (newLevel < 1 || newLevel > GlobalConfig.MAX_LEVEL)
                    {
                        buttons[k].gameObject.SetActive(false);
                    }
                    else
                    {
                        buttons[k].gameObject.SetActive(true);
                    }
                    if (revert)
                    {
                        levelSub--;
                    }
                    else
                    {
                        levelSub++;
                    }
                }
            }
        }
    }

    private void Init()
    {
        int lines = 10;
        int difY = 220;
        int difX = 210;
        // Makes the content tall enough for every level: MAX_LEVEL / 5 rows of 220 units.
        content.sizeDelta = new Vector2(content.sizeDelta.x, (GlobalConfig.MAX_LEVEL / 5) * difY);
        for (int i = 0; i < lines; i++)
        {
            if (i % 2 == 0)
            {
                for (int j = 0; j < 5; j++)
                {
                    GameObject obj = Instantiate(buttonSelectLevelPrefab);
                    obj.transform.SetParent(content.transform);
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    obj.transform.localPosition = new Vector3(anchor.transform.localPosition.x + j * difX, anchor.transform.localPosition.y + i * difY);
                    int buttonLevel = i * 5 + j + 1;
                    ButtonSelectLevel button = obj.GetComponent<ButtonSelectLevel>();
                    button.Setup(buttonLevel);
                    buttons.Add(button);
                }
            }
            else
            {
                int revertLevel = 4;
                for (int j = 0; j < 5; j++)
                {
                    GameObject obj = Instantiate(buttonSelectLevelPrefab);
                    obj.transform.SetParent(content.transform);
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    obj.transform.localPosition = new Vector3(anchor.transform.localPosition.x + j * difX, anchor.transform.localPosition.y + i * difY);
                    // Odd rows count down, so row 1 reads 10, 9, 8, 7, 6 from left to right.
                    int buttonLevel = i * 5 + revertLevel + 1;
                    revertLevel--;
                    ButtonSelectLevel button = obj.GetComponent<ButtonSelectLevel>();
                    button.Setup(buttonLevel);
                    buttons.Add(button);
                }
            }
        }

        minY = anchor.GetComponent<RectTransform>().anchoredPosition.y;
        maxY = minY + 9 * 220;

        // Init scroll
        content.anchoredPosition = Vector3.zero;
        Vector3 pos = content.anchoredPosition;
        pos.y -= (GManager.Instance.playerInfo.m_CurrentLevel / 5 - 2) * 220;
        if (pos.y > 0)
        {
            pos.y = 0;
        }
        content.anchoredPosition = pos;
    }

    public void OnSelectedMap(int map)
    {
        UIManager.Instance.HidePopup(PopupName.PopupMainMenu);
        GManager.Instance.LoadMap(map);
    }
}
