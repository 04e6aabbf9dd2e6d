/*
 * Turns a press on this element into slide calls on GManager. While it is held, each frame reports
 * a slide, or cancels once the pointer is more than 4 world units above the object. Release
 * reports whether the touch was still active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SliderGun : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  {
    bool touched = false;

    public void OnPointerDown (PointerEventData eventData) {
        touched = true;
    }

    void Update()
    {
        if (touched)
        {
            var mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);            
            if (mouseWorld.y > transform.position.y + 4)
            {
                GManager.Instance.OnCancelSlide();
                touched = false;
            }
            else
            {
                GManager.Instance.OnSlideDown();
            }
            
        }
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {        
        GManager.Instance.OnSlideUp(touched);
        touched = false;
    }

}
