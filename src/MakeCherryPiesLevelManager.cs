/*
 * Plays the cherry-pie levels in order. Each level is a fresh copy of a prefab from levels, whose
 * events report completion, sounds and a full grid back here. A finished level advances the index
 * and loads the next one after levelDelay. Past the last level the game is won, a full grid
 * reloads the scene, and the replay button rebuilds the current level.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Sound;
using UnityEngine;
using UnityEngine.UI;

public class MakeCherryPiesLevelManager : MainGameScript
{
    public float levelDelay=1f;
    public int currentLevelIndex;
    [ReadOnly]
    public MakeCherryPies currentLevel;
    public MakeCherryPies[] levels;

    public AudioClip clickFX;
    public AudioClip goodFX;

    private SoundManager sManager;
    private SoundClip clickFXClip;
    private SoundClip goodFXClip;

    [ReadOnly]
    public bool canClick = true;

    public GameObject replayButton;

	// Use this for initialization
	void Start () {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");

        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;
        addNextLevel();

    }

    private void addNextLevel()
    {
        // Reaching the end of the array is the win condition. For example, with three levels the
        // third levelDone sets the index to 3, and the delayed call ends here.
        if(currentLevelIndex>=levels.Length)
        {
            EndGame(1);
            return;
        }

        // The level instantiates its tick marks without a parent, so they are destroyed one by one
        // before the level object itself.
        if(currentLevel!=null)
        {
            foreach (var thick in currentLevel.thicks)
            {
                Destroy(thick);
            }
            Destroy(currentLevel.gameObject);
        }

        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);
        currentLevel.MakeCherryPiesLevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        currentLevel.EndGame += EndGame;
        canClick = true;
    }

    private void ReplayLevel(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            canClick = false;
            // Replay leaves the index unchanged, so this rebuilds the current level from its
            // prefab.
            addNextLevel();
        }
    }

    private void levelDone()
    {
        // Blocking clicks keeps the replay button from rebuilding a level while the delayed
        // addNextLevel is pending.
        canClick = false;
        currentLevelIndex++;
        Invoke("addNextLevel", levelDelay);
    }

    private void EndGame(int result)
    {
        if (result == 1)
        {
            Debug.Log("End game good!");
            die(1);
        }
        else
        {
            Debug.Log("GRID FULL, END GAME BAD");
            Navigator.getInstance().LoadLevel(Navigator.getInstance().currentScene);
        }

      
    }

    private void DoSound(int soundIndex)
    {
        
        switch (soundIndex)
        {
            case 0:
                sManager.Play(clickFXClip);
                break;
            case 1:
                sManager.Play(goodFXClip);
                break;
            default:
                break;
        }

    }

}
