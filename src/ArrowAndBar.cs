/*
 * Turns input into a two-step aim: the first mouse button or Space press pauses the tween with id
 * ARROW_ANIM and starts the power bar. The second press stops the bar, reports its value and the
 * arrow's first child through SpeedAndDirectionDone, then destroys this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArrowAndBar : MonoBehaviour
{
    
    public PowerBar bar;
    public Transform arrow;

    public event UnityAction<float, Transform> SpeedAndDirectionDone;

    private int state = 0; //0 - moving arrow, 1 - moving bar, 2 - stopped

    private void Update() {
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ||Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.Space)) {
            if (state == 0) {
                state = 1;
                DOTween.Pause("ARROW_ANIM");
                bar.BarIsActive = true;
            }else if(state == 1) {
                state = 2;
                bar.BarIsActive = false;
                if (SpeedAndDirectionDone != null) {
                    SpeedAndDirectionDone.Invoke(bar.currentValue, arrow.GetChild(0));
                }
                // Destroying the object ends input handling here, so the stopped state is never
                // acted on.
                Destroy(gameObject);
            }
        }
    }
}
