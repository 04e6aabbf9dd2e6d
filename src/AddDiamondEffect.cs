/*
 * Shows a diamond gain as a plus sign followed by the amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddDiamondEffect : MonoBehaviour
{
    public Text text;

    /// <summary>
    /// Called after spawning from the pool, so each reuse overwrites the label; for example, 30
    /// shows "+30".
    /// </summary>
    public void Setup(int diamond)
    {
        text.text = "+" + diamond;
    }
}
