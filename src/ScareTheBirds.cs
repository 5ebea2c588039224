/*
 * Runs a word-recognition game in rounds. Each round shows a picture and its word, spawns birds at
 * a fixed interval, and waits for the matching letter button. Each bird flies from a spawn point
 * to a free spot in the sky and hovers there; if the bird count has reached maxBirds when one
 * arrives, the game is lost. A correct click hides the target, stops spawning and sends every bird
 * back; once the particle effect finishes, the next round starts, or the game is won after toAsk
 * rounds. A wrong button costs one life once per round, and running out of lives loses.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ScareTheBirds : MainGameScript
{
    public int maxBirds = 20;
    public float birdSpawnSpeed=1f;
    public float timeCalcSpeed=0.1f;
    public LifeHUD lifeHUD;
    public int toAsk = 5;
    public AudioClip scareFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public ParticleSystemCleaner goodEffectPrefab;
    //spawning letters
    public GameObject[] letterButtons;
    public ObjectSequence picture;
    public ObjectSequence word;
    public Animator scareDeviceAnimator;
    //birds
    public GameObject birdPrefab;
    public Transform[] birdSpawnPositions;
    public float distanceBetweenBirds=4.3f;
    //flags
    public bool canClick;
    //randoms
    private Randomizer rndWord;
    private Randomizer rndBirdSpawnPosition;
    private int currentWordIndex;
    /// <summary>
    /// Starts at -1, so the repeat check in putQ accepts the first draw.
    /// </summary>
    private int lastWordIndex=-1;
    //birds in the sky
    List<GameObject> birds;
    //time calc
    TimeCalculator timeCalc;
    //Target the correct word
    private GameObject currentWordChild;

    /// <summary>
    /// Incremented at the start of each round, so it equals the current round number.
    /// </summary>
    private int asked;
    private List<GameObject> alreadyClicked;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip scareFXClip;
    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        scareFXClip = sManager.addSound(scareFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        foreach (var item in letterButtons)
        {
            item.GetOrAddComponent<MouseEventSystem>().MouseEvent += LetterButtonClicked;
        }
        //initialize ranzdom number generators for level
        rndWord = new Randomizer(word.children, false);
        rndBirdSpawnPosition = new Randomizer(birdSpawnPositions,false);
       

        //other componetns
        birds = new List<GameObject>();
        timeCalc = new TimeCalculator(1f, timeCalcSpeed);
        putQ();
    }

    private void SpawnBird()
    {
        // Resetting the randomizer once it has no numbers left lets spawn points keep coming after
        // each has been used.
        if (!rndBirdSpawnPosition.randomRule.hasNumbersLeft())
        {
            rndBirdSpawnPosition.randomRule.Reset();
        }

        GameObject bird = Instantiate(birdPrefab, birdSpawnPositions[rndBirdSpawnPosition.getRandom()].position, Quaternion.identity);
        birds.Add(bird);

        var targetPos = GetNewBirdPosition();
        float timeToTake=timeCalc.calcTime(bird.transform.position, targetPos);
        bird.transform.DOMove(targetPos, timeToTake,false)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // Checked on arrival, and birds also holds birds still in flight, so the game can
                // end when any bird lands once the total reaches maxBirds.
                CheckNumberOfBirds(bird.transform);

            });
        
    }

    private void CheckNumberOfBirds(Transform lastBirdTransform)
    {
        if (birds.Count >= maxBirds)
        {
            canClick = false;
            CancelInvoke();
            DOTween.KillAll();
            Debug.Log("TOO MANY BIRDS, END GAME BAD");

            die(0);
        }
        else
        {
            // Arrived birds hover with an endless yoyo shake, which ScareBirdsAway stops with
            // DOKill.
            lastBirdTransform.DOShakePosition(1f, 0.2f, 2, 90, false, true)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
        }
    }

    //very inefficient!!!!
    private Vector3 GetNewBirdPosition()
    {
        Vector3 pos = Vector3.zero;
        bool isTouching = false;
        int attempts = 0;
        // Retries until a point is clear of every bird and outside the lower middle area; after
        // 10000 tries a sky too full for the spacing lets the bird land near another.
        do
        {
            pos = new Vector3(Random.Range(-8.8f, 8.8f), Random.Range(-2.9f, 4.9f), 0f);
            attempts++;
            isTouching = false;
            //too close to another bird
            foreach (var birdItem in birds)
            {
                // sqrMagnitude is compared directly with distanceBetweenBirds, so the default 4.3
                // keeps birds about 2.07 units apart.
                if (attempts < 10000 && (birdItem.transform.position - pos).sqrMagnitude < distanceBetweenBirds)
                {
                    isTouching = true;
                    break;
                }
            }

            // This exclusion has no attempt limit, so a point in the lower middle area is never
            // returned.
            if (pos.y < (1.32f ) && pos.x>-3.75f && pos.x< 3.75f)
            {
                isTouching = true;
            }
            
        } while (isTouching);

        return pos;
    }

    private void LetterButtonClicked(GameObject target, MouseEventType type)
    {
        // alreadyClicked keeps a wrong button from costing more than one life per round.
        if (type == MouseEventType.MouseDown && canClick && !alreadyClicked.Contains(target))
        {
            StartCoroutine(ClickEffect(target.GetComponent<ObjectSequence>()));

            // A button matches the target by GameObject name only.
            if (target.name == currentWordChild.name)
            {
                //SUCCESS
                canClick = false;
                // Stops SpawnBird so that no new birds appear while the flock leaves.
                CancelInvoke();
                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);
                currentWordChild.SetActive(false);
                scareDeviceAnimator.Play("rotate", 0);
                sManager.Play(scareFXClip);

                ParticleSystemCleaner effect = Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                effect.ParticleSystemDone += GoodEffectDone;

               
                // The effect's lifetime paces the departures, and its done event starts the next
                // round.
                ScareBirdsAway(effect.maxLifeTime);
            }
            else
            {
                //FAIL
                Debug.Log("BAD CLICK");

                sManager.Play(badFXClip);
                alreadyClicked.Add(target);

                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;
                    Debug.Log("END GAME BAD");

                   die(0);
                }
            }
        }
    }

    private void ScareBirdsAway(float goodEffectLifetime)
    {
        // Half the effect lifetime is spread across the departures. With a 2 second lifetime and 4
        // birds, the delay is 0.25, so the birds leave at 0, 0.25, 0.5 and 0.75. With no birds the
        // loop never runs.
        float delay = (goodEffectLifetime * 0.5f) / birds.Count;
        float curDelay=0f;
        foreach (var bird in birds)
        {

            bird.transform.DOKill();
            if(!rndBirdSpawnPosition.randomRule.hasNumbersLeft())
            {
                rndBirdSpawnPosition.randomRule.Reset();
            }

            var pos = birdSpawnPositions[rndBirdSpawnPosition.getRandom()].position;

            float timeToTake = timeCalc.calcTime(bird.transform.position, pos);
            bird.transform.DOMove(pos, timeToTake, false)
                .SetDelay(curDelay)
                 .SetEase(Ease.Linear)
                 .OnComplete(() =>
                 {
                     // Each bird is destroyed when its flight ends, but the list is cleared at
                     // once so the next round counts from zero.
                     Destroy(bird);
                 });
            curDelay += delay;
        }
        birds.Clear();
    }

    IEnumerator ClickEffect(ObjectSequence targetSequence)
    {
        // Shows child 2 for 0.1 seconds as press feedback, then returns the button to child 0.
        targetSequence.setCurrentChildIndex(2);
        yield return new WaitForSeconds(0.1f);
        targetSequence.setCurrentChildIndex(0);
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        //play idle again, we are gonna do it again!!
        scareDeviceAnimator.Play("idle", 0);
        // Because asked is counted when a round starts, the default toAsk of 5 wins after the
        // fifth correct answer.
        if (asked >= toAsk)
        {
            //IM DONE!
            CancelInvoke();
            DOTween.KillAll(false);
            Debug.Log("END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }
        else
         putQ();
    }

    private void putQ()
    {
        asked++;
        alreadyClicked = new List<GameObject>();
        // Draws until the index differs from the previous round's, so the same word never comes up
        // twice in a row.
        do
        {
            if (!rndWord.randomRule.hasNumbersLeft())
            {
                rndWord.randomRule.Reset();
            }

            currentWordIndex = rndWord.getRandom();
        }
        while (currentWordIndex == lastWordIndex);

        lastWordIndex = currentWordIndex;
        picture.setCurrentChildIndex(currentWordIndex);
        word.setCurrentChildIndex(currentWordIndex);
        // The target is the first child of the shown word; it is reactivated because a correct
        // click hides it.
        currentWordChild = word.CurrentChild.transform.GetChild(0).gameObject;

        if (!currentWordChild.activeSelf)
        {
            currentWordChild.SetActive(true);
        }

        canClick = true;
        // The previous round's spawning was cancelled by the correct click, so only one spawning
        // repeat runs at a time.
        InvokeRepeating("SpawnBird", 0f, birdSpawnSpeed);
      
    }


}
