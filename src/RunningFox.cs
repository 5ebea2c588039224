/*
 * Runs a word-to-picture round while the fox runs over a looping background. putQ shows a word
 * with its parts shuffled and places its picture in one of four slots among other words' pictures.
 * A correct click reveals the word in order and drops the cage; MoveCageBackUp then ends with
 * success after toAsk questions or lifts the cage and calls putQ. A wrong click costs a life, and
 * at zero lives chickens run in, a fight plays and the game ends with failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using Random = UnityEngine.Random;

public class RunningFox : MainGameScript
{
    public float bgMoveDistance = 10;
    /// <summary>
    /// Used as the duration in seconds of each background slide, not as a speed.
    /// </summary>
    public float bgMoveSpeed = 5;
    public float cageFallSpeed = 0.5f;
    public float cageOnFoxTime = 1f;
    public float chickensMoveSpeed = 0.5f;
    public int toAsk = 5;

    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip fightFX;
    
    public ParticleSystemCleaner goodEffectPrefab;

    public Animator foxAnimator;
    public GameObject chickens;
    public ObjectSequence cage;
    public GameObject board;

    public Transform[] movingBgs;
    public GameObject[] picturesToClick;

    public ObjectSequence[] pictures;
    public ObjectSequence word;
    public MultiDimensionalSpriteArray[] wordParts;

    public GameObject fighting;

    public bool canClick = false;
    public bool simulateBadEnd = false;

    private Vector3[] bgInitialPositions;
    private int bgToMoveBackIndex = 0;
    private Randomizer rndWord;
    private int currentWordIndex;
    private int goodPictureIndex;
    /// <summary>
    /// Slot of the previous correct picture; putQ never reuses it for the next question.
    /// </summary>
    private int lastGoodPictureIndex = -1;
    private List<GameObject> alreadyClicked;
    /// <summary>
    /// Questions shown so far, including the current one; putQ raises it before filling the board.
    /// </summary>
    private int asked;
    
    private SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip fightFXClip;


    void Start()
    {
        
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        
        goodFXClip = sManager.addSound(goodFX,"SFX"); 
        badFXClip = sManager.addSound(badFX,"SFX"); 
        fightFXClip = sManager.addSound(fightFX,"SFX");
        
        bgInitialPositions = new Vector3[movingBgs.Length];
        for (int i = 0; i < bgInitialPositions.Length; i++)
        {
            bgInitialPositions[i] = movingBgs[i].position;
        }

        foreach (var p in picturesToClick)
        {
            p.GetOrAddComponent<MouseEventSystem>().MouseEvent += PictureClicked;
        }

        rndWord = new Randomizer(word.children);

        putQ();

        AnimateBackground();
    }


    void AnimateBackground()
    {
        // The two backgrounds leapfrog: the one at bgToMoveBackIndex resets to the first start
        // position and the other to the second, and the roles swap each cycle. Both then slide
        // left by bgMoveDistance, and finishing the second slide starts the next cycle.
        movingBgs[bgToMoveBackIndex].position = bgInitialPositions[0];
        movingBgs[bgToMoveBackIndex != 0 ? 0 : 1].position = bgInitialPositions[1];
        bgToMoveBackIndex = bgToMoveBackIndex != 0 ? 0 : 1;

        movingBgs[0]
            .DOMoveX(movingBgs[0].position.x - bgMoveDistance, bgMoveSpeed)
            .SetEase(Ease.Linear);
        movingBgs[1]
            .DOMoveX(movingBgs[1].position.x - bgMoveDistance, bgMoveSpeed)
            .SetEase(Ease.Linear)
            .OnComplete(AnimateBackground);
    }

    void PictureClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            var indexClicked = Array.IndexOf(picturesToClick, target);
            if (indexClicked == goodPictureIndex)
            {
                canClick = false;
                Debug.Log("GOOD CLICK");
                
                sManager.Play(goodFXClip);
                
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

                // Sets part j to child j, which shows the word in its correct order.
                for (int j = 0; j < wordParts[currentWordIndex].elements.Length; j++)
                    wordParts[currentWordIndex][j].setCurrentChildIndex(j);
                
                // On the last question the cage switches to its second look.
                if(asked == toAsk)
                    cage.setCurrentChildIndex(1);
                
                cage.transform.DOMoveY(foxAnimator.transform.position.y, cageFallSpeed).SetEase(Ease.InQuad);
                // Waits just past the fall time so the cage has landed.
                StartCoroutine(MoveCageBackUp(cageFallSpeed + 0.01f));
            }
            else
            {
                Debug.Log("BAD CLICK");
                
                sManager.Play(badFXClip);
                
                // Each wrong picture costs at most one life per question.
                alreadyClicked.Add(target);
                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;
                    chickens.SetActive(true);
                    board.SetActive(false);
                    // At zero lives the board hides and chickens run to the fox; the fight starts
                    // when they arrive.
                    chickens.transform.DOMoveX(foxAnimator.transform.position.x + 3, chickensMoveSpeed).SetEase(Ease.Linear)
                        .OnComplete(DoFightingAnimation);
                }
            }
        }
    }

    void DoFightingAnimation()
    {
        // KillAll stops every tween, including the looping background.
        DOTween.KillAll();
        sManager.Play(fightFXClip);
        foxAnimator.gameObject.SetActive(false);
        chickens.SetActive(false);
        fighting.SetActive(true);
        Invoke("EndGameBad", 2);
    }

    void EndGameBad()
    {
        Debug.Log("END GAME BAD");
        
        die(0);
    }

    IEnumerator MoveCageBackUp(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        
        foxAnimator.Play("trapped", 0);
        
        // Background tweens are paused, not killed, so DOPlay below resumes them.
        movingBgs[0].DOPause();
        movingBgs[1].DOPause();

        // After the toAsk-th correct answer, score 100 and succeed, e.g. with toAsk 5 the fifth
        // question's correct click wins.
        if (asked >= toAsk)
        {
            DOTween.KillAll();
            Debug.Log("END GAME GOOD");
            
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }
        else
        {
            yield return new WaitForSeconds(cageOnFoxTime);
            // Lift the cage back to y 8 and wait for it before resuming the run and asking again.
            cage.transform.DOMoveY(8, cageFallSpeed).SetEase(Ease.Linear);
            yield return new WaitForSeconds(cageFallSpeed + 0.01f);

            movingBgs[0].DOPlay();
            movingBgs[1].DOPlay();
            foxAnimator.Play("run", 0);

            putQ();
        }
    }

    private void putQ()
    {
        asked++;
        alreadyClicked = new List<GameObject>();
        
        // Once every word has been used, the randomizer starts over so words can repeat.
        if(!rndWord.randomRule.hasNumbersLeft())
            rndWord.randomRule.Reset();
        
        currentWordIndex = rndWord.getRandom(false);
        word.setCurrentChildIndex(currentWordIndex);
        List<int> used = new List<int>();
        for (int i = 0; i < wordParts[currentWordIndex].elements.Length; i++)
        {
            int rndIndex;
            // Slot 0 never takes part 0, so the shuffled word never appears in its correct order;
            // e.g. with three parts, slot 0 shows part 1 or 2 and the others take the remaining
            // distinct parts.
            int startIndex = i == 0 ? 1 : 0;
            do
            {
                rndIndex = Random.Range(startIndex, wordParts[currentWordIndex].elements.Length);
            } while (used.Contains(rndIndex));
            used.Add(rndIndex);
            wordParts[currentWordIndex][i].setCurrentChildIndex(rndIndex);
        }

        //CHOOSING GOOD PICTURE
        do
        {
            // Picks slot 0 to 3, retrying until it differs from the previous question's slot.
            goodPictureIndex = Random.Range(0, 4);
        } while (goodPictureIndex == lastGoodPictureIndex);

        lastGoodPictureIndex = goodPictureIndex;
        
        // Picture children share indexes with word children, so index currentWordIndex shows the
        // matching picture.
        pictures[goodPictureIndex].setCurrentChildIndex(currentWordIndex);
        used = new List<int>();
        used.Add(currentWordIndex);
        
        //CHOOSING OTHER PICTURES
        for (int i = 0; i < pictures.Length; i++)
        {
            if (i != goodPictureIndex)
            {
                int newPic;
                do
                {
                    // Each other slot gets a distinct word's picture, never the current one.
                    newPic = Random.Range(0, word.children.Length);
                } while (used.Contains(newPic));

                used.Add(newPic);
                pictures[i].setCurrentChildIndex(newPic);
            }
        }

        canClick = true;
    }
}
