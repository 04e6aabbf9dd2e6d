/*
 * A pooled flash effect that runs each time its object is enabled. One axis is held at 150 while
 * the other scales from 0 to 1 and back over 0.2 seconds, and then the object despawns itself
 * through SimplePool.
 */
using UnityEngine;

public class EffectVH : MonoBehaviour {

    /// <summary>
    /// True flashes a vertical bar, animating width with height fixed at 150; false flashes a
    /// horizontal one.
    /// </summary>
    public bool IsV = true;
    void OnEnable()
    {
        if (IsV) {
            // The animated axis is reset to 0 first, so a reused object always starts collapsed.
            this.transform.localScale = new Vector3(0, 150, 1);
            LeanTween.scale(this.gameObject, new Vector3(1, 150, 1), 0.1f).setOnComplete(() => {

                LeanTween.scale(this.gameObject, new Vector3(0, 150, 1), 0.1f).setOnComplete(OnComplete);

            });
        }
        else {
            this.transform.localScale = new Vector3(150, 0, 1);
            LeanTween.scale(this.gameObject, new Vector3(150,1, 1), 0.1f).setOnComplete(() => {

                LeanTween.scale(this.gameObject, new Vector3(150,0, 1), 0.1f).setOnComplete(OnComplete);

            });
        }
       
    }


    void OnComplete()
    {
          SimplePool.Despawn(this.gameObject);
    }
}
