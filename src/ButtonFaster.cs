/*
 * A speed toggle that cycles a state from 0 to 2 and passes it to GManager.Faster on each click;
 * SetState shows it as a multiplier.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

public class ButtonFaster : MonoBehaviour
{

    public Text textSpeed;
    public int state = 0;

    public void OnClick()
    {
        SoundManager.Instance.PlaySoundFx(SoundName.ButtonClick);
        // Wraps 2 back to 0, so clicks give 1, 2, 0, 1. OnClick never changes the label; only
        // SetState does.
        state++;

        if (state > 2)
        {
            state = 0;
        }

        GManager.Instance.Faster(this.state);

    }

    void Update()
    {
    }

    public void SetState(int s)
    {
        this.state = s;
        // State 0 shows "x1", and state 2 shows "x3".
        float value = this.state + 1;
        this.textSpeed.text = "x" + value.ToString();
    }
}
