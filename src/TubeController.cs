/*
 * Tracks a tube's balls only through the scene hierarchy. A slot in positions holds a ball when it
 * has a child; positions[0] is the top slot and the last one is the bottom. Start stacks the
 * inspector-assigned balls from the bottom up. After that, every query reads the slots' children,
 * and PopOut and PopIn move balls by re-parenting them.
 */
using UnityEngine;
using EduUtils.Visual;

public class TubeController : MonoBehaviour
{

    public ObjectSequence[] balls;
    public Transform topPosition;
    public Transform[] positions;

    public bool canClick = true;

    public float timeCalcSpeed = 0.1f;

    /// <summary>
    /// Example: with four slots and three balls, balls[2] goes to the bottom slot and balls[0] to
    /// positions[1], leaving the top free. When there are more balls than slots, the extra balls at
    /// the start of the array are left where they were.
    /// </summary>
    void Start(){
        int tempBall = balls.Length;
        for(int i=positions.Length-1;i>=0;i--){
            tempBall--;
            if(tempBall<0)
                break;

            balls[tempBall].transform.parent = positions[i];
            balls[tempBall].transform.localPosition = Vector3.zero;
        }
        // Once the array is cleared, the hierarchy is the only record of which ball is where.
        balls = null;
    }

    public ObjectSequence PopOut(){
        ObjectSequence tempResult = null;
        int firstBallPosition = GetFirstBallPosition();
        if(firstBallPosition>=0){
            tempResult = positions[firstBallPosition].GetChild(0).gameObject.GetComponent<ObjectSequence>();
            // Re-parenting the ball to the tube empties its slot, so the next query sees the ball
            // below it as the top.
            tempResult.transform.parent=transform;
            
        }
        return tempResult;
    }

    public void PopIn(Transform ball, int freePosition){
        ball.transform.parent = positions[freePosition].transform;
    }

    /// <summary>
    /// Returns the top ball's sequence index, or -1 for an empty tube.
    /// </summary>
    public int GetFirstBallSequenceIndex(){
        int tempBallIndex = -1;
        int tempBallPos = GetFirstBallPosition();
        if(tempBallPos>=0){
            tempBallIndex = (int)positions[tempBallPos].GetChild(0).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
        }

        return tempBallIndex;
    }

    public Vector3 GetTubeTopPosition(){
        return topPosition.position;
    }

    /// <summary>
    /// Counts as full when the top slot is occupied, which relies on balls filling up from the
    /// bottom.
    /// </summary>
    public bool IsFull(){
        if(positions[0].childCount > 0){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts as empty when the bottom slot has no child.
    /// </summary>
    public bool IsEmpty(){
        int lastPosition = positions.Length - 1;
        if(positions[lastPosition].childCount == 0){
            return true;
        }

        return false;
    }

    public int GetFirstBallPosition(){
        int tempResult = -1;
        for(int i=0;i<positions.Length;i++){
            if(positions[i].childCount>0){
                tempResult = i;
                break;
            }
        }

        return tempResult;
    }

    /// <summary>
    /// Scans from the bottom and returns the lowest empty slot, or -1 when the tube is full.
    /// </summary>
    public int GetFirstFreePosition(){
        int tempResult = -1;
        for(int i=positions.Length-1;i>=0;i--){
            if(positions[i].childCount==0){
                tempResult = i;
                break;
            }
        }

        return tempResult;
    }

    /// <summary>
    /// Compares every slot's ball with the top one; reading each slot's child relies on the slot
    /// being filled, which a full top slot implies.
    /// </summary>
    public bool IsTubeFullAndSameColor(){

        bool result = true;

        if(!IsFull()){
            result = false;
        }else{
            uint topBallColor = positions[0].GetChild(0).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
            for(int i=1;i<positions.Length;i++){
                uint ballColor = positions[i].GetChild(0).gameObject.GetComponent<ObjectSequence>().CurrentChildIndex;
                if(topBallColor!=ballColor){
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

}
