/*
 * Walks an ant along a list of world positions with DOTween: a horizontal move to the first point,
 * one timed hop per later point, then a final horizontal run past the exit sign. MoveAnt starts
 * this as a coroutine. Start must have run first, because it builds the TimeCalculator that sets
 * the first move's time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Visual;

public class AntController : MonoBehaviour {

    public GameObject arrow;
    public Animator antAnimator;
    public Transform thisTransform;
    public float antMoveSpeed = 0.5f;
    public Transform exitSign;
    public float timeCalcSpeed = 0.1f;

    private TimeCalculator timeCalc;

    private void Start() {
        timeCalc = new TimeCalculator(1, timeCalcSpeed);
    }
    public void MoveAnt(List<Vector3> movePositions) {
        if(arrow != null) {
            arrow.SetActive(false);
        }
        StartCoroutine(AnimateAnt(movePositions));
    }
    /// <summary>
    /// Needs at least one position. The first move changes only x, so the ant's y must already
    /// equal the first point's y.
    /// </summary>
    public IEnumerator AnimateAnt(List<Vector3> movePositions) {
        antAnimator.enabled = true;

        //first move = from start position to first selected element
        float moveTime = timeCalc.calcTime(thisTransform.position, movePositions[0]);
        thisTransform.DOMoveX(movePositions[0].x, moveTime)
                .SetEase(Ease.Linear);
        // Each wait adds 0.01 s to the tween time so a move finishes before the next one starts.
        yield return new WaitForSeconds(moveTime + 0.01f);

        //normal animation
        for(int i = 1; i < movePositions.Count; i++) {
            //change ants direction
            thisTransform.LookAt2D(movePositions[i]);
            //move ant between selected elements
            thisTransform.DOMove(movePositions[i], antMoveSpeed)
                .SetEase(Ease.Linear);
            yield return new WaitForSeconds(antMoveSpeed + 0.01f);
        }

        //last move = from last element to exit sign
        thisTransform.DOMoveX(exitSign.position.x + 2, antMoveSpeed * 2)
                .SetEase(Ease.Linear);
    }
}
