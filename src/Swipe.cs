/*
 * Turns a left-button drag into at most one swipe event per press. The press position is stored,
 * and while the button stays down, the first offset that reaches 40 pixels raises the matching
 * event and sets swiped. Horizontal is tested before vertical, so a drag of (45, 60) counts as
 * right.
 */
using UnityEngine;

public class Swipe : MonoBehaviour
{
    bool mouseJustDown;
    bool mouseDown;
    bool swiped;
    Vector3 mouseStartPos;

	void Update ()
    {
        mouseJustDown = Input.GetMouseButtonDown(0);
        mouseDown = Input.GetMouseButton(0);

        if (mouseJustDown){
            swiped = false;
            mouseStartPos = Input.mousePosition;
        }
        else if (mouseDown && !swiped){
            Vector3 diff = Input.mousePosition - mouseStartPos;
            if (diff.x >= 40.0f){
                Eventz.OnSwipeRight.Emit();
                swiped = true;
            }
            else if (diff.x <= -40.0f){
                Eventz.OnSwipeLeft.Emit();
                swiped = true;
            }
            else if (diff.y >= 40.0f){
                Eventz.OnSwipeUp.Emit();
                swiped = true;
            }
            else if (diff.y <= -40.0f){
                Eventz.OnSwipeDown.Emit();
                swiped = true;
            }
        }
	}
}
