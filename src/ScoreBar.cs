/*
 * Shows the level score as a filling bar, a number and up to three stars. Update eases the bar
 * each frame toward the score divided by the three-star threshold. Setup runs when the score
 * changes: it picks the star count, writes it back to GManager, reveals stars with a sound and
 * pulses the score text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBar : MonoBehaviour
{
    public List<GameObject> stars;

    public Text textScore;

    public Image progressImage;

    private bool bubbleAnim;

    /// <summary>
    /// Score thresholds for one, two and three stars; FirstSetup replaces the last two.
    /// </summary>
    private int star1 = 1;

    private int star2 = 15;

    private int star3 = 30;

    private float upSpeed = 1f;

    private void Update()
    {
        // Target fill is the share of the three-star score reached; for example, score 15 with
        // star3 at 30 gives 0.5.
        float t = (float)GManager.Instance.score / star3;
        float speedFactor = 1f;
        // When the bar is ahead of the target, it moves back five times faster.
        if (progressImage.fillAmount > t)
        {
            speedFactor *= 5f;
        }
        float fill = Mathf.Lerp(progressImage.fillAmount, t, Time.deltaTime * upSpeed * speedFactor);
        // Scores past star3 give targets above 1, so the fill is capped.
        if (fill > 1f)
        {
            fill = 1f;
        }
        progressImage.fillAmount = fill;
    }

    public void FirstSetup(int _star2, int _star3)
    {
        star2 = _star2;
        star3 = _star3;
    }

    public void Setup()
    {
        int score = GManager.Instance.score;
        int star = GManager.Instance.star;
        // The highest threshold reached wins; with the defaults, score 20 gives 2 stars and score
        // 0 gives none.
        if (score >= star3)
        {
            star = 3;
            GManager.Instance.star = star;
        }
        else if (score >= star2)
        {
            star = 2;
            GManager.Instance.star = star;
        }
        else if (score >= star1)
        {
            star = 1;
            GManager.Instance.star = star;
        }
        else
        {
            star = 0;
            GManager.Instance.star = star;
        }
        textScore.text = score.ToString();
        for (int i = 0; i < 3; i++)
        {
            if (i < star)
            {
                // Sound plays only when a star turns on, so repeated Setup calls at the same star
                // count stay silent.
                if (!stars[i].activeInHierarchy)
                {
                    stars[i].SetActive(true);
                    if (i == 0)
                    {
                        SoundManager.Instance.PlaySoundFx(SoundName.Star1, 0.5f);
                    }
                    if (i == 1)
                    {
                        SoundManager.Instance.PlaySoundFx(SoundName.Star2, 0.5f);
                    }
                    if (i == 2)
                    {
                        SoundManager.Instance.PlaySoundFx(SoundName.Star3, 0.5f);
                    }
                }
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
        TextBubbleAnim();
    }

    public void TextBubbleAnim()
    {
        // The flag blocks a new pulse until the current one ends: the text grows from 0.5 to 0.7
        // scale and back, 0.1 s each way.
        if (textScore != null && !bubbleAnim)
        {
            bubbleAnim = true;
            Vector3[] scales = new Vector3[2]
            {
                new Vector3(0.7f, 0.7f, 0.7f),
                new Vector3(0.5f, 0.5f, 0.5f)
            };
            textScore.transform.localScale = scales[1];
            LeanTween.scale(textScore.gameObject, scales[0], 0.1f).setOnComplete(delegate
            {
                LeanTween.scale(textScore.gameObject, scales[1], 0.1f).setOnComplete(delegate
                {
                    textScore.gameObject.transform.localScale = scales[1];
                    bubbleAnim = false;
                });
            });
        }
    }
}
