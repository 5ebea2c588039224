/*
 * Runs an egg-catching game in which a repeating timer drops good or bad eggs from chicken
 * positions and a mouse click swings the dog's hand between rest and a set angle. Eggs that reach
 * the frying pan count only while the hand is near rest. Good eggs shrink the progress bar and
 * advance the pan's sprite every few catches; bad eggs grow the bar back. Anything touching the
 * bottom collider is destroyed. When the bar's X scale reaches zero, spawning, tweens and egg
 * physics stop, and the game ends once the finishing particle effect reports done.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatchEggs : MainGameScript
{

    /// <summary>
    /// Interval in seconds between eggs; it is read only when putQ starts the repeating call, so
    /// later changes have no effect.
    /// </summary>
    public float layEggSpeed = 1.5f;
    public float rotateAngle = 90f;
    /// <summary>
    /// Duration in seconds of each hand swing, so a larger value swings the hand more slowly.
    /// </summary>
    public float rotateSpeed = 1f;
    public float goodEggPoints = 0.05f;
    /// <summary>
    /// Good catches needed per frying-pan step; it is compared against an int counter, so 4 means
    /// the fourth good catch advances the pan.
    /// </summary>
    public float omletteGrowAfterEggsCatched = 4f;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip chickenFX;

    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner goodEggBreakEffectPrefab;
    public ParticleSystemCleaner badEggBreakEffectPrefab;

    public GameObject goodEggPrefab;
    public GameObject badEggPrefab;

    public Transform eggBreakPosition;

    public Transform dogHandTransform;

    public ObjectSequence fryingPan;
    public ObjectSequence dogHead;

    public Animator[] chickenAnimators;
    public Transform[] chickenTransforms;

    public Transform progressBar;
    public GameObject bottom;

    public bool canClick = false;

    Randomizer rndChicken;
    /// <summary>
    /// Eggs still alive, kept so their physics can be frozen when the game ends; both triggers
    /// remove an egg from this list before destroying it.
    /// </summary>
    List<GameObject> spawnedEggs;
    bool isEnd = false;
    /// <summary>
    /// Good catches since the last pan step. A bad catch subtracts 2 and can push it below zero,
    /// e.g. 1 becomes -1, which then needs five more good catches.
    /// </summary>
    int eggsCatched = 0;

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

        fryingPan.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += FryingPanTriggerEntered;
        bottom.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BottomTriggerEntered;
        // The range for good eggs leaves out the last chicken transform, which LayEgg reserves for
        // bad eggs.
        rndChicken = new Randomizer(0, chickenTransforms.Length - 2, false);
        spawnedEggs = new List<GameObject>();
        putQ();
    }

    void BottomTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Any collider reaching the bottom is removed and destroyed, not only eggs.
        spawnedEggs.Remove(other.gameObject);
        Destroy(other.gameObject);
    }

    void FryingPanTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (!other.name.Contains("egg"))
        {
            return;
        }

        Quaternion target = dogHandTransform.rotation;

        // For a pure Z rotation, quaternion z is sin(angle/2), so ±0.1 accepts about ±11.5 degrees
        // around rest. With the hand raised at 90 degrees, z is about 0.707 and the egg passes
        // through uncaught.
        if(target.z >= -0.1f && target.z <= 0.1f){
            // Disabling the collider stops the egg from triggering again before it is destroyed
            // below.
            other.gameObject.GetComponent<CircleCollider2D>().enabled = false;
            if (other.name.Contains("good"))
            {
                Debug.Log("GOOD EGG CATCHED");
                sManager.Play(goodFXClip);
                dogHead.setCurrentChildIndex(2);
                Instantiate(goodEggBreakEffectPrefab, eggBreakPosition.position, Quaternion.identity);
                StartCoroutine(AnimateEggBreak());
                // Example: from a bar scale of 1 with 0.05 per egg, twenty good eggs bring the
                // scale to zero or below.
                float newScaleX = progressBar.localScale.x - goodEggPoints;
                if (newScaleX <= 0f)
                {
                    canClick = false;

                    // These calls stop the LayEgg repeats, the head-reset coroutine just started
                    // (so the head keeps its reaction sprite), and the hand tween, whose
                    // OnComplete would otherwise re-enable clicks.
                    CancelInvoke();
                    StopAllCoroutines();

                    DOTween.KillAll(false);

                    foreach (GameObject g in spawnedEggs)
                    {
                        g.GetComponent<Rigidbody2D>().simulated = false;
                    }

                    progressBar.localScale = new Vector3(0f, progressBar.localScale.y, progressBar.localScale.z);
                    Debug.Log("BAR FILLED, ENDING GAME");
                    Destroy(other.gameObject);
                    // EndGame runs only after this effect finishes.
                    Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += EndGame;
                }
                else
                {
                    progressBar.localScale = new Vector3(newScaleX, progressBar.localScale.y, progressBar.localScale.z);

                    eggsCatched++;

                	if(eggsCatched >= omletteGrowAfterEggsCatched){
            	        eggsCatched = 0;

                    	int idx = (int)fryingPan.CurrentChildIndex + 1;

                    	// The clamp keeps the pan on its last sprite once every step is shown.
                    	if(idx >= fryingPan.children.Length){
                        	idx = fryingPan.children.Length - 1; 
                    	}

                    	fryingPan.setCurrentChildIndex(idx);    
                	}
                }
            }
            else
            {
                Debug.Log("BAD EGG CATCHED");
                sManager.Play(badFXClip);
                dogHead.setCurrentChildIndex(1);
                Instantiate(badEggBreakEffectPrefab, eggBreakPosition.position, Quaternion.identity);
                StartCoroutine(AnimateEggBreak());
                eggsCatched -= 2;
                // A bad egg undoes two good eggs' worth of progress, capped at full scale 1.
                float newScaleX = progressBar.localScale.x + goodEggPoints * 2;
                if (newScaleX > 1f)
                {
                    newScaleX = 1f;
                }
                progressBar.localScale = new Vector3(newScaleX, progressBar.localScale.y, progressBar.localScale.z);
            }

            spawnedEggs.Remove(other.gameObject);
            Destroy(other.gameObject);
        }
    }

    void EndGame(ParticleSystemEvent target){
        // Setting isEnd makes Update ignore input from here on.
        isEnd = true;
        Debug.Log("END GAME GOOD");
        die(1);
    }

    IEnumerator AnimateEggBreak(){
        // The head shows its reaction sprite for 0.4 seconds, then returns to index 0.
        yield return new WaitForSeconds(0.4f);

        dogHead.setCurrentChildIndex(0);
    }

    void putQ(){
        InvokeRepeating("LayEgg", 0f, layEggSpeed);
        canClick = true;
    }

    void LayEgg()
    {

        // Resetting when no numbers are left keeps the draw below from running dry.
        if (!rndChicken.randomRule.hasNumbersLeft())
        {
            rndChicken.randomRule.Reset();
        }

        int rndChickenIndex = rndChicken.getRandom(false);

        // Random.value lies in [0, 1), so roughly 60% of eggs are good and 40% bad.
        GameObject eggToInstantiate = Random.value < 0.6f ? goodEggPrefab : badEggPrefab;

        if(eggToInstantiate == badEggPrefab)
        {
            // Bad eggs always drop from the last transform with no lay animation or sound; the
            // index drawn above is discarded.
            rndChickenIndex = chickenTransforms.Length - 1;
        }
        else
        {
            // chickenAnimators shares its indices with chickenTransforms.
            chickenAnimators[rndChickenIndex].Play("layegg", 0);
            sManager.Play(chickenFXClip);
            sManager.Play(chickenFXClip);
        }

        GameObject egg = Instantiate(eggToInstantiate, chickenTransforms[rndChickenIndex].position, Quaternion.identity);

        spawnedEggs.Add(egg);
    }

    void Update()
    {
        if (isEnd)
        {
            return;
        }
        if (!canClick)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            DogClicked();
        }
    }

    void DogClicked()
    {
        // Clicks stay blocked until the tween completes, so a click mid-swing is ignored.
        canClick = false;
        Quaternion target = dogHandTransform.rotation;

        // This uses the same near-rest test as the catch: from rest the hand swings up to
        // rotateAngle, otherwise it returns to zero.
        if (target.z >= -0.1f && target.z <= 0.1f)
        {
            dogHandTransform.DORotate(new Vector3(0, 0, rotateAngle), rotateSpeed).SetEase(Ease.Linear).OnComplete(() => canClick = true);
        }
        else
        {
            dogHandTransform.DORotate(Vector3.zero, rotateSpeed).SetEase(Ease.Linear).OnComplete(() => canClick = true);
        }
    }
}
