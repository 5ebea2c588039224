using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;

// This script is attached to the LevelPrefab(s) tagged with 'Level'. This handles handles a single plants to plant game grid.
public class PlantPlants : MonoBehaviour
{
    /// <summary>
    /// Public variables: ExperienceScenegraph
    /// </summary>
    public ParticleSystemCleaner goodEffectPrefab;      // Green particle system, used for winning the level
    public ParticleSystemCleaner poofEffectPrefab;      // Small flower effect, used for spawning a new plant
    public float plantingSpeed = 0.15f;                 // How fast between each new flower
    public GameObject[] pieces;                         // On runtime we need to check the piece controllers. This array stores the gameobjects where the play would click on
    public PieceController[] pieceControllers;          // List of all the pieceControllers, these check in which direction the next 'piece' is.
                                                        // For example: aRow(pc,_,_) bRow(pc,pc,pc), so aRow has 2 empty boxes, at the right side of aRow, there is no next box and thus will have a nextBox null.
    public ObjectSequence[] arrows;                     // (Matrix) arrows which the player has to click
    public ArrowController[] arrowControllers;          // (Matrix) connections between the arrows and possible gameobjects. aArrow(aGameObject) bArrow(bGameObject) and cArrow(aGameObject, bGameObject) can exist.
    public bool canClick;                               // Checks if player is able to click the arrows

    private Randomizer rndPlant;                        // Handles randomization of selecting plants randomly
    private int arrowsClicked;                          // Counter to keep track of how many arrows were clicked
    private int runningCoroutines;                      // Counter to keep track of how many flower spreading coroutins are in action

    // Used for starting new level
    public event UnityAction LevelDone;

    // Used for sound
    public event UnityAction<int> DoSound;

    // Start()
    private void Start()
    {
        // Add event listener on all the arrows.
        foreach (ObjectSequence arrow in arrows)
        {
            arrow.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ArrowClicked;
        }

        // Create new randomizer based on the the plant selected
        rndPlant = new Randomizer(pieces[0].transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().children);
        
        // Put first round
        putQ();
    }

    // On arrow being clicked
    private void ArrowClicked(ObjectSequence target, MouseEventType type)
    {
        // If mouse was clicked...
        if (type == MouseEventType.MouseClicked && canClick)
        {
            // Remove listener
            target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= ArrowClicked;
            // Only one arrow is handled at a time. CheckForWin turns clicking back on once all
            // planting runs have finished.
            canClick = false;

            arrowsClicked++;

            // Play sound
            if (DoSound != null)
            {
                DoSound(2);
            }

            // Get which arrow was clicked
            int arrowIndex = System.Array.IndexOf(arrows, target);


            StartCoroutine(ArrowClickAnimation(target));

            // Each first piece gets its own coroutine. runningCoroutines counts them all before any
            // starts, as a run from a planted piece ends at once, so CheckForWin acts only once.
            runningCoroutines += arrowControllers[arrowIndex].firstPieces.Length;

            // Loop through all the possible gameobjects which have to change
            foreach (GameObject firstPiece in arrowControllers[arrowIndex].firstPieces)
            {
                StartCoroutine(FillEmptyBoxesWithPlants(firstPiece));
            }
        }
    }

    // Arrow sprite click animation
    private IEnumerator ArrowClickAnimation(ObjectSequence target)
    {
        target.setCurrentChildIndex(1);
        yield return new WaitForSeconds(0.1f);
        target.setCurrentChildIndex(0);
        SpriteRenderer targetBtnRenderer = target.CurrentChild.GetComponent<SpriteRenderer>();
        targetBtnRenderer.color = new Color(targetBtnRenderer.color.r, targetBtnRenderer.color.g, targetBtnRenderer.color.b, 0.5f);
    }

    // The red color animation on a gameobject in a sequence
    IEnumerator FillEmptyBoxesWithPlants(GameObject firstPiece)
    {
        // Temp bool
        bool canContinue = true;

        // Always begin with the first piece that was tied to an arrow
        GameObject currentPiece = firstPiece;


        bool isCurrentPieceFinal = false;

        // Special flag that keeps track of when the current piece was the last piece of the row
        bool isNextPieceFinal = false;

        // While we dont reach the 'wall', DO
        do
        {
            GameObject currentPieceVisible = currentPiece.transform.GetChild(0).gameObject;

            // If there is any flower in sight, dont do anything and thus stop this sequence
            if (currentPieceVisible.activeSelf)
            {
                canContinue = false;
            }
            else
            {
                int currentPieceIndex = System.Array.IndexOf(pieces, currentPiece);

                ObjectSequence seq = currentPieceVisible.GetComponent<ObjectSequence>();
                if (!rndPlant.randomRule.hasNumbersLeft())
                {
                    rndPlant.randomRule.Reset();
                }
                seq.setCurrentChildIndex(rndPlant.getRandom());

                // Activate the flower
                currentPieceVisible.SetActive(true);

                // Play sound when a plant gets planted
                if (DoSound != null)
                {
                    DoSound(3);
                }

                // Flower spawning animation
                Instantiate(poofEffectPrefab, currentPieceVisible.transform.position, Quaternion.identity);

                // Keep track of current piece/next piece
                isCurrentPieceFinal = isNextPieceFinal;

                // This is done so the special flag doesnt get reset after breaking one don't eoperator
                if (!isNextPieceFinal)
                {
                    isNextPieceFinal = pieceControllers[currentPieceIndex].isNextPieceFinal;
                }
                currentPiece = pieceControllers[currentPieceIndex].nextPiece;

                if (currentPiece == null || isCurrentPieceFinal)
                {
                    canContinue = false;
                }

                // Piece will turn animation effect
                yield return new WaitForSeconds(plantingSpeed);
            }


        } while (canContinue);

        // This runs even when the first piece was already planted, so every coroutine reaches the
        // counter decrement.
        CheckForWin();
    }

    // This checks if there was an incomplete connection or an comple connection, and is called at the end of the loop
    private void CheckForWin()
    {
        // Coroutine is done
        runningCoroutines--;

        // Only the last run to finish judges the level.
        if (runningCoroutines > 0)
        {
            // Another coroutine has to end first before stopping the level
            return;
        }

        // The level is judged only after every arrow has been clicked; until then the next click
        // is allowed.
        if (arrowsClicked >= arrows.Length)
        {
            Debug.Log("ALL ARROWS CLICKED");

            // Check if all boxes are filled
            bool allBoxesAreFilled = true;

            // Loop through all the pieces
            foreach (GameObject piece in pieces)
            {
                // If the flower isnt actiev, something went wrong
                if (!piece.transform.GetChild(0).gameObject.activeSelf)
                {
                    allBoxesAreFilled = false;
                    break;
                }
            }

            // Done.
            if (allBoxesAreFilled)
            {
                Debug.Log("ALL BOXES FILLED, END LEVEL GOOD");

                // Play sound when level is completed
                if (DoSound != null)
                {
                    DoSound(0);
                }

                ParticleSystemCleaner goodEffect = Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity);
                // LevelDone is raised only once the win particles finish, so the next level waits
                // for the effect.
                goodEffect.ParticleSystemDone += GoodLevelDone;
                return;
            }
            else
            {
                // Clicking stays off after a failed fill; the manager restarts the level through
                // sound code 1.
                BadLevelDone();
            }
        }
        else
        {
            canClick = true;
        }
    }

    private void GoodLevelDone(ParticleSystemEvent target)
    {
        if (LevelDone != null)
        {
            LevelDone();
        }
    }

    private void BadLevelDone()
    {
        Debug.Log("NOT ALL BOXES FILLED, END LEVEL BAD");

        // Sound for player on wrong arrow clicks
        if (DoSound != null)
        {
            DoSound(1);
        }
    }

    void putQ()
    {
        canClick = true;
    }


}
