using UnityEngine;
using UnityEngine.Events;

using EduUtils;
using EduUtils.Visual;

/// <summary>
/// One node: grows bugs while occupied, shows its count in two digits, and changes owner when
/// drained.
/// </summary>
public class PhageShroom : MonoBehaviour
{
    // Is this shroom allegiant to a player
    public bool isOccupied;

    // Represents currently how many bugs shroom has spawned...
    [Range(0, 99)]
    public int currentBugCount;

    // What specific type of bugs shroom is spawning?
    [Range(0, 2)]
    public int colorIndex;

    // What type of bugs to spawn in current mode
    public PhageBug bugPrefab;

    // Digits to display, sequenced by current count, up to 99?
    public ObjectSequence lastDigit;
    public ObjectSequence firstDigit;
    public ObjectSequence shroomSprite;

    // Spawn a bug every x seconds
    public float growInterval = 5.0f;

    public PhageShroom[] connectedShrooms;

    // Capture event with sender value as shroom calling event
    public event UnityAction<PhageShroom> ChangedOwner;

    // Track total time elapsed since last spawn
    private float lastGrow;

    void Start()
    {
        lastGrow = Time.time;
    }

    void Update()
    {
        float currentTime = Time.time;
        // An empty shroom keeps its timer reset, so once captured it waits a full interval before
        // growing.
        if(!isOccupied)
        {
            lastGrow = currentTime;
        }

        if (lastGrow + growInterval <= currentTime)
        {
            addBug(null, bugPrefab);

            lastGrow = currentTime;
        }

        renderShroom();
    }

    // Render digits on top of our baby phage shrooms
    private void renderShroom()
    {
        shroomSprite.setCurrentChildIndex(colorIndex);

        if(currentBugCount < 10)
        {
            lastDigit.setCurrentChildIndex(currentBugCount);
            firstDigit.setCurrentChildIndex(0);
            firstDigit.gameObject.SetActive(false);
        } else
        {
            firstDigit.gameObject.SetActive(true);
            lastDigit.setCurrentChildIndex(currentBugCount % 10);
            firstDigit.setCurrentChildIndex(currentBugCount / 10);
        }

        // Max count is 99, so number sequences should be sprited easily
    }

    /// <summary>
    /// Get a view for the mouse target GameObject in our prefab
    /// Used to hook up the MouseEventSystem to trigger events on player selection (i.e. click and drag)
    /// </summary>
    /// <returns> Mouse target object for child </returns>
    public GameObject getMouseTarget()
    {
        return transform.Find("MouseTarget").gameObject;
    }

    // Now that an occupied shroom can mitigate the bug count by eating away at it, we have to detect if it fizzles out. When you eat it you command it.
    public void addBug(PhageShroom source, PhageBug bug)
    {
        // Empty shrooms can be contested
        if (!isOccupied)
        {
            if(source == null)
            {
                Debug.LogError("If player is adding bugs to an un-occupied shroom a source shroom must be specified!");
            }

            // source must not be null here; it is read right after the error log.
            colorIndex = source.colorIndex;
            bugPrefab = source.bugPrefab;
            growInterval = source.growInterval;

            isOccupied = true;
            
            // Start shrooms have unregistered observers (toss-up)
            if (ChangedOwner != null)
            {
                ChangedOwner(this);
            }
        }

        // Bug is of same type, add to count
        if (bug.type == bugPrefab.type)
        {
            currentBugCount++;
        } else
        {
            // Bug is of different kind; subtact bug from count, and clamp to 0
            currentBugCount--;

            // Bug count has gone below 0, meaning drained
            if (currentBugCount < 0)
            {
                // The shroom takes the attacker's colour and bug type, starting at 0 bugs.
                colorIndex          = source.colorIndex;
                bugPrefab           = source.bugPrefab;
                growInterval        = source.growInterval;
                
                currentBugCount = 0;

                if (ChangedOwner != null)
                {
                    ChangedOwner(this);
                }
            }
        }

        // Capped at 99 because only two digits are shown.
        if(currentBugCount > 99)
        {
            currentBugCount = 99;
        }
    }
}
