using UnityEngine;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using DG.Tweening;

// This script should be attached to the same gameobject as MainGameScript handlers.
// This handles going to the next level, when level is done. Used for sound and restarting the level
public class PlantPlantsLevelManager : MainGameScript
{
    /// <summary>
    /// Public variables: ExperienceProfile
    /// </summary>
    public LifeHUD lifeHUD;                                                 // How many lifes?

    /// <summary>
    /// Public variables: ExperienceActivity
    /// </summary>
    public float clockTime = 20;                                            // How long a player has to complete the level.

    /// <summary>
    /// Public variables: ExperienceSounds
    /// </summary>
    public AudioClip clickFX;                                               // Used for when the player has clicked a random arrow / restart button
    public AudioClip goodFX;                                                // Used for when the piece has completed the pattern
    public AudioClip badFX;                                                 // Used for when the time stops running out
    public AudioClip plantFX;                                               // Used for when a plant spawns

    /// <summary>
    /// Public variables: ExperienceScenegraph
    /// </summary>
    public PlantPlants[] levels;                                            // Amount of levels in array. One level is one flower creator
    public int currentLevelIndex;                                           // Changes with current level
    public GameObject restartButton;                                        // Used for calling replay/restart
    public Transform clockArrow;                                            // Clock that controls time of every level

    // Used private
    private PlantPlants currentLevel;                                       // current level script that holds events
    private SoundManager sManager;                                          // used for sound
    private SoundClip clickFXClip;                                          // used for storing sound only playing hwne needed
    private SoundClip goodFXClip;                                               
    private SoundClip badFXClip;
    private SoundClip plantFXClip;


    // Start()
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        plantFXClip = sManager.addSound(plantFX, "SFX");

        // Put current level
        showLevel();
        // The restart button uses AddComponent, so this must run only once per button.
        restartButton.AddComponent<MouseEventSystem>().MouseEvent += doRestart;
    }

    // Restart current level
    void doRestart(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseClicked)
        {
            // Restart is ignored once the index has moved past the last level.
            if (currentLevelIndex < levels.Length)
            {
                sManager.Play(clickFXClip);

                clockArrow.DOKill();
                // A level still due after a lost life is not shown again over this one.
                CancelInvoke();
                showLevel();
            }
        }
    }

    // Shows a new level
    void showLevel()
    {
        // Events are removed before Destroy so the old level cannot call into this manager.
        if (currentLevel != null)
        {
            // Destroy current level
            currentLevel.gameObject.SetActive(false);

            // Remove linked events
            currentLevel.LevelDone -= levelDone;
            currentLevel.DoSound -= DoSound;

            Destroy(currentLevel.gameObject);
        }

        // This is a fresh copy of the prefab each time, so a restart rebuilds the grid from
        // scratch. currentLevelIndex must be below levels.Length.
        currentLevel = Instantiate(levels[currentLevelIndex]);
        
        // Set events
        currentLevel.gameObject.SetActive(true);
        currentLevel.LevelDone += levelDone;
        currentLevel.DoSound += DoSound;

        clockArrow.rotation = Quaternion.identity;
        // One full turn takes clockTime seconds at a linear pace, so with 20 seconds the arrow
        // turns 18 degrees per second. When it finishes, a life is lost.
        clockArrow.DORotate(new Vector3(0f, 0f, -360f), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(TakeLife);
    }

    // Failed to complete level
    void TakeLife()
    {
        sManager.Play(badFXClip);

        if (lifeHUD.decreaseLifes() == 0)
        {
            // End bad

            Debug.Log("END GAME BAD");

            die(0);
            return;
        }
        // The level is shown again after 2 seconds, and the clock is not running in the meantime.
        Invoke("showLevel", 2);
    }

    // Level is completed. Change level if possible.
    void levelDone()
    {
        currentLevelIndex++;
        if (currentLevelIndex < levels.Length)
        {
            showLevel();
        }
        else
        {  
            // End level completed

            Debug.Log("end game good!");

            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);

            die(1);
        }
    }

    // Handles incoming call for sound
    void DoSound(int soundType)
    {
        // The codes are 0 for a win, 1 for a failed fill, 2 for an arrow click, and anything else
        // for a planted plant.
        switch(soundType)
        {
            // Level good
            case 0:
                // Clock stops animation
                clockArrow.DOKill();
                sManager.Play(goodFXClip);
                break;

            // Level bad
            case 1:
                // Clock stops animation
                clockArrow.DOKill();

                // Take life next
                TakeLife();
                break;

            // Arrow clicked
            case 2:
                sManager.Play(clickFXClip);
                break;

            // Planted plant
            default:
                sManager.Play(plantFXClip);
                break;
        }
    }
}
