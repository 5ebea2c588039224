/*
 * Steps through a list of Lyfoes level prefabs. It instantiates the level at currentLevelIndex,
 * subscribes to its done and sound events, and destroys the previous instance when making the
 * next. A finished level advances the index and loads the next one after levelDelay seconds; past
 * the last level the game ends with die(1). The replay button rebuilds the current level, and the
 * codes levels send pick the click, good or bad clip.
 */
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Interface;

public class LyfoesLevelManager : MainGameScript
{
    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;

    public Lyfoes[] levels;
    public GameObject replayButton;
    public float levelDelay = 1f;
    public int currentLevelIndex;

    [ReadOnly]
    public Lyfoes currentLevel;
    [ReadOnly]
    public bool canClick = true;

    SoundManager sManager;
    
    SoundClip clickFXClip;
    SoundClip goodFXClip;
    SoundClip badFXClip;


    void Start(){
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;

        addNextLevel();
    }

    /// <summary>
    /// Called from Start, from the replay button and from Invoke by its name string, so renaming it
    /// breaks the delayed load.
    /// </summary>
    void addNextLevel(){
        
        if(currentLevelIndex >= levels.Length){
            Debug.Log("End game good!");
            die(1);
            return;
        } 

        if(currentLevel!=null){
            Destroy(currentLevel.gameObject);
        }
        
        // A fresh instance of the prefab is made each time, so a replay restarts the level from
        // its initial layout.
        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);

        currentLevel.LyfoesLevelDone+=levelDone;
        currentLevel.DoSound+=DoSound;
        canClick = true;
    }

    void ReplayLevel(GameObject target, MouseEventType type){
        
        if(type == MouseEventType.MOUSE_DOWN){
            if(canClick){
                canClick = false;
                addNextLevel();
            }
        }

    }

    /// <summary>
    /// Clicks stay blocked during the delay, so replay cannot rebuild the finished level in that
    /// time.
    /// </summary>
    void levelDone(){
        canClick = false;
        currentLevelIndex++;
        Invoke("addNextLevel", levelDelay);
    }

    /// <summary>
    /// Code 1 plays the good clip and 0 the bad one. Any other value, such as the 2 that Lyfoes
    /// sends for moves, plays the click clip.
    /// </summary>
    void DoSound(int soundType){
        switch(soundType){
            case 1:{
                    sManager.Play(goodFXClip);
                    break;
                }

            case 0:{
                    sManager.Play(badFXClip);
                    break;
                }

            default:{
                    sManager.Play(clickFXClip);
                    break;
                }
        }
    }
}
