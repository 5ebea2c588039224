/*
 * Runs one level of a ball-sorting puzzle over tubes managed by TubeController. A first click
 * lifts a tube's top ball to that tube's top. A second click carries the ball sideways and drops
 * it into another tube that is empty, or that is not full and has a top ball of the same sequence
 * index; otherwise the ball drops back into its own tube. After each move into a new tube the
 * level checks for a win, plays an effect and raises LyfoesLevelDone. DoSound passes sound codes
 * to a listener.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;

public class Lyfoes : MonoBehaviour
{
    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject[] tubes;
    /// <summary>
    /// Parallel to tubes: tubeControllers[i] manages tubes[i], because clicks are mapped by index.
    /// </summary>
    public TubeController[] tubeControllers;

    public bool canClick;

    public event UnityAction LyfoesLevelDone;
    public event UnityAction<int> DoSound;

    public float timecalcSpeed = 0.1f;

    /// <summary>
    /// How many tubes must be full and of a single color to win; the remaining tubes may be in any
    /// state.
    /// </summary>
    public int numberOfFullTubes = 3;

    TimeCalculator timeCalc;

    /// <summary>
    /// Index of the tube the held ball came from, or -1 while nothing is held; it is always set and
    /// cleared together with popedOutBall.
    /// </summary>
    int firstTubeIndex = -1;

    ObjectSequence popedOutBall = null;
    
    void Start()
    {
        foreach(GameObject tube in tubes){
            tube.GetOrAddComponent<MouseEventSystem>().MouseEvent += TubeClicked;
        }

        timeCalc = new TimeCalculator(1, timecalcSpeed);

        putQ();
    }

    void TubeClicked(GameObject target, MouseEventType type){
        if(type==MouseEventType.MOUSE_DOWN){
            if(canClick){

                int targetTubeIndex = System.Array.IndexOf(tubes, target);
                // A tube's own flag blocks clicks while a ball is moving into or out of it.
                if(!tubeControllers[targetTubeIndex].canClick)
                    return;

                if(popedOutBall==null){
                    // PopOut returns null for an empty tube, so nothing is held afterwards.
                    popedOutBall = tubeControllers[targetTubeIndex].PopOut();
                    if(popedOutBall!=null){
                        // Clicks stay off until the lift ends; the source tube then becomes
                        // clickable again, so the ball can be put back.
                        canClick = false;
                        if(DoSound!=null) DoSound(2);
                        tubeControllers[targetTubeIndex].canClick = false;
                        firstTubeIndex = targetTubeIndex;

                        Vector3 targetPosition = tubeControllers[targetTubeIndex].GetTubeTopPosition();
                        float moveTime = timeCalc.calcTime(popedOutBall.transform.position, targetPosition);
                        popedOutBall.transform.DOMoveY(targetPosition.y, moveTime).SetEase(Ease.Linear).OnComplete(
                            () => {
                                canClick = true;
                                tubeControllers[targetTubeIndex].canClick = true;
                            }
                        );
                    }
                }else{
                    bool switchBall = false;
                    // Clicking the source tube again never moves the ball anywhere else; it falls
                    // through to the put-back branch.
                    if(target!=tubes[firstTubeIndex]){
                        if(tubeControllers[targetTubeIndex].IsEmpty()){
                            switchBall = true;
                        }else{
                            // A non-empty target accepts the ball only if its top slot is free and
                            // its top ball has the same sequence index.
                            if(!tubeControllers[targetTubeIndex].IsFull()){
                                int topBallPosition = tubeControllers[targetTubeIndex].GetFirstBallPosition();
                                if(topBallPosition>=0){
                                    int topBallColor = tubeControllers[targetTubeIndex].GetFirstBallSequenceIndex();
                                    if(topBallColor >= 0){
                                        if(popedOutBall.CurrentChildIndex==topBallColor){
                                            switchBall = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if(switchBall){
                        if(DoSound!=null) DoSound(2);
                        tubeControllers[targetTubeIndex].canClick = false;
                        // The source tube, which has already given up its ball, becomes clickable
                        // again at once.
                        tubeControllers[firstTubeIndex].canClick = true;


                        Vector3 targetPosition = tubeControllers[targetTubeIndex].GetTubeTopPosition();
                        float moveTime = timeCalc.calcTime(popedOutBall.transform.position, targetPosition);

                        // Kept in a local because popedOutBall is cleared below, before the tween
                        // callback runs.
                        var tempPopedOutBallTransform = popedOutBall.transform;

                        popedOutBall.transform.DOMoveX(targetPosition.x, moveTime).SetEase(Ease.Linear).OnComplete(
                            () => {
                                    MoveBallDowntoNewTube(targetTubeIndex, tempPopedOutBallTransform);
                            }
                        );
                        
                        firstTubeIndex = -1;
                        popedOutBall = null;

                    }else{
                        // Put back: the ball drops into the lowest free slot of its source tube,
                        // which stays locked until the ball lands.
                        tubeControllers[firstTubeIndex].canClick = false;
                        int tempFreePosition = tubeControllers[firstTubeIndex].GetFirstFreePosition();
                        Vector3 targetPosition = tubeControllers[firstTubeIndex].positions[tempFreePosition].position;
                        float moveTime = timeCalc.calcTime(popedOutBall.transform.position, targetPosition);

                        // Copies of the fields, read by the callback after the fields are reset
                        // below.
                        int tempTubeIndex = firstTubeIndex;
                        var tempPopedOutBall = popedOutBall.transform;

                        popedOutBall.transform.DOMoveY(targetPosition.y, moveTime).SetEase(Ease.Linear).OnComplete(
                            () => {
                                tubeControllers[tempTubeIndex].PopIn(tempPopedOutBall, tempFreePosition);
                                tubeControllers[tempTubeIndex].canClick = true;
                            }
                        );
                    }

                    // Nothing is held after either branch, so the next click starts a new lift
                    // even while tweens are still running.
                    firstTubeIndex = -1;
                    popedOutBall = null;
                }
            }
        }    
    }

    /// <summary>
    /// Drops the ball from the target tube's top into its lowest free slot and re-parents it there.
    /// Only then does it check for a win, so the count already includes the ball.
    /// </summary>
    void MoveBallDowntoNewTube(int targetTubeIndex, Transform popedOutBall){

            tubeControllers[targetTubeIndex].canClick = false;
            int freePosition = tubeControllers[targetTubeIndex].GetFirstFreePosition();
            Vector3 targetPosition = tubeControllers[targetTubeIndex].positions[freePosition].position;
            float moveTime = timeCalc.calcTime(popedOutBall.position, targetPosition);

            popedOutBall.DOMoveY(targetPosition.y, moveTime).SetEase(Ease.Linear).OnComplete(
                () => {
                    tubeControllers[targetTubeIndex].PopIn(popedOutBall, freePosition);
                    tubeControllers[targetTubeIndex].canClick = true;
                    CheckForWin();
                }
            );
    }

    /// <summary>
    /// Example: five tubes with numberOfFullTubes 3 win as soon as three are full and
    /// single-colored, even if the other two are empty or mixed.
    /// </summary>
    void CheckForWin(){
        int numberOfNicelyFilledTubes = 0;
        for(int i=0;i<tubeControllers.Length;i++){
            if(tubeControllers[i].IsTubeFullAndSameColor()){
                numberOfNicelyFilledTubes++;
            }
        }

        if(numberOfNicelyFilledTubes >= numberOfFullTubes){
            canClick = false;
            if(DoSound!=null) DoSound(1);
            Debug.Log("LEVEL COMPLETE");
            // The level-done event fires only after the effect finishes, through EndLevel.
            Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone+=EndLevel;
        }
    }

    void EndLevel(ParticleSystemEvent target){
        if(LyfoesLevelDone!=null) LyfoesLevelDone();
    }

    /// <summary>
    /// Only enables clicks; the layout comes from the tubes as they are placed in the scene.
    /// </summary>
    void putQ(){
        canClick = true;
    }
}
