using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Sound;
using EduUtils.Visual;

/// <summary>
/// Runs the synonym part and then the antonym part. Each part has bugPairs linked pairs on screen,
/// and a part ends after bugsToMatchPerRound matches.
/// </summary>
public class ConnectBugs : MainGameScript
{
    /// <summary>
    /// Public variables: ExperienceProfile
    /// </summary>
    public LifeHUD lifeHUD;                         // How many lifes, when dropping this component in the scene, use the LifeHud prefab to show the correct lifes.
    public int bugsToMatchPerRound = 5;             // How many synonyms / antonyms there are tied to the same bug, in this case 5 synonyms are tied to the same bug
    public int bugPairs = 4;                        // How many bugs on screen at one time, in this case 4 bugs are on screen at one time

    /// <summary>
    /// Public variables: ExperienceActivity
    /// </summary>
    public float bugsMoveSpeed = 1f;                // How fast the bugs move when they spawn

    /// <summary>
    /// Public variables: ExperienceSounds
    /// </summary>
    public AudioClip goodFX;                        // Used for when the player has clicked a correct bug
    public AudioClip badFX;                         // Used for when the player has clicked a wrong bug
    public AudioClip clickFX;                       // Used for when the player has clicked a blue bugs
    public AudioClip midro;                         // Used for when there have been made enough matches to change to Antonyms;

    /// <summary>
    /// Public variables: ExperienceScenegraph
    /// </summary>
    public ParticleSystemCleaner puff1EffectPrefab;  // Both particle effects are used when a match is succesfull
    public ParticleSystemCleaner puff2EffectPrefab;  
    public GameObject bugPrefab;                     // Used for spawning a new bug
    public GameObject dotPrefab;                     // Used for spawning a dot while a bug wants to travel towards his matching bug
    public Transform[] spawnPoints;                  // This is an array with 9 different possible spawn points. In the scene these are empty blocks
    public bool canClick;                            // Used for handling if the player is able to click a bug or not

    /// <summary>
    /// Private variables
    /// </summary>
    public List<GameObject> bugs;                    // This is the bugs that exist in the current round, on game start 8

    private Randomizer rndSpawnPoint;                // This is the randomizer that handles chosing a new random spawnPoint
    private Randomizer rndSynonymsSequence;          // This is the randomizer that handles chosing a new random Synonym
    private Randomizer rndAntonymsSequence;          // This is the randomizer that handles chosing a new random Antonym

    private GameObject selectedBug;                  // If a player clicks a bug, this will be the clicked bug
    private GameObject tempSelectedBug;              // Similar to above, but then with an incremental time of 2 seconds

    private int score;                               // Player score
    private int numberOfSpawns;                      // How many spawns are left to reach one round

    private List<int> usedBugIndexes;                // A list with usedIndexes, this is to prevent double entires on the same bug when spawning.

    private int destroyBugsCoroutines;               // This keeps track on how many instances where called to destroy bugs, used for determening if the round has ended.

    private SoundManager sManager;                   // Used for playing sound
    private SoundClip goodFXClip;                    // Used for storing the sound and only calling it when needed
    private SoundClip badFXClip;                     // Same as above
    private SoundClip clickFXClip;                   // Same as above
    private SoundClip midroClip;                     // Same as above

    private bool isFirstPart = true;                     // bool that stores what we are on (between the first stage (synonyms) or second stage (antonyms)))

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
       
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        midroClip = sManager.addSound(midro,"VOICE");

        rndSpawnPoint = new Randomizer(spawnPoints);

        putQ();
    }

    // What to do per round
    private void putQ()
    {
        // A new part starts with empty lists and a zero score, so bugs from the previous part are
        // no longer tracked here.
        bugs = new List<GameObject>();
        usedBugIndexes = new List<int>();

        score = 0;
        // With 5 to match and 4 pairs, the first match drops this to 4, which still allows one
        // replacement pair. The second match drops it to 3, so no more pairs spawn, and 5 pairs
        // exist in all.
        numberOfSpawns = bugsToMatchPerRound;

        for (int i = 0; i < bugPairs; i++)
        {
            SpawnTwoNewBugs();
        }
        canClick = true;
    }

    // Spawn 2 new bugs that link to eachother
    private void SpawnTwoNewBugs()
    {
        // If no more random bugs to pick, reset randomizer
        if (!rndSpawnPoint.randomRule.hasNumbersLeft())
        {
            // The spawn points are reused once all of them have been handed out, so bugs from
            // different pairs can share a start point.
            rndSpawnPoint.randomRule.Reset();
        }

        // Create new bug
        GameObject bug = Instantiate(bugPrefab, spawnPoints[rndSpawnPoint.getRandom()].position, Quaternion.identity);
        bugs.Add(bug);

        // destinctiveDot 0, negated connotation 1
        ObjectSequence ownSeq = bug.GetComponent<ObjectSequence>();
        // This picks variant 0 or 1 at random. The paired bug uses the same variant for synonyms
        // and the opposite one for antonyms.
        ownSeq.setCurrentChildIndex(UnityEngine.Random.Range(0,2)); // how many kinds of dots left
  
        // The word randomizers are built once from the first bug's children. They are set back to
        // null at the part change so they get rebuilt.
        if (rndSynonymsSequence == null)
        {
            rndSynonymsSequence = new Randomizer(ownSeq.CurrentChild.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().children);
            rndAntonymsSequence = new Randomizer(ownSeq.CurrentChild.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().children);
        }

        // Get synonyms/antonyms child
        ObjectSequence seq = ownSeq.CurrentChild.GetComponent<ObjectSequence>();
        int firstBugSpecificBugChild;

        // Check which part of the round we are on
        if (isFirstPart)
        {
            seq.setCurrentChildIndex(0);
            // This redraws until the index is not already used in the current set, resetting the
            // randomizer whenever it runs dry.
            do
            {
                if (!rndSynonymsSequence.randomRule.hasNumbersLeft())
                {
                    rndSynonymsSequence.randomRule.Reset();
                }
                firstBugSpecificBugChild = rndSynonymsSequence.getRandom();
            }
            while (usedBugIndexes.Contains(firstBugSpecificBugChild));
        }
        else
        {
            seq.setCurrentChildIndex(1);
            do
            {
                if (!rndAntonymsSequence.randomRule.hasNumbersLeft())
                {
                    rndAntonymsSequence.randomRule.Reset();
                }
                firstBugSpecificBugChild = rndAntonymsSequence.getRandom();
            }
            while (usedBugIndexes.Contains(firstBugSpecificBugChild));
        }

        // Pick new random specific bug child
        seq.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(firstBugSpecificBugChild);
        usedBugIndexes.Add(firstBugSpecificBugChild);

        // Add event for mouse click
        bug.GetOrAddComponent<MouseEventSystem>().MouseEvent += BugClicked;

        // Set bug movement speed
        BugController bugController = bug.GetComponent<BugController>();
        bugController.timeClacSpeed = bugsMoveSpeed;
        bugController.StartMoving();

        // Same as above but now for the linked bug!
        GameObject secondBug = Instantiate(bugPrefab, spawnPoints[rndSpawnPoint.getRandom()].position, Quaternion.identity);
        bugs.Add(secondBug);

        ObjectSequence secondOwnSeq = secondBug.GetComponent<ObjectSequence>();

        ObjectSequence secondSeq;

        // Check which part we are on, and then correctly link it

        // first is synonymsBug, second is antonymsBug
        if (isFirstPart)
        {
            // destinctiveDot 0, negated connotation 1
            secondOwnSeq.setCurrentChildIndex((int)ownSeq.CurrentChildIndex);
            secondSeq = secondOwnSeq.CurrentChild.GetComponent<ObjectSequence>();

            // Synonym to synonym
            secondSeq.setCurrentChildIndex(0);
        }
        else
        {
            // destinctiveDot 0, negated connotation 1
            secondOwnSeq.setCurrentChildIndex(ownSeq.CurrentChildIndex == 0 ? 1 : 0);
            secondSeq = secondOwnSeq.CurrentChild.GetComponent<ObjectSequence>();

            // Antonym to antonym
            secondSeq.setCurrentChildIndex(1);
        }

        ObjectSequence secondSpecificBugType = secondSeq.CurrentChild.GetComponent<ObjectSequence>();

        int secondBugSpecificBug;

        // If even, then get index + 1, else get index - 1
        if (firstBugSpecificBugChild % 2 == 0)
        {
            secondBugSpecificBug = firstBugSpecificBugChild + 1;
        }
        else
        {
            secondBugSpecificBug = firstBugSpecificBugChild - 1;
        }
        secondSpecificBugType.setCurrentChildIndex(secondBugSpecificBug);
        usedBugIndexes.Add(secondBugSpecificBug);

        // Add event for mouse click
        secondBug.GetOrAddComponent<MouseEventSystem>().MouseEvent += BugClicked;

        // Set bug movement speed
        BugController secondBugController = secondBug.GetComponent<BugController>();
        secondBugController.timeClacSpeed = bugsMoveSpeed;
        secondBugController.StartMoving();
    }

    /// <summary>
    /// The first click selects a bug, a second click on the same bug deselects it, and a click on
    /// another bug is judged as a pair.
    /// </summary>
    private void BugClicked(GameObject target, MouseEventType type)
    {
        // If mouse was clicked, and player is able to click the bugs
        if (type == MouseEventType.MouseClicked && canClick)
        {
            // Get the bug the player has clicked
            GameObject clickedBug = target.GetComponent<ObjectSequence>().CurrentChild;

            // Get the sprite / animator object that belongs to this bug
            GameObject clickedBugVisible = clickedBug.transform.GetChild(clickedBug.transform.childCount - 1).gameObject;

            // If no clicked bug, then select this bug
            if (selectedBug == null)
            {
                sManager.Play(clickFXClip);

                selectedBug = target;

                // Handle changing color of sprite
                GameObject currentSelectedBug = selectedBug.GetComponent<ObjectSequence>().CurrentChild;
                SpriteRenderer currentSelectedBugVisible = currentSelectedBug.transform.GetChild(currentSelectedBug.transform.childCount - 1).gameObject.GetComponent<SpriteRenderer>();
                currentSelectedBugVisible.color = new Color(currentSelectedBugVisible.color.r, currentSelectedBugVisible.color.g, currentSelectedBugVisible.color.b, 0.5f);
                return;
            }
            
            // If the clicked bug and the already selected bug, do nothing
            if (selectedBug == target)
            {
                sManager.Play(clickFXClip);

                // Make opacity full
                GameObject currentSelectedBug = selectedBug.GetComponent<ObjectSequence>().CurrentChild;
                SpriteRenderer currentSelectedBugVisible = currentSelectedBug.transform.GetChild(currentSelectedBug.transform.childCount - 1).gameObject.GetComponent<SpriteRenderer>();
                currentSelectedBugVisible.color = new Color(currentSelectedBugVisible.color.r, currentSelectedBugVisible.color.g, currentSelectedBugVisible.color.b, 1f);

                // Bug is deselected
                selectedBug = null;

                return;
            }

            // Check if bug is synonym or antonym of selectedBug
            GameObject selectedBugChild = selectedBug.GetComponent<ObjectSequence>().CurrentChild;
            GameObject selectedBugVisible = selectedBugChild.transform.GetChild(selectedBugChild.transform.childCount - 1).gameObject;

            // The word index lies three ObjectSequence levels deep: the variant, then the synonym
            // or antonym group, then the word.
            int selectedBugIndex = (int)selectedBug.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex;
            int clickedBugIndex = (int)target.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex;

            // Calcs if the two bugs are linked to eachother
            bool linkedToEachother = false;
            // Only the word indices are compared. For example, clicking 4 after 5 gives 4 == 5 -
            // 1, and clicking 5 after 4 gives 5 == 4 + 1.
            if (clickedBugIndex % 2 == 0)
            {
                if (clickedBugIndex == selectedBugIndex - 1)
                {
                    linkedToEachother = true;
                }
            }
            else
            {
                if (clickedBugIndex == selectedBugIndex + 1)
                {
                    linkedToEachother = true;
                }
            }

            // If the bug antonym/synonym is correct
            if (linkedToEachother)
            {
                // Remove event listener from both bugs
                target.GetOrAddComponent<MouseEventSystem>().MouseEvent -= BugClicked;
                selectedBug.GetOrAddComponent<MouseEventSystem>().MouseEvent -= BugClicked;

                // Disable colliders and animators
                target.GetComponent<CircleCollider2D>().enabled = false;
                selectedBug.GetComponent<CircleCollider2D>().enabled = false;
                clickedBugVisible.GetComponent<Animator>().enabled = false;
                selectedBugVisible.GetComponent<Animator>().enabled = false;

                // Don't remove selectedBug reference yet because dotted line needs it aswell
                tempSelectedBug = selectedBug;
                selectedBug = null;

                // Deselect selectedBug
                SpriteRenderer currentClickedBugVisible = clickedBugVisible.GetComponent<SpriteRenderer>();
                currentClickedBugVisible.color = new Color(currentClickedBugVisible.color.r, currentClickedBugVisible.color.g, currentClickedBugVisible.color.b, 0.5f);

                Vector3 A = tempSelectedBug.transform.position;
                Vector3 B = target.transform.position;

                List<GameObject> dots = new List<GameObject>();
                Vector3 newPos;
                float dist = 0;

                // This places dots every 0.5 units from A toward B until a dot is within 0.5 of B.
                // At least one dot is always made.
                do
                {
                    dist += 0.5f;
                    newPos = LerpByDistance(A, B, dist);

                    GameObject dot = Instantiate(dotPrefab, newPos, Quaternion.identity);
                    dot.transform.LookAt2D(B);
                    dots.Add(dot);
                }
                while (Vector3.Distance(newPos, B) > 0.5f);

                Debug.Log("GOOD MATCH");

                sManager.Play(goodFXClip);

                // Kill movement for both clicked bugs
                target.transform.DOKill();
                tempSelectedBug.transform.DOKill();


                // Green halo poof effect
                Instantiate(puff1EffectPrefab, target.transform.position, Quaternion.identity);

                // Yellow bling poof effect
                Instantiate(puff2EffectPrefab, tempSelectedBug.transform.position, Quaternion.identity);

                // Increase score and calls counter to keep track of instances of coroutines
                score++;
                // The counter goes up before the coroutine starts, so a second match made during
                // the 2 second wait keeps the part from ending early.
                destroyBugsCoroutines++;

                StartCoroutine(DestroyBugs(dots, target, tempSelectedBug, 2f));
            }
            else
            {
                Debug.Log("BAD MATCH");
                sManager.Play(badFXClip);

                // Restore opacity of the selected bug
                SpriteRenderer selectedBugRenderer = selectedBugVisible.GetComponent<SpriteRenderer>();
                selectedBugRenderer.color = new Color(selectedBugRenderer.color.r, selectedBugRenderer.color.g, selectedBugRenderer.color.b, 1f);

                // Reset selected bug
                selectedBug = null;

                // When decreaseLifes returns 0 the game ends: clicks stop and every bug is frozen
                // in place.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    // End bad

                    canClick = false;

                    // Kill animations of all the bugs
                    foreach (GameObject bug in bugs)
                    {
                        bug.transform.DOKill();
                    }

                    Debug.Log("END GAME BAD");
                    die(0);
                    return;
                }
            }
        }
    }

    // This calcs a position closer towards target
    public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x)
    {
        // This gives the point x units from A along the line to B. For example, A(0,0), B(3,4) and
        // x = 0.5 give (0.3,0.4). If A equals B, the result is A.
        return x * Vector3.Normalize(B - A) + A;
    }

    // Destroy bugs and start a new set of bugs. If score is reached, round is done.
    private IEnumerator DestroyBugs(List<GameObject> dots, GameObject bug1, GameObject bug2, float waitTime)
    {
        // Wait for waitTime (- for dotted lines to finish)
        yield return new WaitForSeconds(waitTime);

        // Bug destroying is done, decrease counter
        destroyBugsCoroutines--;

        // Destroy dots
        foreach (GameObject dot in dots)
        {
            Destroy(dot);
        }

        // If score is reached, reset round
        if (score >= bugsToMatchPerRound)
        {
            // If still destroying bugs or something is currently in motion, then do nothing and thus stop this coroutine
            if (destroyBugsCoroutines > 0)
            {
                yield break;
            }

            // Kill all other active bug animations and disable mouse events
            // This is to prevent doing stuff in the "new" round
            DOTween.KillAll();

            // Destroy remaining bugs
            foreach (GameObject bug in bugs)
            {
                Destroy(bug);
            }

            // End part
            if (isFirstPart)
            {
                // The flag flips before putQ, so the new bugs spawn with antonyms.
                isFirstPart = false;

                // Randomizers should be cleared for new flow of bugs to spawn
                rndSynonymsSequence = null;
                rndAntonymsSequence = null;

                SoundManager.getInstance().Play(midroClip);

                // Put new bugs
                putQ();
            }
            else
            {
                // End the entire round, so first part of bugs doesnt come back again for the 2nd partr
                canClick = false;

                Debug.Log("END GAME GOOD");

                ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);

                die(1);
            }
        }
        else
        {
            // Linked bugs can be removed
            bugs.Remove(bug1);
            bugs.Remove(bug2);

            // Destroy 2 bugs who were linked
            Destroy(bug1);
            Destroy(bug2);


            numberOfSpawns--;

            // If spawns left, spawn 2 new bugs.
            if (numberOfSpawns >= bugPairs)
            {
                // Free only the matched pair's words, so the new pair cannot repeat a word still shown
                foreach (GameObject bug in new[] { bug1, bug2 })
                {
                    usedBugIndexes.Remove((int)bug.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex);
                }

                SpawnTwoNewBugs();
            }
        }
    }


}
