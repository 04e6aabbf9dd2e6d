using System.Collections.Generic;
using UnityEngine;

public class IngameBottomBar : MonoBehaviour
{
    public List<GameObject> buttonBars;

    public int currentState;

    /// <summary>
    /// Only the bar at index state is shown; any out-of-range state hides every bar.
    /// </summary>
    public void SetState(int state)
    {
        currentState = state;

        for (int i = 0; i < buttonBars.Count; i++)
        {
            if (i == state)
                Show(buttonBars[i]);
            else
                buttonBars[i].SetActive(false);
        }
    }

    private void Show(GameObject go)
    {
        go.SetActive(true);

        // A rise still running is finished first, so the current position is the resting target;
        // the bar starts 5 units lower and rises back over 0.2 seconds.
        LeanTween.cancel(go, true);
        Vector3 pos = go.transform.position;
        Vector3 posHidden = pos;
        posHidden.y -= 5f;
        go.transform.position = posHidden;

        LeanTween.move(go, pos, 0.2f).setOnComplete(() =>
        {
            // Pins the exact target position once the tween finishes.
            go.transform.position = pos;
        });
    }
}
