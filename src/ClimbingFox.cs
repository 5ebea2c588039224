/*
 * Runs a timed addition round in which the player clicks bricks whose numbers exceed the sum of
 * two shown two-digit numbers. Start registers sounds and click handlers, then putQ writes the
 * digits, fills the bricks and starts the clock. A correct click drops a new brick through
 * AnimateBrickFall and BrickFallDone, which end the game once every brick slot is filled, ask a
 * new sum after goodBricks correct clicks, or else restart the clock. A wrong click or an expired
 * clock runs AnimateFox, and the game is lost when foxLevel passes bricksLevel. The clock,
 * falling-brick and fox tweens carry the id FOX_CLIMB so one DOTween.Kill stops them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using Random = UnityEngine.Random;

public class ClimbingFox : MainGameScript
{
    public float clockTime = 30;
    public int goodBricks = 3;
    public float timeCalcSpeed = 0.2f;
    public float foxClimbAmount = 0.5f;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip brickFX;
    
    public ParticleSystemCleaner goodEffectPrefab;

    public ObjectSequence[] firstNumbers;
    public ObjectSequence[] secondNumbers;
    public GameObject[] bricksToClick;
    public ObjectSequence[] brickToClickRenderers;
    public MultiDimensionalSpriteArray[] brickNumbers;
    public GameObject brickPrefab;
    public Transform clockArrow;
    public Transform foxTransform;
    public Animator foxAnimator;

    public Transform[] brickPositions;
    public Transform[] brickSpawnPosition;

    public bool canClick = false;
    
    public GameObject sign;
    public Transform signDefaultPosition;
    public Transform signHiddenPosition;

    /// <summary>
    /// Bricks already clicked wrongly for the current sum; they are ignored until putQ replaces the
    /// list.
    /// </summary>
    private List<GameObject> alreadyClicked;
    private Randomizer rndBrick;
    /// <summary>
    /// Sum of the two shown numbers; a brick counts as correct only when its value is strictly
    /// greater.
    /// </summary>
    private int finalNumber;
    /// <summary>
    /// Next free slot in brickPositions; reaching its length wins the game.
    /// </summary>
    private int newBrickPositionsIndex;
    /// <summary>
    /// Alternates 1, 0, 1, 0 between the two spawn points; after each toggle a value of 1 means an
    /// even number of bricks have fallen.
    /// </summary>
    private int brickSpawnPosIndex = 1;
    private TimeCalculator timeCalc;
    private int goodBricksUsed;
    /// <summary>
    /// Fox climbs against finished brick rows; the game is lost once foxLevel exceeds bricksLevel.
    /// </summary>
    private int foxLevel = 0;
    private int bricksLevel = 1;
    
    private SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip brickFXClip;

    void Start()
    {
        
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        
        goodFXClip = sManager.addSound(goodFX,"SFX"); 
        badFXClip = sManager.addSound(badFX,"SFX"); 
        brickFXClip = sManager.addSound(brickFX,"SFX"); 
        
        //MOUSE HANDLER:
        foreach (var b in bricksToClick)
        {
            b.GetOrAddComponent<MouseEventSystem>().MouseEvent += BrickClicked;
        }

        rndBrick = new Randomizer(bricksToClick);
        timeCalc = new TimeCalculator(1, timeCalcSpeed);

        putQ();
    }

    void BrickClicked(GameObject target, MouseEventType type)
    {
        // Only clicks made while input is open, on bricks not yet clicked wrongly for this sum,
        // are handled.
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            var indexClicked = Array.IndexOf(bricksToClick, target);

            var rendChild = brickToClickRenderers[indexClicked].CurrentChild.GetComponent<SpriteRenderer>();
            // Bricks already used correctly are dimmed to alpha 0.5 and stay unclickable until the
            // reset in BrickFallDone or RanOutOfTime.
            if (rendChild.color.a != 1)
                return;
            
            // Reads the brick value back from its two digit sequences, e.g. child indexes 8 and 2
            // give 82.
            int brickNumber = (int)(brickNumbers[indexClicked][0].CurrentChildIndex * 10 +
                              brickNumbers[indexClicked][1].CurrentChildIndex);
            if (brickNumber > finalNumber)
            {
                canClick = false;
                // Killing the clock tween keeps RanOutOfTime from firing while the brick falls,
                // since DOTween does not call OnComplete on a plain kill.
                DOTween.Kill("FOX_CLIMB");
                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);
                
                goodBricksUsed++;
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                rendChild.color = new Color(rendChild.color.r, rendChild.color.g, rendChild.color.b, 0.5f);
                AnimateBrickFall();
            }
            else
            {
                Debug.Log("BAD CLICK");
                
                sManager.Play(badFXClip);
                
                // Marks the brick so a second click on it for this sum does not make the fox climb
                // again.
                alreadyClicked.Add(target);
                StartCoroutine(AnimateFox());
            }
        }
    }

    void AnimateBrickFall()
    {
        var brick = Instantiate(brickPrefab, brickSpawnPosition[brickSpawnPosIndex].position, Quaternion.identity);
        brickSpawnPosIndex = brickSpawnPosIndex == 1 ? 0 : 1;
        // Fall duration is computed by timeCalc from the spawn point and the target slot, and the
        // same value times the landing coroutine.
        var time = timeCalc.calcTime(brick.transform.position, brickPositions[newBrickPositionsIndex].position);
        brick.transform
            .DOMoveY(brickPositions[newBrickPositionsIndex].position.y, time)
            .SetEase(Ease.InQuad).SetId("FOX_CLIMB");
        newBrickPositionsIndex++;
        
        StartCoroutine(BrickFallDone(time));
    }

    IEnumerator BrickFallDone(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        
        sManager.Play(brickFXClip);
        
        // Toggled in AnimateBrickFall, so this holds after every second brick: two bricks fill one
        // row and raise bricksLevel, e.g. after four landings bricksLevel is 3.
        if (brickSpawnPosIndex == 1)
            bricksLevel++;
        
        // All slots filled: stop the grouped tweens, record a score of 100 and end with success.
        if (newBrickPositionsIndex >= brickPositions.Length)
        {
            DOTween.Kill("FOX_CLIMB");
            Debug.Log("END GAME GOOD");
            
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }
        else
        {
            // Enough correct bricks for this sum: restore dimmed bricks, reset the brick
            // randomizer and slide the sign out and back while putQ swaps the question at the
            // midpoint.
            if (goodBricksUsed >= goodBricks)
            {
                //RESET BRICKS:
                foreach (var renderer in brickToClickRenderers)
                {
                    var r = renderer.CurrentChild.GetComponent<SpriteRenderer>();
                    if (r.color.a != 1)
                        r.color = new Color(r.color.r, r.color.g, r.color.b, 1);
                }
                //END RESET BRICKS
                rndBrick.randomRule.Reset();

                canClick = false;
                sign.transform.DOMove(signHiddenPosition.position, 0.5f).SetEase(Ease.Linear).SetId("FOX_CLIMB");
                Invoke("putQ", 0.5f);
                sign.transform.DOMove(signDefaultPosition.position, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f)
                    .SetId("FOX_CLIMB");
            }
            else
            {
                // Otherwise the same sum continues with a fresh full clock turn and input
                // reopened.
                clockArrow.rotation = Quaternion.identity;
                clockArrow.DORotate(new Vector3(0, 0, -360), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear)
                    .OnComplete(RanOutOfTime).SetId("FOX_CLIMB");
                canClick = true;
            }
        }
    }

    IEnumerator AnimateFox()
    {
        foxLevel++;
        
        // foxLevel was raised before the wait so the loss check below counts this climb; the 0.86
        // second pause lets the prepare animation play before the move.
        foxAnimator.Play("prepare", 0);
        yield return new WaitForSeconds(0.86f);
        
        foxTransform.DOMoveY(foxTransform.position.y + foxClimbAmount, 0.4f).SetEase(Ease.Linear).SetId("FOX_CLIMB");

        // Example: with bricksLevel 1 and no row finished, the second wrong click or timeout makes
        // foxLevel 2 and loses; waiting 0.41 seconds lets the 0.4 second climb tween finish before
        // everything is killed.
        if (foxLevel > bricksLevel)
        {
            canClick = false;
            yield return new WaitForSeconds(0.41f);
            DOTween.Kill("FOX_CLIMB");
            Debug.Log("END GAME BAD");
            die(0);
        }
    }

    private void putQ()
    {
        goodBricksUsed = 0;

        alreadyClicked = new List<GameObject>();

        // f1 is 3 to 5 and f2 is 1 to 8, and s1 and s2 are capped so f1 + s1 is at most 7 and f2 +
        // s2 at most 9: the sum never carries, and its tens digit equals maxBigNumber.
        int f1 = Random.Range(3, 6);
        int f2 = Random.Range(1, 9);
        firstNumbers[0].setCurrentChildIndex(f1);
        firstNumbers[1].setCurrentChildIndex(f2);
        int s1 = Random.Range(1, 8 - f1);
        int s2 = Random.Range(1, 10 - f2);
        secondNumbers[0].setCurrentChildIndex(s1);
        secondNumbers[1].setCurrentChildIndex(s2);

        // Example: 43 + 25 gives finalNumber 68 and maxBigNumber 6.
        int first = f1 * 10 + f2;
        int second = s1 * 10 + s2;
        finalNumber = first + second;
        int maxBigNumber = f1 + s1;
        //ACABA A CONTA

        List<int> usedNumbers = new List<int>();
        List<int> goodBricksIndex = new List<int>();

        Debug.Log("good brick indexes: ");
        for (int i = 0; i < goodBricks; i++) //PARTE QUE CRIA OS NUMEROS DOS TIJOLOS BONS:
        {
            int tensDigit; //Decimal
            int onesDigit; //Decimal
            int totalBrickNumber;
            do
            {
                // Good values use a tens digit from maxBigNumber to 9 and a non-zero ones digit,
                // retried until above finalNumber and unused; since maxBigNumber is at most 7,
                // tens 8 and 9 always give candidates, and with sum 68 tens 6 passes only as 69.
                tensDigit = Random.Range(maxBigNumber,10);
                onesDigit = Random.Range(1,10);
                totalBrickNumber = tensDigit * 10 + onesDigit;
                
            } while (totalBrickNumber <= finalNumber || usedNumbers.Contains(totalBrickNumber));

            usedNumbers.Add(totalBrickNumber);

            // Each good value goes to a brick index from rndBrick; goodBricksIndex records them so
            // the pass below skips those bricks.
            int randomGoodIndex = rndBrick.getRandom(false);
            goodBricksIndex.Add(randomGoodIndex);
            Debug.Log(", " + randomGoodIndex);

            brickNumbers[randomGoodIndex][0].setCurrentChildIndex(tensDigit);
            brickNumbers[randomGoodIndex][1].setCurrentChildIndex(onesDigit);
        }

        //PARTE QUE CRIA OS NUMEROS DOS TIJOLOS RUINS:
        List<int> usedBadNumbers = new List<int>();
        for (int i = 0; i < brickNumbers.Length; i++)//PERCORRE TODOS OS GRUPOS DE TIJOLOS
        {
            if (!goodBricksIndex.Contains(i))
            {
                int tensDigit; //Decimal
                int onesDigit; //Decimal
                int totalBrickNumber;
                do
                {
                    // Bad values use tens 1 to maxBigNumber and are retried until below
                    // finalNumber and distinct among bad bricks; a value equal to the sum fits
                    // neither list.
                    tensDigit = Random.Range(1,maxBigNumber+1);
                    onesDigit = Random.Range(1,10);
                    
                    totalBrickNumber = tensDigit * 10 + onesDigit;
                } while (totalBrickNumber >= finalNumber || usedBadNumbers.Contains(totalBrickNumber));
                usedBadNumbers.Add(totalBrickNumber);
                
                brickNumbers[i][0].setCurrentChildIndex(tensDigit);
                brickNumbers[i][1].setCurrentChildIndex(onesDigit);
            }
        }

        // Starts a full clockwise turn of the arrow over clockTime seconds; if it completes,
        // RanOutOfTime treats the round as missed.
        clockArrow.rotation = Quaternion.identity;
        clockArrow.DORotate(new Vector3(0, 0, -360), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear)
            .OnComplete(RanOutOfTime).SetId("FOX_CLIMB");
        canClick = true;
    }

    void RanOutOfTime()
    {
        // A timeout counts like a wrong click for the fox, then restores all bricks and asks a new
        // sum after 0.5 seconds, as BrickFallDone does.
        canClick = false;
        Debug.Log("RAN OUT OF TIME");
        
        sManager.Play(badFXClip);
        
        StartCoroutine(AnimateFox());
        
        //RESET BRICKS:
        foreach (var renderer in brickToClickRenderers)
        {
            var r = renderer.CurrentChild.GetComponent<SpriteRenderer>();
            if (r.color.a != 1)
                r.color = new Color(r.color.r, r.color.g, r.color.b, 1);
        }

        //END RESET BRICKS
        rndBrick.randomRule.Reset();

        canClick = false;
        // These sign tweens carry no FOX_CLIMB id, so a grouped kill does not stop them.
        sign.transform.DOMove(signHiddenPosition.position, 0.5f).SetEase(Ease.Linear);
        Invoke("putQ", 0.5f);
        sign.transform.DOMove(signDefaultPosition.position, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f);
    }
}
