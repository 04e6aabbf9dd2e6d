/*
 * Draws an integer score with one sprite per digit, centred on this object, and keeps the digit
 * renderers tinted like this object's own SpriteRenderer.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour
{
    public SpriteRenderer[] m_Characters;

    public Sprite[] m_SpriteList;

    private SpriteRenderer m_Renderer;

    private void Start()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // Copying the colour every frame lets fades on the main renderer carry over to the digits.
        if (m_Renderer)
        {
            for (int i = 0; i < m_Characters.Length; i++)
            {
                m_Characters[i].color = m_Renderer.color;
            }
        }
    }

    public void SetLayer(string name, int num)
    {
        for (int i = 0; i < m_Characters.Length; i++)
        {
            m_Characters[i].sortingLayerName = name;
            m_Characters[i].sortingOrder = num;
        }
    }

    /// <summary>
    /// Negative scores leave the display unchanged; larger values are capped at 999, so at least
    /// three digit renderers are needed.
    /// </summary>
    public void SetScore(int score)
    {
        if (score < 0)
        {
            return;
        }
        for (int i = 0; i < m_Characters.Length; i++)
        {
            m_Characters[i].gameObject.SetActive(false);
        }
        if (score > 999)
        {
            score = 999;
        }
        string text = score.ToString();
        float width = 0f;
        for (int j = 0; j < text.Length; j++)
        {
            m_Characters[j].gameObject.SetActive(true);
            // The digit character minus '0' gives 0 to 9, so m_SpriteList must hold the digit
            // sprites in that order.
            m_Characters[j].sprite = m_SpriteList[text[j] - '0'];
            width += m_Characters[j].bounds.size.x;
        }
        // Digits are laid out left to right starting half the total width to the left; for
        // example, two digits 0.5 wide are centred at -0.25 and 0.25 from this object.
        float x = -width / 2f;
        for (int k = 0; k < text.Length; k++)
        {
            m_Characters[k].transform.position = transform.position + new Vector3(x + m_Characters[k].bounds.size.x / 2f, 0f, 0f);
            x += m_Characters[k].bounds.size.x;
        }
    }
}
