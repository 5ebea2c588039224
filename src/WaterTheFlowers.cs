/*
 * Runs an addition quiz. Each round, one flower shows a sum with one addend hidden, and the player
 * must click the water can that carries the missing number before that flower's die timer runs
 * out. putQ builds a round and WaterCanClicked checks each click. A right click flies the can to
 * the flower, and StartWatering brings it back and calls CheckGameDone, which asks again or ends
 * the game won. A wrong click or an expired FlowerDieing timer costs a life, and running out of
 * lives or losing every flower ends the game lost.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using EduUtils.Visual;

public class WaterTheFlowers : MainGameScript
{
    public LifeHUD lifeHUD;
    
    /// <summary>
    /// Rounds to play; CheckGameDone ends the game won after a successful watering once asked has
    /// reached this value.
    /// </summary>
    public int toAsk = 5;
    public float waterCanRotateAngle = 55.39f;
    public float timeCalcSpeed = 0.1f;
    public float flowerWateringTime = 1.0f;
    public float flowerAnimationTime = 10.0f;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip waterFX;

    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject[] cans;
    public GameObject[] canWaterEffects;

    /// <summary>
    /// Each entry holds a can's tens digit at element 0 and its ones digit at element 1.
    /// </summary>
    public MultiDimensionalSpriteArray[] canNumbers;

    public Animator[] flowerAnimators;
    /// <summary>
    /// Each entry holds six digits: the first addend's tens and ones at 0 and 1, the second
    /// addend's at 2 and 3, and the sum's at 4 and 5.
    /// </summary>
    public MultiDimensionalSpriteArray[] flowerNumbers;

    public GameObject[] plusSigns;
    public GameObject[] equalSigns;

    public Transform[] waterCanFlyPositions;

    public bool canClick;

    /// <summary>
    /// 0 hides the first addend and 1 hides the second; the hidden pair starts at element
    /// missingNumbersPos * 2.
    /// </summary>
    private int missingNumbersPos;
    private int goodFlower;
    private int[] addendTens = new int[2];
    private int[] addendOnes = new int[2];

    private int goodWaterCan;

    /// <summary>
    /// Wrong cans clicked this round; putQ resets it, so each wrong can costs at most one life per
    /// round.
    /// </summary>
    private List<GameObject> alreadyClicked;

    private TimeCalculator timeCalc;

    private GameObject movingWaterCan;
    private Vector3[] waterCanOriginalPositions;

    private int asked;

    /// <summary>
    /// Starting at -1 lets the first round pick any flower and any can.
    /// </summary>
    private int lastGoodFlowerIndex = -1;
    private int lastGoodWaterCanIndex = -1;

    /// <summary>
    /// Indexes of flowers whose timer ran out; putQ stops choosing them.
    /// </summary>
    private List<int> deadFlowers;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip waterFXClip;

    /// <summary>
    /// Setup and so on
    /// </summary>
    private void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        waterFXClip  = sManager.addSound(waterFX, "SFX");

        foreach (GameObject can in cans)
        {
            can.GetOrAddComponent<MouseEventSystem>().MouseEvent += WaterCanClicked;
        }

        // StartWatering sends each can back to the position recorded here.
        waterCanOriginalPositions = new Vector3[cans.Length];
        for (int i = 0; i < waterCanOriginalPositions.Length; i++)
        {
            waterCanOriginalPositions[i] = cans[i].transform.position;
        }

        // Time to fly to a flower from a water can
        timeCalc = new TimeCalculator(1.0f, timeCalcSpeed);
        
        deadFlowers = new List<int>();

        putQ();
    }

    /// <summary>
    /// Called when any waterCan is clicked
    /// Checks if it is the good one
    /// </summary>
    void WaterCanClicked(GameObject target, MouseEventType type)
    {
        // Don't do anything if clicked two times on the same can
        if (type == MouseEventType.DOWN && canClick && !alreadyClicked.Contains(target))
        {
            int index = System.Array.IndexOf(cans, target);

            // Good Can
            if (index == goodWaterCan)
            {
                canClick = false;
                
                // This stops the running FlowerDieing timer, so the flower cannot die while it is
                // being watered.
                StopAllCoroutines();

                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity); // show a cool particle
            
                // Old position, new position, time needed to get there
                movingWaterCan = target;
                // The return trip in StartWatering uses this time plus 0.01 seconds.
                float duration = timeCalc.calcTime(target.transform.position,
                                                  waterCanFlyPositions[goodFlower].position);

                movingWaterCan.transform.DOMove(waterCanFlyPositions[goodFlower].position,
                                                duration)
                              .SetEase(Ease.Linear);
                
                // The tilt starts 0.01 s after arrival and lasts 0.5 s; StartWatering waits
                // duration + 0.52, so pouring begins after the tilt. With a duration of 2, the
                // tilt runs from 2.01 to 2.51 and water shows at 2.52.
                movingWaterCan.transform.DORotate(new Vector3(0, 0 , waterCanRotateAngle),
                                                  0.5f)
                                        .SetEase(Ease.Linear)
                                        .SetDelay(duration + 0.01f);

                StartCoroutine(StartWatering(movingWaterCan, index, duration + 0.52f, duration + 0.01f));
            }
            // Bad Can
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);

                alreadyClicked.Add(target);

                // The game is lost only when no lives remain; otherwise the round goes on and this
                // can stays in alreadyClicked.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;

                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    /// <summary>
    /// Show cool effect, flip can and start going back to original position
    /// </summary>
    IEnumerator StartWatering(GameObject movingWaterCan,
                              int movingWaterCanIndex,
                              float waitTime,
                              float dTime)
    {
        yield return new WaitForSeconds(waitTime);

        sManager.Play(waterFXClip);

        canWaterEffects[movingWaterCanIndex].SetActive(true);

        yield return new WaitForSeconds(flowerWateringTime);

        flowerAnimators[goodFlower].Play("alive", 0);
        canWaterEffects[movingWaterCanIndex].SetActive(false);

        // After watering, every digit is shown again except tens digits (even indexes) that are 0,
        // so the full sum appears with the missing addend filled in.
        for (int i = 0; i < flowerNumbers[goodFlower].elements.Length; ++i)
        {
            if ((i % 2 == 0 && flowerNumbers[goodFlower].elements[i].CurrentChildIndex != 0) ||
                 i % 2 != 0)
            {
                if (flowerNumbers[goodFlower].elements[i].gameObject.activeSelf == false)
                {
                    flowerNumbers[goodFlower].elements[i].gameObject.SetActive(true);
                }
            }
        }

        sManager.Play(goodFXClip);
        Instantiate(goodEffectPrefab, flowerAnimators[goodFlower].transform.position, Quaternion.identity);
        
        movingWaterCan.transform.DORotate(Vector3.zero, 0.5f)
                                .SetEase(Ease.Linear);
        
        // Waits just past the 0.5 s tilt back before moving the can home.
        yield return new WaitForSeconds(0.51f);

        movingWaterCan.transform.DOMove(waterCanOriginalPositions[movingWaterCanIndex],
                                        dTime)
                                .SetEase(Ease.Linear);

        yield return new WaitForSeconds(dTime + 0.01f);

        // Wait for can comming back and ask a new question
        CheckGameDone();
    }

    /// <summary>
    /// This runs only after a successful watering; it gives a score of 100 and ends the game won,
    /// or starts the next round.
    /// </summary>
    void CheckGameDone()
    {
        if (asked >= toAsk)
        {
            StopAllCoroutines();

            Debug.Log("END GAME GOOD");

            ScoreKeeper.getInstance()
                       .setScore(Navigator.getInstance().currentScene, 100);

            die(1);
        }
        else
        {
            putQ();
        }
    }

    /// <summary>
    /// Randomly choose a good can, update numbers and signs and start flowerDieing coroutine
    /// </summary>
    void putQ()
    {
        // The count goes up for every round started, including rounds whose flower dies.
        asked++;

        alreadyClicked = new List<GameObject>();

        bool continueLoop;
        // Random.Range(0, 3) gives 0 to 2. While at least two flowers are alive, a repeat of last
        // round's flower or a dead flower is redrawn. With three flowers and two dead, only the
        // dead ones are redrawn, so the last survivor can be picked again.
        do
        {
            continueLoop = false;

            goodFlower = Random.Range(0, 3);

            if (deadFlowers.Count < flowerAnimators.Length - 1)
            {
                if (goodFlower == lastGoodFlowerIndex || deadFlowers.Contains(goodFlower))
                {
                    continueLoop = true;
                }
            }
            else
            {
                if (deadFlowers.Contains(goodFlower))
                {
                    continueLoop = true;
                }
            }
        } while (continueLoop);

        lastGoodFlowerIndex = goodFlower;

        missingNumbersPos = Random.Range(0, 2);

        // Redraws until the good can differs from last round's good can.
        do
        {
            goodWaterCan = Random.Range(0, cans.Length);
        }
        while (goodWaterCan == lastGoodWaterCanIndex);

        lastGoodWaterCanIndex = goodWaterCan;

        Debug.Log("goodWaterCan: " + goodWaterCan);
        
        // The integer Random.Range excludes its upper bound, so n1 is 10 to 90, n2 is 1 to 9, and
        // the result is 11 to 99, which fits two digits. Example: 47 + 5 = 52.
        int n1 = Random.Range(10, 91);
        int n2 = Random.Range(1, 10);
        int result = n1 + n2;

        addendTens[0] = n1 / 10;
        addendOnes[0] = n1 % 10;
        addendTens[1] = 0;
        addendOnes[1] = n2;

        flowerNumbers[goodFlower].elements[0].setCurrentChildIndex(addendTens[0]);
        flowerNumbers[goodFlower].elements[1].setCurrentChildIndex(addendOnes[0]);

        flowerNumbers[goodFlower].elements[2].setCurrentChildIndex(addendTens[1]);
        flowerNumbers[goodFlower].elements[3].setCurrentChildIndex(addendOnes[1]);

        flowerNumbers[goodFlower].elements[4].setCurrentChildIndex(result / 10);
        flowerNumbers[goodFlower].elements[5].setCurrentChildIndex(result % 10);

        // Other flowers hide all their digits. On the good flower, the hidden addend's two digits
        // are turned off, and tens digits of 0 are hidden; the second addend's tens is always 0,
        // so 5 shows as 5 rather than 05.
        for (int i = 0; i < flowerNumbers.Length; ++i)
        {
            for (int j = 0; j < flowerNumbers[i].elements.Length; ++j)
            {
                if (i == goodFlower)
                {
                    if (j == missingNumbersPos * 2 || j == missingNumbersPos * 2 + 1)
                    {
                        if (flowerNumbers[i].elements[j].gameObject.activeSelf == true)
                        {
                            flowerNumbers[i].elements[j].gameObject.SetActive(false);
                        }
                    }
                    else if (j % 2 == 0 && flowerNumbers[i].elements[j].CurrentChildIndex == 0)
                    {
                        if (flowerNumbers[i].elements[j].gameObject.activeSelf == true)
                        {
                            flowerNumbers[i].elements[j].gameObject.SetActive(false);
                        }
                    }
                    else if (flowerNumbers[i].elements[j].gameObject.activeSelf == false)
                    {
                        flowerNumbers[i].elements[j].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (flowerNumbers[i].elements[j].gameObject.activeSelf == true)
                    {
                        flowerNumbers[i].elements[j].gameObject.SetActive(false);
                    }
                }
            }
        }

        // The plus and equal signs are shown only on the good flower.
        for (int i = 0; i < plusSigns.Length; ++i)
        {
            if (i == goodFlower)
            {
                if (plusSigns[i].activeSelf == false)
                {
                    plusSigns[i].SetActive(true);
                }

                if (equalSigns[i].activeSelf == false)
                {
                    equalSigns[i].SetActive(true);
                }
            }
            else
            {
                if (plusSigns[i].activeSelf == true)
                {
                    plusSigns[i].SetActive(false);
                }

                if (equalSigns[i].activeSelf == true)
                {
                    equalSigns[i].SetActive(false);
                }
            }
        }
        
        // Copies the hidden digits onto the good can. For 47 + 5 with missingNumbersPos 0 the can
        // shows 47; with 1 it gets 0 and 5, and the next step hides the 0.
        canNumbers[goodWaterCan].elements[0].setCurrentChildIndex((int) flowerNumbers[goodFlower].elements[missingNumbersPos * 2].CurrentChildIndex);
        canNumbers[goodWaterCan].elements[1].setCurrentChildIndex((int) flowerNumbers[goodFlower].elements[missingNumbersPos * 2 + 1].CurrentChildIndex);

        if (canNumbers[goodWaterCan].elements[0].CurrentChildIndex == 0 && canNumbers[goodWaterCan].elements[0].gameObject.activeSelf == true)
        {
            canNumbers[goodWaterCan].elements[0].gameObject.SetActive(false);
        }

        // Decoys are drawn from 1 to 9 when the answer has one digit and from 10 to 99 otherwise,
        // so every can shows the same number of digits.
        bool isOneDigit = canNumbers[goodWaterCan].elements[0].CurrentChildIndex == 0;

        int start, end;
        int goodCanNumber;
        if (isOneDigit)
        {
            start = 1;
            end = 10;
            goodCanNumber = (int) canNumbers[goodWaterCan].elements[1].CurrentChildIndex;    
        }
        else
        {
            start = 10;
            end = 100;
            goodCanNumber = (int) canNumbers[goodWaterCan].elements[0].CurrentChildIndex * 10 + (int) canNumbers[goodWaterCan].elements[1].CurrentChildIndex;
        }

        // Starting with the right answer, this list keeps every can's number distinct, so exactly
        // one can matches.
        List<int> prevVals = new List<int>();
        prevVals.Add(goodCanNumber);

        for (int i = 0; i < cans.Length; ++i)
        {
            if (i == goodWaterCan)
            {
                if (canNumbers[i].elements[1].gameObject.activeSelf == false)
                {
                    canNumbers[i].elements[1].gameObject.SetActive(true);
                }

                if (isOneDigit == false && canNumbers[i].elements[0].gameObject.activeSelf == false)
                {
                    canNumbers[i].elements[0].gameObject.SetActive(true);
                }
            }
            else
            {
                int randomNumber;
                do
                {
                    randomNumber = Random.Range(start, end);
                } while (prevVals.Contains(randomNumber));
                
                prevVals.Add(randomNumber);
                
                canNumbers[i].elements[0].setCurrentChildIndex(randomNumber / 10);
                canNumbers[i].elements[1].setCurrentChildIndex(randomNumber % 10);

                if (isOneDigit == true)
                {
                    if (canNumbers[i].elements[0].gameObject.activeSelf == true)
                    {
                        canNumbers[i].elements[0].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (canNumbers[i].elements[0].gameObject.activeSelf == false)
                    {
                        canNumbers[i].elements[0].gameObject.SetActive(true);
                    }

                    if (canNumbers[i].elements[1].gameObject.activeSelf == false)
                    {
                        canNumbers[i].elements[1].gameObject.SetActive(true);
                    }
                }
            }
        }

        // Clicks are accepted only after the round is fully set up.
        canClick = true;

        flowerAnimators[goodFlower].Play("die", 0);
        // The timer waits for the die animation plus 0.01 s; a right click stops it with
        // StopAllCoroutines.
        StartCoroutine(FlowerDieing(flowerAnimationTime + 0.01f));
    }

    IEnumerator FlowerDieing(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // Clicks are ignored from the timeout until the next round is built.
        canClick = false;

        Debug.Log("FLOWER DIED");
        sManager.Play(badFXClip);

        if (lifeHUD.decreaseLifes() == 0)
        {
            canClick = false;

            Debug.Log("END GAME BAD");
            die(0);
        }
        else
        {
            // The dead flower is never chosen again; once every flower is dead, the game ends lost
            // even if lives remain.
            deadFlowers.Add(goodFlower);

            if (deadFlowers.Count >= flowerAnimators.Length)
            {
                StopAllCoroutines();

                Debug.Log("END GAME BAD");

                die(0);
            }
            else
            {
                putQ();
            }
        }
    }
}
