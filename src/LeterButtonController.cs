/*
 * Shows child 1 of the sequence while the pointer hovers this collider, child 0 otherwise.
 */
using UnityEngine;
using EduUtils.Visual;

public class LeterButtonController : MonoBehaviour {
    public ObjectSequence thisSequence;

    private void OnMouseEnter() {
        thisSequence.setCurrentChildIndex(1);
    }

    private void OnMouseExit() {
        thisSequence.setCurrentChildIndex(0);
    }
}
