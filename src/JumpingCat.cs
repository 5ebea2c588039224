/*
 * Runs a number-ordering round: cheeses carry two-digit numbers and the player must click them
 * from lowest to highest, while a cat jumps onto each correct cheese and that cheese's digits fly
 * up into a row of slots. putQ deals the numbers and drops the cat onto the lowest cheese, whose
 * digits fly first, and each finished flight re-enables clicking. A wrong click costs a life and
 * ends the game when none are left. Three stages run in turn, each showing more cheeses, and
 * finishing the third sets a score of 100 and calls die(1). The cheeses, numbers, numberPlates and
 * cheeseDigits arrays share one index per cheese.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Common;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using DG.Tweening;
using TMPro;

public class JumpingCat : MainGameScript {
    public LifeHUD lifeHud;
    public AudioClip goodFX;
    public AudioClip badFX;

    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner finalGoodEffectPrefab;

    public GameObject[] cheeses;
    public GameObject[] numberPlates;
    public GameObject[] upNumberBgs;
    public Transform[] cheeseDigits;
    public Animator catAnimator;
    public Transform catTransform;
    public float catJumpSpeed = 1.0f;
    public float catOriginalYOnCheese = 0.36f;

    public float timeCalcSpeed = 0.2f;
    public float cheeseTopYOffset = 0.5f;

    public MultiDimensionalSpriteArray[] numbers;

    /// <summary>
    /// Stays false until the first digit flight ends; CheeseClicked relies on this because
    /// alreadyClicked does not exist before then.
    /// </summary>
    public bool canClick = false;
    /// <summary>
    /// Cheeses clicked wrongly since the last correct step, so one wrong cheese costs only one life
    /// per step; rebuilt after each digit flight.
    /// </summary>
    List<GameObject> alreadyClicked;
    /// <summary>
    /// Indexes of cheeses already taken this stage, including the one the cat starts on.
    /// </summary>
    List<int> alreadyUsedCheeseIndexes;
    /// <summary>
    /// Indexes of end cheeses hidden in the current stage: stage 0 excludes both ends, stage 1 only
    /// the last.
    /// </summary>
    List<int> excludedCheeseIndexes;
    TimeCalculator timeCalc;

    /// <summary>
    /// Counts finished stages; 0 to 2 choose the layout in putQ, and 3 ends the game.
    /// </summary>
    int stage;

    int cheeseIndex;
    /// <summary>
    /// Next free slot in upNumberBgs, which also counts the cheeses whose digits have flown this
    /// stage.
    /// </summary>
    int upNumberIndex;
    /// <summary>
    /// Start positions of each cheese's digits, restored before a new stage.
    /// </summary>
    Vector3[] digitsOriginalPositions;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    void Start() {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        foreach (var cheese in cheeses) {
            cheese.GetOrAddComponent<MouseEventSystem>().MouseEvent += CheeseClicked;
        }

        digitsOriginalPositions = new Vector3[cheeseDigits.Length];
        for (int i = 0; i < digitsOriginalPositions.Length; i++) {
            digitsOriginalPositions[i] = cheeseDigits[i].position;
        }

        timeCalc = new TimeCalculator(1, timeCalcSpeed);

        putQ();
    }

    /// <summary>
    /// The order of the checks matters: canClick is tested before alreadyClicked, which is still
    /// null until the first digit flight completes.
    /// </summary>
    void CheeseClicked(GameObject target, MouseEventType type) {
        if (type != MouseEventType.CLICK
            || !canClick
            || alreadyClicked.Contains(target)) {
            return;
        }

        int targetIndex = Array.IndexOf(cheeses, target);
        if (alreadyUsedCheeseIndexes.Contains(targetIndex)) {
            return;
        }

        // The correct cheese is the lowest number not yet taken; for numbers 12, 30 and 45 with 12
        // taken, only the cheese showing 30 passes.
        int nextIndex = GetLowestUnusedNumberCheeseIndex();
        Debug.Log("nextLowestNumberGreater: "+nextIndex);
        if (targetIndex == nextIndex) {
            // Blocks further clicks until this cheese's digits have flown, when
            // CheeseDigitsFlyDone turns clicking back on.
            canClick = false;
            alreadyUsedCheeseIndexes.Add(targetIndex);
            Debug.Log("GOOD CLICK");
            sManager.Play(goodFXClip);
            
            Instantiate(goodEffectPrefab, target.transform.position,
                Quaternion.identity);

            // Cat look at cheese
            if (cheeses[targetIndex].transform.position.x < catTransform.position.x) {
                if (catTransform.localScale.x != -1.0f) {
                    catTransform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                }
            } else {
                if (catTransform.localScale.x != 1.0f) {
                    catTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }

            // The jump lasts catJumpSpeed seconds: the X tween lands 0.2 left of the cheese and
            // its completion starts the digit flight; with speed 1, Y rises 1.64 over 0.5 s, then
            // falls to catOriginalYOnCheese from 0.5 s to 1 s.
            catTransform
            .DOMoveX(cheeses[targetIndex].transform.position.x - 0.2f, catJumpSpeed)
            .SetEase(Ease.Linear)
            .OnComplete(() => CatJumpDone(targetIndex));

            catTransform.DOMoveY(catTransform.position.y + 1.64f, catJumpSpeed/2)
                .SetEase(Ease.Linear);
            catTransform.DOMoveY(catOriginalYOnCheese, catJumpSpeed/2)
                .SetEase(Ease.Linear)
                .SetDelay(catJumpSpeed/2);

            catAnimator.Play("jump", 0);
        } else {
            Debug.Log("BAD CLICK");
            sManager.Play(badFXClip);
            catAnimator.Play("fall", 0);
            // Marks this cheese so that clicking it again gives no further penalty until the next
            // correct cheese.
            alreadyClicked.Add(target);


            // lose life
            if (lifeHud.decreaseLifes() == 0) {
                canClick = false;

                Debug.Log("END GAME BAD");

                die(0);
                return;
            }
        }
    }

    /// <summary>
    /// Scans only cheeses that are neither excluded nor taken, reading each number from the digit
    /// sprites' child indexes as tens times ten plus ones, so tens 4 and ones 7 give 47. The start
    /// value 100 is above any two-digit number, so the first candidate always wins; with no
    /// candidate left, 0 is returned.
    /// </summary>
    int GetLowestUnusedNumberCheeseIndex() {
        int index = 0;
        int lowest = 100;

        for (int i = 0; i < numbers.Length; i++) {
            if (excludedCheeseIndexes.Contains(i)
             || alreadyUsedCheeseIndexes.Contains(i)) {
                continue;
            }

            int number = 10 * (int)numbers[i][0].CurrentChildIndex + (int)numbers[i][1].CurrentChildIndex;
            if (number < lowest) {
                lowest = number;
                index = i;
            }
        }

        return index;
    }

    void CatJumpDone(int targetIndex) {
        AnimateNumberFly(targetIndex);
    }

    /// <summary>
    /// Hides the cheese's number plate, shows the next slot and flies the cheese's digits into it,
    /// with a duration from timeCalc for that distance; slots fill in click order, so they end in
    /// ascending order.
    /// </summary>
    void AnimateNumberFly(int targetIndex) {
        numberPlates[targetIndex].SetActive(false);
        upNumberBgs[upNumberIndex].SetActive(true);

        float time = timeCalc.calcTime(cheeseDigits[targetIndex].position, upNumberBgs[upNumberIndex].transform.position);

        cheeseDigits[targetIndex].DOMove(upNumberBgs[upNumberIndex].transform.position, time)
            .SetEase(Ease.Linear)
            .OnComplete(() => CheeseDigitsFlyDone());

        upNumberIndex++;
    }

    void CheeseDigitsFlyDone() {
        // The stage is done once every shown cheese has flown: with 8 cheeses in stage 0 and two
        // excluded, that is after the sixth flight, and clicking stays off until the next stage's
        // first flight.
        if (upNumberIndex >= cheeses.Length - excludedCheeseIndexes.Count) {
            stage++;

            sManager.Play(goodFXClip);
            // The final effect's done event drives either the next stage or the end of the game.
            ParticleSystemCleaner fx = Instantiate(finalGoodEffectPrefab, 
                Vector3.zero,
                Quaternion.identity);

            fx.ParticleSystemDone += FinalGoodEffectDone;

            return;
        }
        
        // A fresh list means cheeses clicked wrongly during the previous step can cost a life
        // again.
        alreadyClicked = new List<GameObject>();

        canClick = true;
    }

    void FinalGoodEffectDone(ParticleSystemEvent target) {
        // With three stages finished, the current scene scores 100 and the game ends with die(1).
        if (stage >= 3) {
            Debug.Log("END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);

            die(1);

            return;
        }

        // Puts every cheese's digits back and resets plates and slots, since the next stage may
        // show cheeses that were hidden before.
        for (int i = 0; i < digitsOriginalPositions.Length; i++) {
            cheeseDigits[i].position = digitsOriginalPositions[i];
            numberPlates[i].SetActive(true);
            upNumberBgs[i].SetActive(false);
        }

        // Lifts the cat above the board so that putQ's drop animation falls onto the new starting
        // cheese.
        catTransform.position = new Vector3(0, 7.78f, 0);
        
        putQ();
    }

    /// <summary>
    /// Sets up a stage: resets the per-stage lists, shows or hides the end cheeses, deals the
    /// numbers, then drops the cat onto the lowest cheese and flies its digits.
    /// </summary>
    void putQ() {
        alreadyUsedCheeseIndexes = new List<int>();
        excludedCheeseIndexes = new List<int>();
        upNumberIndex = 0;

        // Stage 0 hides both end cheeses, stage 1 hides only the last, and later stages show all
        // of them.
        if (stage == 0) {
            if (cheeses[0].activeSelf) {
                cheeses[0].SetActive(false);
            }
            if (cheeses[cheeses.Length-1].activeSelf) {
                cheeses[cheeses.Length-1].SetActive(false);
            }

            excludedCheeseIndexes.Add(0);
            excludedCheeseIndexes.Add(cheeses.Length - 1);
        } else if (stage == 1) {
            if (!cheeses[0].activeSelf) {
                cheeses[0].SetActive(true);
            }
            if (cheeses[cheeses.Length-1].activeSelf) {
                cheeses[cheeses.Length-1].SetActive(false);
            }
            excludedCheeseIndexes.Add(cheeses.Length-1);
        } else {
            if (!cheeses[0].activeSelf) {
                cheeses[0].SetActive(true);
            }
            if (!cheeses[cheeses.Length-1].activeSelf) {
                cheeses[cheeses.Length-1].SetActive(true);
            }
        }

        List<int> usedRands = new List<int>();
        int rand1, rand2, randNum = -1;
        for (int i = 0; i < numbers.Length; i++) {
            if (excludedCheeseIndexes.Contains(i)) {
                continue;
            }

            // Round one uses a run of consecutive numbers: one random start low enough for the run
            // to end at 99 at most, then each next cheese adds one. A start of 90 with 6 cheeses
            // gives 90 to 95. The order is then shuffled below.
            if (stage == 0) {
                if (randNum < 0) {
                    // The start must be non-zero and at most 100 minus the count of shown cheeses,
                    // so with 6 shown the highest start is 94, which ends the run at 99.
                    do {
                        rand1 = UnityEngine.Random.Range(0, 10);
                        rand2 = UnityEngine.Random.Range(0, 10);
                        randNum = 10 * rand1 + rand2;
                    } while( randNum == 0 || randNum > 100 - (numbers.Length - excludedCheeseIndexes.Count) || usedRands.Contains(randNum) );    
                } else {
                    randNum++;
                    rand1 = randNum / 10;
                    rand2 = randNum % 10;
                }
            } else {
                // Other stages draw distinct numbers from 1 to 99 one by one, retrying on 0 or on
                // a repeat.
                do {
                    rand1 = UnityEngine.Random.Range(0, 10);
                    rand2 = UnityEngine.Random.Range(0, 10);
                    randNum = 10 * rand1 + rand2;
                } while( randNum == 0 || usedRands.Contains(randNum) );    
            }

            usedRands.Add(randNum);

            numbers[i][0].setCurrentChildIndex(rand1);
            // A zero tens digit is hidden, so a number like 7 shows a single digit.
            if (numbers[i][0].CurrentChildIndex == 0) {
                if (numbers[i][0].gameObject.activeSelf) {
                    numbers[i][0].gameObject.SetActive(false);
                }
            } else {
                if (!numbers[i][0].gameObject.activeSelf) {
                    numbers[i][0].gameObject.SetActive(true);
                }
            }
            numbers[i][1].setCurrentChildIndex(rand2);
        }


        // Randomize after set
        if (stage == 0) {
            Debug.Log(usedRands.Count + " == " + numbers.Length);
            // In stage 0 the run is dealt again in shuffled order over the shown cheeses,
            // overwriting the in-order values written above.
            ArrayUtils.randomizeList(ref usedRands);
            int secondIndex = 0;
            for (int i = 0; i < numbers.Length; i++) {
                if (excludedCheeseIndexes.Contains(i)) {
                    continue;
                }

                randNum = usedRands[secondIndex];
                secondIndex++;

                rand1 = randNum/10;
                rand2 = randNum%10;

                numbers[i][0].setCurrentChildIndex(rand1);
                if (numbers[i][0].CurrentChildIndex == 0) {
                    if (numbers[i][0].gameObject.activeSelf) {
                        numbers[i][0].gameObject.SetActive(false);
                    }
                } else {
                    if (!numbers[i][0].gameObject.activeSelf) {
                        numbers[i][0].gameObject.SetActive(true);
                    }
                }
                numbers[i][1].setCurrentChildIndex(rand2);
            }
        }




        // The lowest cheese is the cat's starting point; marking it taken makes the player's first
        // correct click the second lowest number.
        cheeseIndex = GetLowestNumberCheeseIndex();

        alreadyUsedCheeseIndexes.Add(cheeseIndex);

        catTransform.position = new Vector3(cheeses[cheeseIndex].transform.position.x - 0.2f,
            catTransform.position.y, 0);

        // Drops the cat from its current height onto the cheese top over 1 s, then flies that
        // cheese's digits into the first slot, which in turn enables clicking.
        catTransform
        .DOMoveY(cheeses[cheeseIndex].transform.position.y + cheeseTopYOffset, 1.0f)
        .SetEase(Ease.InQuad)
        .OnComplete(() => StartGame(cheeseIndex));
    }

    void StartGame(int targetIndex) {
        AnimateNumberFly(targetIndex);
    }

    /// <summary>
    /// Same scan as GetLowestUnusedNumberCheeseIndex but without skipping taken cheeses, since putQ
    /// calls it while the taken list is still empty.
    /// </summary>
    int GetLowestNumberCheeseIndex() {
        int index = 0;
        int lowest = 100;

        for (int i = 0; i < numbers.Length; i++) {
            if (excludedCheeseIndexes.Contains(i)) {
                continue;
            }

            int number = 10 * (int)numbers[i][0].CurrentChildIndex + (int)numbers[i][1].CurrentChildIndex;
            if (number < lowest) {
                lowest = number;
                index = i;
            }
        }

        return index;
    }
}
