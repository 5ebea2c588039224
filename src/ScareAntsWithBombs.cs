/*
 * Runs a word-choice game against a growing swarm of ants. Ants spawn on a timer and walk to
 * spaced-out random spots, and each spawn pushes a bar indicator right. Each question puts one
 * good word in a random slot, bad words in the other slots and random bomb sprites above them.
 * Clicking the good word drops that slot's bomb; its explosion sends some ants back to spawn
 * points, pulls the bar left and starts the next question. The game is won when the bar reaches
 * its minimum or no ants remain, and lost when the bar reaches its maximum, the ant limit is hit
 * or lives run out.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Events;
using EduUtils.Sound;

public class ScareAntsWithBombs : MainGameScript {

    public LifeHUD lifeHUD;            // Lifes HUD script

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bamfFX;

    public ParticleSystemCleaner starsEffectPrefab;
    public ParticleSystemCleaner[] goodEffectPrefabs;   // Explosion effect for each bomb sprite

    public ObjectSequence[] words;          // Clickable words
    public ObjectSequence[] bombs;          // Bombs above the words
    public GameObject antPrefab;
    public Transform barIndicator;          // Indicator showing how many ants are on screen
    public Transform[] antSpawnPositions;   // Positions where ants come from and leave to
    public float antSpawnMaxYCoord;
    public float antSpawnMinYCoord = -5f;

    public int maxAnts = 30;
    public float barIndicatorMin = -8.5f;
    public float barIndicatorMax = 8.5f;
    public float timeCalcSpeed = 0.1f;
    public int maxAntsToScare = 2;
    public int startWithNumberOfAnts = 10;
    public float spawnAntTime = 2f;
    public float bombFallSpeed = 0.5f;
    /// <summary>
    /// This is the bar step for each spawned ant; a bomb moves the bar back 1.5 times this step for
    /// each ant it scares.
    /// </summary>
    public float barIndicatorIncreaseAmount = 0.2f;
    public float distanceBetweenAnts = 3f;
    public float bombsYCoord = 2f;

    //Game flow variables
    public bool canClick;

    private Randomizer rndGoodWord;
    private Randomizer rndBadWord;
    private Randomizer rndGoodWordPosition;
    private Randomizer rndBomb;
    private Randomizer rndAntSpawnPosition;

    private TimeCalculator timeCalc;

    private List<ObjectSequence> alreadyClicked;    // Bad words already clicked in current question

    private int goodWordIndex;
    private int goodWordPositionIndex;

    private List<GameObject> ants;          // Ants currently on screen

    private SoundManager sManager;          // Instance to play sounds
    private SoundClip goodFXClip;           // "Good" sound
    private SoundClip badFXClip;            // "Bad" sound
    private SoundClip bamfFXClip;           // Explosion sound

    private void Start() {

        //Sounds
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        bamfFXClip = sManager.addSound(bamfFX, "SFX");

        foreach (ObjectSequence word in words) {
            word.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += WordClicked;
        }

        // Good and bad words are separate index ranges of the same child list. Whether a click is
        // right is decided by the child name containing good, not by the index.
        rndGoodWord = new Randomizer(0, 17, false);
        rndBadWord = new Randomizer(18, words[0].children.Length - 1, false);
        rndBomb = new Randomizer(bombs[0].children, false);
        rndGoodWordPosition = new Randomizer(words, false);
        rndAntSpawnPosition = new Randomizer(antSpawnPositions, false);

        // timeCalc and the ants list must exist before the first SpawnAnt call below.
        timeCalc = new TimeCalculator(1, timeCalcSpeed);

        ants = new List<GameObject>();
        for (int i = 0; i < startWithNumberOfAnts; i++) {
            SpawnAnt();
        }

        // The bar goes back to x 0 after the opening ants, so they do not count toward it.
        barIndicator.transform.position = new Vector3(0, barIndicator.transform.position.y, 0);

        // From here SpawnAnt runs every spawnAntTime seconds until CancelInvoke, either in EndGame
        // or on losing the last life.
        InvokeRepeating("SpawnAnt", spawnAntTime, spawnAntTime);

        // putQ also creates alreadyClicked, which WordClicked reads.
        putQ();
    }

    #region UI INPUT
    /// <summary>
    /// A good click locks input until the next question and drops the bomb above that word's slot,
    /// so bombs and words must share indices. A bad click costs a life and is remembered, so the
    /// same word cannot cost a second life in this question.
    /// </summary>
    private void WordClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.MouseDown && canClick && !alreadyClicked.Contains(target)) {
            if (target.CurrentChild.name.Contains("good")) {
                canClick = false;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                Instantiate(starsEffectPrefab, target.transform.position, Quaternion.identity);
                int targetIndex = System.Array.IndexOf(words, target);
                // bombFallSpeed is the fall's duration in seconds, not a speed.
                bombs[targetIndex].transform.DOMoveY(-2f, bombFallSpeed)
                    .SetEase(Ease.Linear)
                    .OnComplete(() => {
                        ExplodeBomb(targetIndex);
                    });
            } else {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                alreadyClicked.Add(target);

                if (lifeHUD.decreaseLifes() == 0) {
                    CancelInvoke();
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs when a bomb has landed. It resets the bomb, sends up to maxAntsToScare ants back to
    /// spawn points and moves the bar left. Example: with barIndicatorIncreaseAmount 0.2, scaring 2
    /// ants moves the bar 0.2 × 2 × 1.5 = 0.6 left, the same as three spawns. With no ants left or
    /// the bar at its minimum the round is won; otherwise the bombs reappear and a new question
    /// starts.
    /// </summary>
    private void ExplodeBomb(int bombIndex) {
        sManager.Play(bamfFXClip);
        // The explosion prefab is chosen by the bomb's sprite index, so goodEffectPrefabs needs an
        // entry for each bomb sprite.
        Instantiate(goodEffectPrefabs[(int)bombs[bombIndex].CurrentChildIndex], bombs[bombIndex].transform.position, Quaternion.identity);
        bombs[bombIndex].gameObject.SetActive(false);
        bombs[bombIndex].transform.position = new Vector3(bombs[bombIndex].transform.position.x, bombsYCoord, 0);

        if (ants.Count == 0) {
            EndGame(true, barIndicatorMin);
            return;
        }
        // Fewer ants than maxAntsToScare lower this bomb's count only.
        int antsToScare = maxAntsToScare;
        if (ants.Count < antsToScare) {
            antsToScare = ants.Count;
        }

        for (int i = 0; i < antsToScare; i++) {
            if (ants.Count == 0) {
                EndGame(true, barIndicatorMin);
                return;
            }

            // A scared ant leaves the list at once, so every ant still in it can be drawn.
            int antIndex = Random.Range(0, ants.Count);

            GameObject currentAnt = ants[antIndex];
            // Removing the ant at once keeps it out of the spawn limit, the spacing check and
            // EndGame, so it walks out and is destroyed on its own.
            ants.Remove(currentAnt);

            if (!rndAntSpawnPosition.randomRule.hasNumbersLeft()) {
                rndAntSpawnPosition.randomRule.Reset();
            }
            int spawnIndex = rndAntSpawnPosition.getRandom(false);

            // Stops the walk-in tween, whose completion would otherwise switch the ant to idle.
            currentAnt.transform.DOKill();
            currentAnt.GetComponent<Animator>().Play("walk", 0);

            //turn ant towards its exit
            if (currentAnt.transform.position.x > antSpawnPositions[spawnIndex].position.x && currentAnt.transform.localScale.x == -1) {
                currentAnt.transform.localScale = new Vector3(1, 1, 1);
            }
            if (currentAnt.transform.position.x < antSpawnPositions[spawnIndex].position.x && currentAnt.transform.localScale.x == 1) {
                currentAnt.transform.localScale = new Vector3(-1, 1, 1);
            }

            float moveTime = timeCalc.calcTime(currentAnt.transform.position, antSpawnPositions[spawnIndex].position);
            currentAnt.transform.DOMove(antSpawnPositions[spawnIndex].position, moveTime)
                .SetEase(Ease.Linear)
                .OnComplete(() => {
                    DestroyAnt(currentAnt);
                });
        }

        float newBarX = barIndicator.transform.position.x - barIndicatorIncreaseAmount * antsToScare * 1.5f;
        barIndicator.transform.position = new Vector3(newBarX, barIndicator.transform.position.y, 0);

        if (barIndicator.position.x <= barIndicatorMin) {
            EndGame(true, barIndicatorMin);
            return;
        }
        if (barIndicator.position.x >= barIndicatorMax) {
            EndGame(false, barIndicatorMax);
            return;
        }

        foreach (ObjectSequence bomb in bombs) {
            if (!bomb.gameObject.activeSelf) {
                bomb.gameObject.SetActive(true);
            }
        }
        // putQ draws bad words without refilling their pool, so it relies on this reset and on the
        // bad range holding at least words.Length - 1 indices.
        rndBadWord.randomRule.Reset();
        putQ();
    }

    private void DestroyAnt(GameObject ant) {
        Destroy(ant);
    }

    //Putq
    private void putQ() {
        // A new list for each question lets words that were wrong before be clicked again.
        alreadyClicked = new List<ObjectSequence>();

        if (!rndGoodWordPosition.randomRule.hasNumbersLeft()) {
            rndGoodWordPosition.randomRule.Reset();
        }
        goodWordPositionIndex = rndGoodWordPosition.getRandom(false);

        if (!rndGoodWord.randomRule.hasNumbersLeft()) {
            rndGoodWord.randomRule.Reset();
        }
        goodWordIndex = rndGoodWord.getRandom(false);
        words[goodWordPositionIndex].setCurrentChildIndex(goodWordIndex);

        // Example: with 4 slots and the good word in slot 2, slots 0, 1 and 3 get bad words.
        for (int i = 0; i < words.Length; i++) {
            if (i != goodWordPositionIndex) {
                int badWordIndex = rndBadWord.getRandom(false);
                words[i].setCurrentChildIndex(badWordIndex);
            }
        }

        foreach (ObjectSequence bomb in bombs) {
            if (!rndBomb.randomRule.hasNumbersLeft()) {
                rndBomb.randomRule.Reset();
            }
            bomb.setCurrentChildIndex(rndBomb.getRandom(false));
        }

        canClick = true;
    }

    /// <summary>
    /// Adds one ant at a random spawn point and walks it to a free spot, where it switches to idle.
    /// The game is lost if the list already holds maxAnts ants (with 30, the 31st spawn), or if
    /// this spawn's bar step reaches barIndicatorMax.
    /// </summary>
    private void SpawnAnt() {
        if (ants.Count + 1 > maxAnts) {
            Debug.Log("TOO MANY ANTS");
            EndGame(false, barIndicatorMax);
            return;
        }

        if (!rndAntSpawnPosition.randomRule.hasNumbersLeft()) {
            rndAntSpawnPosition.randomRule.Reset();
        }
        int spawnIndex = rndAntSpawnPosition.getRandom(false);

        GameObject ant = Instantiate(antPrefab, antSpawnPositions[spawnIndex].position, Quaternion.identity);
        ants.Add(ant);
        if (ant.transform.position.x < 0) {
            ant.transform.localScale = new Vector3(-1, 1, 1);
        }

        float newBarX = barIndicator.transform.position.x + barIndicatorIncreaseAmount;
        barIndicator.transform.position = new Vector3(newBarX, barIndicator.transform.position.y, 0);
        if (barIndicator.position.x >= barIndicatorMax) {
            EndGame(false, barIndicatorMax);
            return;
        }

        Vector3 movePosition = GetAntMovePosition();
        float moveTime = timeCalc.calcTime(ant.transform.position, movePosition);
        ant.transform.DOMove(movePosition, moveTime)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                ant.GetComponent<Animator>().Play("idle", 0);
            });
    }

    /// <summary>
    /// Samples random points in a fixed area until none is within range of an existing ant. The
    /// check compares squared distance, so distanceBetweenAnts 3 means about 1.73 units. With a
    /// crowded area the last of 10000 tries is taken.
    /// </summary>
    private Vector3 GetAntMovePosition() {
        Vector3 position = Vector3.zero;
        bool tooClose = false;
        int attempts = 0;
        do {
            position = new Vector3(Random.Range(-8.7f, 8.7f), Random.Range(-3.71f, 0.78f), 0);
            attempts++;
            tooClose = false;
            foreach (GameObject ant in ants) {
                // This compares with where ants are now, not where walking ants will stop, so two
                // ants can still end up close together.
                if ((ant.transform.position - position).sqrMagnitude < distanceBetweenAnts) {
                    tooClose = true;
                    break;
                }
            }
        } while (tooClose && attempts < 10000);
        return position;
    }

    /// <summary>
    /// Snaps the bar to the given end, stops spawning and halts every listed ant's tween. A win
    /// then walks the ants off screen before die(1); a loss calls die(0) at once.
    /// </summary>
    private void EndGame(bool isGoodEnd, float barIndicatorX) {
        barIndicator.transform.position = new Vector3(barIndicatorX, barIndicator.transform.position.y, 0);
        // This must come before MoveAntsOutOfScreen, which schedules EndGameGood with Invoke; a
        // later CancelInvoke would drop that call.
        CancelInvoke();
        foreach (GameObject ant in ants) {
            ant.transform.DOKill();
        }

        if (isGoodEnd) {
            MoveAntsOutOfScreen();
        } else {
            Debug.Log("END GAME BAD");
            die(0);
        }
    }

    /// <summary>
    /// Sends every remaining ant to a random spawn point and calls EndGameGood once the slowest one
    /// has arrived. Example: move times of 1.2, 3.4 and 2.0 s end the game after 3.4 s. These ants
    /// are not destroyed here.
    /// </summary>
    private void MoveAntsOutOfScreen() {
        float longestMoveTime = 0;
        foreach (GameObject ant in ants) {
            if (!rndAntSpawnPosition.randomRule.hasNumbersLeft()) {
                rndAntSpawnPosition.randomRule.Reset();
            }
            int spawnIndex = rndAntSpawnPosition.getRandom(false);

            float moveTime = timeCalc.calcTime(ant.transform.position, antSpawnPositions[spawnIndex].position);
            if (moveTime > longestMoveTime) {
                longestMoveTime = moveTime;
            }

            ant.GetComponent<Animator>().Play("walk", 0);

            //turn ant towards its exit
            if (ant.transform.position.x > antSpawnPositions[spawnIndex].position.x && ant.transform.localScale.x == -1) {
                ant.transform.localScale = new Vector3(1, 1, 1);
            }
            if (ant.transform.position.x < antSpawnPositions[spawnIndex].position.x && ant.transform.localScale.x == 1) {
                ant.transform.localScale = new Vector3(-1, 1, 1);
            }

            ant.transform.DOMove(antSpawnPositions[spawnIndex].position, moveTime)
                .SetEase(Ease.Linear);
        }
        Invoke("EndGameGood", longestMoveTime);
    }

    /// <summary>
    /// A win sets full score for the current scene, then calls die(1).
    /// </summary>
    private void EndGameGood() {
        Debug.Log("END GAME GOOD");
        ScoreKeeper.getInstance().
            setScore(Navigator.getInstance().currentScene, 100);
        die(1);
    }
}
