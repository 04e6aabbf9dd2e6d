using UnityEngine;
using UnityEngine.UI;

public class ButtonRewardDiamond : MonoBehaviour {

    private Button buttonWatch;
	// Use this for initialization
	void Start () {
        this.buttonWatch = this.GetComponent<Button>();
	}
	
	// Update is called once per frame
	void Update () {

        // Checked every frame, so the button turns on as soon as a reward video finishes loading.
        if (AdmobController.Instance.IsRewardVideoLoaded())
        {
            this.buttonWatch.interactable = true;
        }
        else
        {
            this.buttonWatch.interactable = false;
        }

	}
}
