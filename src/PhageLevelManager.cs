/*
 * Loads the prefabs in levels one at a time and steps through them as each one ends. Start
 * registers the two sound clips, hooks up the restart button and builds the first level;
 * renderLevel swaps in a fresh instance of levels[currentLevelIndex] and listens to its end and
 * sound events; advanceLevel waits, then moves the index and either builds the next level or ends
 * the game won with die(1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;

public class PhageLevelManager : MainGameScript
{
    public AudioClip goodFX;
    public AudioClip badFX;

    // Time (seconds) between levels
    public float delayBetweenLevels = 1.5f;

    public GameObject resetartButton;

    public PhageShroomGame[] levels;
    public int currentLevelIndex;
    private PhageShroomGame currentLevel;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip  = sManager.addSound(badFX, "SFX");
        
        resetartButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += doRestart;
        renderLevel();
    }

    void doRestart(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.DOWN)
        {
            renderLevel();
        }
    }

    private void renderLevel()
    {
        // The old instance is unsubscribed before Destroy, so it cannot report an end here; a
        // restart then builds a new copy of the prefab at the same index.
        if(currentLevel != null)
        {
            currentLevel.gameObject.SetActive(false);
            currentLevel.GameEnded -= levelDone;
            Destroy(currentLevel.gameObject);
        }

        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.GameEnded += levelDone;
        currentLevel.DoSound += DoSound;

        currentLevel.gameObject.SetActive(true);
    }

    private void levelDone(bool playerWon)
    {
        if (playerWon)
        {
            StartCoroutine(advanceLevel(1));
        } else
        {
            // The index stays, so the same level is built again; a restart in the meantime builds
            // it too.
            StartCoroutine(advanceLevel(0));
        }
    }

    // Wait a time then decide what to do next
    IEnumerator advanceLevel(int step)
    {
        yield return new WaitForSeconds(delayBetweenLevels);
        
        // Step is 1 after a win and 0 after a loss. With three levels, a win on index 2 makes the
        // index 3, which is not below levels.Length, so the game ends as won.
        currentLevelIndex += step;
        if (currentLevelIndex < levels.Length)
        {
            renderLevel();
        } else
        {
            Debug.Log("End game good!");

            die(1);
        }
    }

    /// <summary>
    /// Only a soundType of 1 plays the good clip; any other value plays the bad clip.
    /// </summary>
    private void DoSound(int soundType)
    {
        // WIN
        if (soundType == 1)
        {
            sManager.Play(goodFXClip);
        }
        // LOSE
        else
        {
            sManager.Play(badFXClip);
        }
    }
}
