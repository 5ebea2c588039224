/*
 * Runs a two-round subtraction quiz. Each question shows a two-digit subtraction, puts the answer
 * on one chicken and distinct wrong numbers on the others, and starts a clock arrow that costs a
 * life when it completes a turn. A first click on a chicken opens its bubble and a second click on
 * the same chicken answers; the right chicken flies to a random perch, and the next question
 * follows once it lands. Round one uses every chicken except the first and last, which stay
 * hidden; when all of those are perched, a particle effect restores every chicken for round two.
 * Losing the last life calls die(0); perching every chicken in round two scores 100 and calls
 * die(1).
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class ChickenMath : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip chickenFX;

    public ParticleSystemCleaner goodEffectPrefab;

    /// <summary>
    /// chickens, chickenAnimators, bubbles and chickenNumbers share indices, so index i refers to
    /// the same chicken in each.
    /// </summary>
    public GameObject[] chickens;
    public Animator[] chickenAnimators;
    public GameObject[] bubbles;

    /// <summary>
    /// chickenNumbers[i][0] shows the tens digit and chickenNumbers[i][1] the units digit of
    /// chicken i's number.
    /// </summary>
    public MultiDimensionalSpriteArray[] chickenNumbers;
    /// <summary>
    /// Element 0 shows an operand's tens digit and element 1 its units digit.
    /// </summary>
    public ObjectSequence[] firstNumbers;
    public ObjectSequence[] secondNumbers;

    public Transform clockArrowTransform;
    public Transform[] chickenFlyPositions;

    public float timeCalcSpeed = 0.1f;
    /// <summary>
    /// Seconds for the clock arrow's full turn; when the turn completes, RanOutOfTime runs.
    /// </summary>
    public float clockTime = 10f;

    public bool canClick = false;


    Randomizer rndChicken;
    Randomizer rndFlyPosition;
    TimeCalculator timeCalc;
    /// <summary>
    /// Index into chickens of the one that shows the right answer for the current question.
    /// </summary>
    int goodChickenIndex;
    /// <summary>
    /// Bubble of the currently selected chicken. Null means nothing is selected, so the next click
    /// selects a chicken rather than answering.
    /// </summary>
    GameObject clickedChickenBubble;
    /// <summary>
    /// This stays set after a correct answer, even though the bubble is cleared, because
    /// ChickenFlyDone uses it to return the flown chicken to idle.
    /// </summary>
    Animator clickedChickenAnimator;
    /// <summary>
    /// Chickens answered wrongly in the current question; putQ clears the list so each can be tried
    /// again on the next question.
    /// </summary>
    List<GameObject> alreadyClicked;
    /// <summary>
    /// Chickens answered correctly this round; they get no new number and cannot be drawn as the
    /// answer in round one.
    /// </summary>
    List<GameObject> chickensOnTree;
    /// <summary>
    /// 0 during the first round, 1 during the second.
    /// </summary>
    int gameRound = 0;
    Vector3[] chickensInitialPositions;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip chickenFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        chickenFXClip = sManager.addSound(chickenFX, "SFX");

        chickensInitialPositions = new Vector3[chickens.Length];

        for (int i = 0; i < chickens.Length; i++)
        {
            chickensInitialPositions[i] = chickens[i].transform.position;

            // Only the middle chickens are clickable in round one; the outer two stay hidden until
            // GoodEffectDone.
            if (i != 0 && i != (chickens.Length - 1))
            {
                chickens[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += ChickenClicked;
                
            }
            else
            {
                if (chickens[i].activeSelf)
                {
                    chickens[i].SetActive(false);
                }
            }
        }


        rndChicken = new Randomizer(chickens, false);
        rndFlyPosition = new Randomizer(chickenFlyPositions, false);

        timeCalc = new TimeCalculator(1f, timeCalcSpeed);
        chickensOnTree = new List<GameObject>();
        putQ();
    }

    void ChickenClicked(GameObject target, MouseEventType type){
        if(type == MouseEventType.MOUSE_CLICKED){
            if (canClick)
            {
                // A chicken answered wrongly stays locked out for the rest of the question.
                if (alreadyClicked.Contains(target))
                {
                    return;
                }

                int idx = System.Array.IndexOf(chickens, target);
                
                if(clickedChickenBubble == null){
                    sManager.Play(chickenFXClip);
                    bubbles[idx].SetActive(true);
                    clickedChickenBubble = bubbles[idx];
                    clickedChickenAnimator = chickenAnimators[idx];
                    clickedChickenAnimator.Play("talk", 0);
                }
                else{
                    // Clicking a different chicken moves the selection: the old chicken goes idle
                    // and its bubble closes.
                    if(bubbles[idx] != clickedChickenBubble){
                        clickedChickenAnimator.Play("idle", 0);
                        clickedChickenBubble.SetActive(false);
                        clickedChickenBubble = bubbles[idx];
                        clickedChickenAnimator = chickenAnimators[idx];
                        sManager.Play(chickenFXClip);
                        clickedChickenAnimator.Play("talk", 0);
                        bubbles[idx].SetActive(true);
                    }else{
                        // A second click on the already selected chicken commits it as the answer.
                        if (idx == goodChickenIndex)
                        {
                            canClick = false;

                            // Killing all tweens stops the clock arrow, so RanOutOfTime does not
                            // fire while the chicken flies.
                            DOTween.KillAll(false);

                            // The perched chicken stops responding to clicks; GoodEffectDone
                            // subscribes it again for round two.
                            target.GetComponent<MouseEventSystem>().MouseEvent -= ChickenClicked;

                            Debug.Log("GOOD CLICK");
                            sManager.Play(goodFXClip);
                            Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

                            chickenAnimators[idx].Play("fly", 0);

                            chickensOnTree.Add(target);

                            // Resetting when no numbers are left ensures a perch can always be
                            // drawn.
                            if (!rndFlyPosition.randomRule.hasNumbersLeft())
                            {
                                rndFlyPosition.randomRule.Reset();
                            }

                            int rndflyPos = rndFlyPosition.getRandom(false);

                            float time = timeCalc.calcTime(target.transform.position, chickenFlyPositions[rndflyPos].position);

                            clickedChickenBubble.SetActive(false);
                            clickedChickenBubble = null;

                            target.transform.DOMove(chickenFlyPositions[rndflyPos].position, time).SetEase(Ease.InOutQuad).OnComplete(ChickenFlyDone);
                        }
                        else
                        {
                            Debug.Log("BAD CLICK");
                            sManager.Play(badFXClip);
                            chickenAnimators[idx].Play("angry", 0);
                            // The wrong chicken's bubble stays open, but further clicks on it are
                            // ignored until putQ starts a new question.
                            alreadyClicked.Add(target);
                            if (this.lifeHUD.decreaseLifes() == 0)
                            {
                                canClick = false;
                                Debug.Log("END GAME BAD");
                                die(0);
                            }
                        }
                    }
                }
            }
        }
    }

    void ChickenFlyDone(){
        clickedChickenAnimator.Play("idle", 0);

        bool roundDone = false;

        if(gameRound == 0){
            // Round one ends when every middle chicken (Length - 2 of them) is perched; round two
            // needs every chicken.
            if(chickensOnTree.Count == (chickens.Length - 2)){
                roundDone = true;
            }
        }else{
            if(chickensOnTree.Count == chickens.Length){
                roundDone = true;
            }
        }

        if (roundDone)
        {
            if (gameRound > 0)
            {
                Debug.Log("END GAME GOOD");
                ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
                die(1);
            }else{
                gameRound++;
                Debug.Log("END FIRST ROUND");
                // Round two starts only after this effect finishes.
                Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            }
        }
        else
        {
            // The round is not over yet, so the next question is set up.
            putQ();
        }
    }

    void GoodEffectDone(ParticleSystemEvent target){
        chickensOnTree = new List<GameObject>();

        for (int i = 0; i < chickens.Length; i++)
        {
            // Each middle chicken dropped its handler when it flew and the outer two never had
            // one, so adding it here leaves one handler per chicken; GetOrAddComponent creates the
            // component on the outer two.
            chickens[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += ChickenClicked;

            chickens[i].transform.position = chickensInitialPositions[i];
            if (!chickens[i].activeSelf)
            {
                chickens[i].SetActive(true);
            }

        }

        // Both randomizers start fresh for round two.
        rndChicken.randomRule.Reset();
        rndFlyPosition.randomRule.Reset();

        putQ();
    }

    void putQ(){
        alreadyClicked = new List<GameObject>();

        // Int Random.Range excludes its upper bound, so the first number's tens digit is 2 to 9
        // and its units digit is 1 to 9.
        int f0 = Random.Range(2, 10);
        int f1 = Random.Range(1, 10);

        firstNumbers[0].setCurrentChildIndex(f0);
        firstNumbers[1].setCurrentChildIndex(f1);

        // The second number's tens digit is strictly smaller and its units digit no larger, so
        // there is no borrowing and the answer is 10 to 89. Example: 74 - 32 gives 42.
        int s0 = Random.Range(1, f0);
        int s1 = Random.Range(0, f1 + 1);

        secondNumbers[0].setCurrentChildIndex(s0);
        secondNumbers[1].setCurrentChildIndex(s1);

        int answer = (f0 * 10 + f1) - (s0 * 10 + s1);

        if(gameRound == 0){
            // In round one the draw repeats until it lands on a middle chicken that is not yet
            // perched.
            do{
                Debug.Log("Min=" + rndChicken.Min + " Max=" + rndChicken.Max + " Left=" + rndChicken.randomRule.getNumbersLeft());
                goodChickenIndex = rndChicken.getRandom(false);
            } while (goodChickenIndex == 0 || goodChickenIndex == (chickens.Length - 1) || chickensOnTree.Contains(chickens[goodChickenIndex]));
        }
        else{
            Debug.Log("Min=" + rndChicken.Min + " Max=" + rndChicken.Max + " Left=" + rndChicken.randomRule.getNumbersLeft());
            goodChickenIndex = rndChicken.getRandom(false);
        }

        // The answer is split into tens and units digits, e.g. 42 becomes 4 and 2.
        chickenNumbers[goodChickenIndex][0].setCurrentChildIndex(answer / 10);
        chickenNumbers[goodChickenIndex][1].setCurrentChildIndex(answer % 10);

        List<int> usedNumbers = new List<int>();
        usedNumbers.Add(answer);

        int chick0;
        int chick1;
        int finalVal;

        int startFor;
        int endFor;

        // Round one fills only the middle chickens, indices 1 to Length - 2; round two fills all
        // of them.
        if(gameRound == 0){
            startFor = 1; endFor = chickenNumbers.Length -1;
        }else{
            startFor = 0; endFor = chickenNumbers.Length;
        }

        for (int i = startFor; i < endFor; i++)
        {
            if (i != goodChickenIndex && !chickensOnTree.Contains(chickens[i]))
            {
                do
                {
                    // Wrong numbers use digits 1 to 9, giving 11 to 99 with no zero digit. Each is
                    // redrawn until it differs from the answer and from every number already given
                    // out.
                    chick0 = Random.Range(1, 10);
                    chick1 = Random.Range(1, 10);
                    finalVal = chick0 * 10 + chick1;
                }
                while (usedNumbers.Contains(finalVal));

                usedNumbers.Add(finalVal);

                chickenNumbers[i][0].setCurrentChildIndex(chick0);
                chickenNumbers[i][1].setCurrentChildIndex(chick1);
            }
        }

        Debug.Log("goodChickenIndex: " + goodChickenIndex + ", good number: " + answer);

        // The arrow restarts from upright each question. FastBeyond360 makes the -360 degree
        // target a full turn instead of no rotation.
        clockArrowTransform.rotation = Quaternion.identity;
        clockArrowTransform.DORotate(new Vector3(0, 0, -360), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime);

        canClick = true;
    }

    void RanOutOfTime(){
        canClick = false;
        // Running out of time costs a life, like a wrong answer; clicks stay off until putQ turns
        // them back on.
        sManager.Play(badFXClip);
        if (lifeHUD.decreaseLifes() == 0)
        {
            Debug.Log("END GAME BAD");
            die(0);
        }
        else
        {
            rndChicken.randomRule.removeBlock(rndChicken.randomRule.getLastBlock());
            // A chicken selected when the time ran out is let go, so one tap cannot answer the
            // next question.
            if (clickedChickenBubble != null)
            {
                clickedChickenAnimator.Play("idle", 0);
                clickedChickenBubble.SetActive(false);
                clickedChickenBubble = null;
            }
            putQ();
        }
    }
}
