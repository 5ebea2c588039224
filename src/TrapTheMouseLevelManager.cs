/*
 * Runs TrapTheMouse boards in order, instantiating one board prefab at a time and listening to its
 * result and sound events. A trapped mouse moves play to the next board after levelDelay seconds,
 * while an escape costs a life and reloads the same board. Losing the last life calls die(0), and
 * passing every board scores 100 and calls die(1).
 */
using UnityEngine;
using EduUtils;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using DG.Tweening;

public class TrapTheMouseLevelManager : MainGameScript {
    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public LifeHUD lifeHud;

    public TrapTheMouse[] levels;

    public int currentLevelIndex;

    SoundManager sManager;
    SoundClip clickFXClip;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    [ReadOnly]
    public TrapTheMouse currentLevel;
    [ReadOnly]
    public bool canClick = true;

    public float levelDelay = 1.0f;

    void Start() {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        addNextLevel();
    }

    /// <summary>
    /// Invoke calls this method by its name string, so renaming it breaks the delayed loads.
    /// </summary>
    void addNextLevel() {
        if (currentLevelIndex >= levels.Length) {
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            Debug.Log("End game good!");

            die(1);

            return;
        }

        // Destroys the finished board before making the next one.
        if (currentLevel != null) {
            Destroy(currentLevel.gameObject);
        }

        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);

        currentLevel.TrapTheMouseLevelDone += levelDone;
        currentLevel.DoSound += DoSound;

        canClick = true;
    }

    /// <summary>
    /// On a loss currentLevelIndex is left unchanged, so addNextLevel rebuilds the same board.
    /// </summary>
    void levelDone (int result) {
        canClick = false;

        if (result == 1) {
            Debug.Log("LEVEL DONE");
            currentLevelIndex++;
            Invoke("addNextLevel", levelDelay);
        } else {
            Debug.Log("MOUSE ESCAPED, RELOAD LEVEL");
            if (lifeHud.decreaseLifes() > 0) {
                Invoke("addNextLevel", levelDelay);    
            } else {
                Debug.Log("end game bad");

                die(0);

                return;
            }
        }
    }

    /// <summary>
    /// Maps TrapTheMouse's codes: 1 plays the good sound, 0 the bad sound, and anything else the
    /// click sound.
    /// </summary>
    void DoSound(int soundType) {
        if (soundType == 1) {
            sManager.Play(goodFXClip);
        } else if (soundType == 0) {
            sManager.Play(badFXClip);
        } else {
            sManager.Play(clickFXClip);
        }
    }
}
