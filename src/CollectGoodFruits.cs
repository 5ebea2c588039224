/*
 * Runs a timed clicking game. Fruits spawn at a fixed interval in free spots, and each has a hand
 * that turns one full circle over the fruit's lifetime; a click scores only while the hand sits in
 * a narrow window. Good clicks grow the green bar's x scale, while bad clicks and a periodic timer
 * shrink it, and the game ends won near a full bar or lost near an empty one. A bird flies back
 * and forth and destroys fruits it touches. Spawning, clicking, expiry and the bird all share
 * spawnedFruits, removing a fruit from it before destroying it.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectGoodFruits : MainGameScript
{
    public float fruitLifeTime = 6f;
    public float fruitSpawnTime = 2f;
    public int fruitCollectToWin = 20;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bamfFX;
    //effects
    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner puffEffectPrefab;
    public GameObject fruitPrefab;

    public GameObject bird;
    public Transform birdTransform;
    public float birdXCoordToFly = 11.5f;
    public float birdFlySpeed = 5f;

    public Transform greenBar;
    public float barIncreaseRate = 0.033f;
    //decrease every 2 seconds
    public float decreaseGreenBarPeriod = 2f;

    public bool canClick;

    /// <summary>
    /// Read by GetNewFruitPosition to keep new fruits apart from live ones.
    /// </summary>
    List<GameObject> spawnedFruits;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip bamfFXClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        bamfFXClip = sManager.addSound(bamfFX, "SFX");

        //for bird
        bird.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BirdTriggerEntered;

        // The list must exist before putQ, because SpawnFruit runs at once with a zero delay and
        // reads it.
        spawnedFruits = new List<GameObject>();
        //start dude
        putQ();
    }

    private void BirdTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Matching is by object name, so any collider whose name contains "fruit" is removed by
        // the bird.
        if(other.name.Contains("fruit"))
        {
            //make sound
            sManager.Play(bamfFXClip);
            //do some effect or whatever jek
            Instantiate(puffEffectPrefab, other.transform.position, Quaternion.identity);

            //remove the fruit from the list
            if (spawnedFruits.Contains(other.gameObject))
            {
                spawnedFruits.Remove(other.gameObject);
            }

            Destroy(other.gameObject);
        }
    }

    private void putQ()
    {
        
        // A zero delay spawns the first fruit immediately, then one every fruitSpawnTime seconds
        // until EndGame cancels all invokes.
        InvokeRepeating("SpawnFruit", 0f, fruitSpawnTime);
        StartBirdy();
        // The first decrease waits one full period, so with the default of 2 the bar starts
        // shrinking after 2 seconds.
        InvokeRepeating("DecreaseGreenBar", decreaseGreenBarPeriod, decreaseGreenBarPeriod);

        canClick = true;
    }
    
    private void SpawnFruit()
    {

        GameObject fruit=Instantiate(fruitPrefab, GetNewFruitPosition(), Quaternion.identity);
        fruit.GetOrAddComponent<MouseEventSystem>().MouseEvent += FruitClicked;
        spawnedFruits.Add(fruit);

        fruit.transform.Find("hand").DORotate(new Vector3(0, 0, -360f), fruitLifeTime, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear);
        // The extra 0.01 seconds lets the rotation tween finish before the fruit is removed.
        StartCoroutine(FruitDie(fruit, fruitLifeTime + 0.01f));
    }

    private void StartBirdy()
    {
        // Negating the target each leg makes the bird alternate sides: starting from 11.5 it flies
        // to -11.5 first, then to 11.5, and so on. The x scale flip turns the sprite to face the
        // new direction, and y is rerolled each leg.
        birdXCoordToFly *= -1f;
        birdTransform.localScale = new Vector3(-1f * birdTransform.localScale.x, 1, 1);
        birdTransform.position = new Vector3(birdTransform.position.x,UnityEngine.Random.Range(-4f,4.28f),0);
        // OnComplete calls this method again, so the bird keeps flying until EndGame kills every
        // tween.
        birdTransform.DOMoveX(birdXCoordToFly, birdFlySpeed, false)
            .SetEase(Ease.Linear)
            .OnComplete(StartBirdy);
    }

    private void DecreaseGreenBar()
    {
        float newBound = greenBar.localScale.x - barIncreaseRate;
        // Loss threshold. For example, a bar at 0.1 with rate 0.033 goes to 0.067, then 0.034, and
        // the next tick computes 0.001 and ends the game without shrinking the bar.
        if (newBound < 0.02f)
        {
            EndGame(false);
            return;
        }

        greenBar.localScale = new Vector3(newBound, 1, 1);
    }

    private void FruitClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            // Unsubscribing first makes a fruit score only once, and DOKill freezes the hand so
            // the test below reads where it stopped.
            target.GetOrAddComponent<MouseEventSystem>().MouseEvent -= FruitClicked;
            var rotator = target.transform.Find("hand");
            rotator.DOKill();
            //the arrow must be in a [-0.85,-1] -> +INCREASE
            //else - DECREASE
            if (rotator.rotation.z >= -1f && rotator.rotation.z <= -0.85f)
            {
                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                float newBound = greenBar.localScale.x + barIncreaseRate;
                greenBar.localScale = new Vector3(newBound, 1, 1);
                // Win threshold: with rate 0.033, a bar at 0.95 reaches 0.983 on the next good
                // click and ends the game.
                if (newBound >= 0.98f)
                {
                    EndGame(true);
                    return;
                }

            }
            else
            {
                //wrong click!!
                Debug.Log("BAD CLICK");

                sManager.Play(badFXClip);
                float newBound = greenBar.localScale.x - barIncreaseRate;
                if (newBound < 0.02f)
                {
                    EndGame(false);
                    return;
                }

                greenBar.localScale = new Vector3(newBound, 1, 1);

            }

            if (spawnedFruits.Contains(target))
            {
                spawnedFruits.Remove(target);
            }
            Destroy(target);
        }
    }

    private void EndGame(bool isGoodEnd)
    {
        canClick = false;
        // CancelInvoke stops both the spawning and the bar decrease, and KillAll stops the bird's
        // loop and every hand.
        CancelInvoke();
        DOTween.KillAll(false);
        if (isGoodEnd)
        {           
            Debug.Log("END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
            return;
        }

        Debug.Log("END GAME BAD");

        die(0);
    }

    private Vector3 GetNewFruitPosition()
    {
        Vector3 pos = Vector3.zero;
        bool isTouching = false;
        do {
            

           // Candidates are redrawn until none lies within the square root of 3, about 1.73 units,
           // of a live fruit; there is no retry limit.
           pos = new Vector3(Random.Range(-7.3f, 7.43f), Random.Range(-4.04f, 4.45f), 0f);
            isTouching = false;
        
            foreach (var fruitItem in spawnedFruits)
            {
                if ((fruitItem.transform.position - pos).sqrMagnitude < 3f)
                {
                    isTouching = true;
                    break;
                }
            }
        } while (isTouching);

        return pos;
    }

    IEnumerator FruitDie(GameObject fruit, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // A destroyed GameObject compares equal to null in Unity, so fruits already removed by a
        // click or the bird are skipped.
        if (fruit!=null)
        {
            if(spawnedFruits.Contains(fruit))
            {
                spawnedFruits.Remove(fruit);
            }
            fruit.GetOrAddComponent<MouseEventSystem>().MouseEvent -= FruitClicked;
            Destroy(fruit);
        }
    }
}
