/*
 * Runs a road-building word game on a grid of cells. Start picks a start row and walks a random
 * road of neighbouring cells to the last column. It gives those cells road pieces, gives every
 * other cell a random sprite, then wires up click handlers. Clicking a cell opens a random set,
 * word and word-part question in a box: picking the matching set clickable marks that cell done,
 * and a wrong pick costs a life. Once every road cell has been answered, the ants follow the
 * stored road positions and the game ends with full score; losing all lives ends it with die(0).
 */
using DG.Tweening;
using System.Collections;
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

public class CondtructRoad : MainGameScript {

    public LifeHUD lifeHUD;            // Lifes HUD script

    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;

    public ParticleSystemCleaner goodEffectPrefab;
    public float antMoveSpeed = 0.5f;

    public Transform[] antPositions;        // Start Possitions for ants
    public Transform[] exitSignPositions;   // End Possitions for ants
    public Transform[] ants;                // Ants to animate after path is generated
    public AntController[] antControllers;  // Control Ants animation
    public Transform exitSign;              // Actual position of exit sign (is different for each game)
    public GameObject box;                  // Set GameObject to show after belonging element was clicked

    //Sprites (MultiDimensionalSpriteArrays)
    public MultiDimensionalSpriteArray[] grid;              // Grid Sprites
    public ObjectSequence sets;                             // Set Sprites      
    public MultiDimensionalGameObjectArray[] setClickables; // Set set-word-parts gameobjects to activate mouse events on
    public ObjectSequence setWords;                         // Set words sprites
    public ObjectSequence[] setWordSequences;               // Set effected word sprites
    public MultiDimensionalSpriteArray[] setWordParts;      // Set effected word-parts sprites

    //Auto Generated Game Elements
    public List<GameObject> goodPathElements; // Store the good path UI elements (generated at start)

    //Game flow variables
    public bool canClick;           // Rule for element or set
    public bool canClickElement;    // Rule for element from grid
    public bool canClickSetWordPart;    // Rule for word-part from set

    private Randomizer rndElement;      // Randomizer for grid elements
    private Randomizer rndSet;          // Randomizer for sets
    private Randomizer rndSetWord;      // Randomizer for set effected words
    private Randomizer rndSetWordPart;  // Randomizer for set effected word-parts

    private int currentSet;         // Current set chosen to use for word and word-parts
    private int currentSetWord;     // Current word chosen
    private int currentSetWordPart; // Current word-part chosen

    private int startIndex;         // Start index (one of three) 
    private int endIndex;           // End index (can be one of three)
    private GameObject elementSelected; // Element selected by user

    /// <summary>
    /// These positions stay complete for the ant walk even after answers have emptied
    /// goodPathElements.
    /// </summary>
    private List<Vector3> goodElementPositions; // Store the good path element positions

    /// <summary>
    /// Keys of questions asked so far, each a word child name followed by a word-part child name.
    /// </summary>
    private List<string> usedWords;

    private SoundManager sManager;          // Instance to play sounds
    private SoundClip clickFXClip;          // "Click" sound
    private SoundClip goodFXClip;           // "Good" sound
    private SoundClip badFXClip;            // "Bad" sound

    private void Start() {

        //Sounds
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        usedWords = new List<string>();

        goodElementPositions = new List<Vector3>();
        // startIndex is used as a grid row, so antPositions must not be longer than grid. Ants
        // keep their x and take that row's y, because AntController's first move changes only x.
        startIndex = Random.Range(0, antPositions.Length);
        foreach(Transform ant in ants) {
            ant.position = new Vector3(ant.position.x, antPositions[startIndex].position.y, 0);
        }

        // Path generation must come before the fill loop below, which skips road cells so their
        // road pieces are not overwritten.
        GenerateGoodPath();

        SetupSpritesForgeneratedPath();

        // Randomizers take their sizes from the first grid cell, the first set's words and its first
        // word's parts, so all of them must match those sizes.
        rndElement = new Randomizer(grid[0][0].children, false);
        rndSet = new Randomizer(sets.children, false);
        rndSetWord = new Randomizer(setWordParts[0].elements, false);
        rndSetWordPart = new Randomizer(setWordParts[0][0].children, false);

        for (int i = 0; i < grid.Length; i++) {
            for (int j = 0; j < grid[i].elements.Length; j++) {
                if (!goodPathElements.Contains(grid[i][j].gameObject)) {
                    // Refilled when the pool runs out, so every non-road cell still gets an index
                    // however many cells there are.
                    if (!rndElement.randomRule.hasNumbersLeft()) {
                        rndElement.randomRule.Reset();
                    }
                    grid[i][j].setCurrentChildIndex(rndElement.getRandom(false));
                }
                // Every cell is clickable, road or not; only answered road cells count toward
                // finishing.
                grid[i][j].gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent +=
                    GridElementClicked;
            }
        }

        for (int i = 0; i < setClickables.Length; i++) {
            for (int j = 0; j < setClickables[i].elements.Length; j++) {
                setClickables[i][j].gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent +=
                    SetClickableClicked;
            }
        }

        putQ();
    }

    #region Generate Path
    /// <summary>
    /// Builds the road as a walk of orthogonal neighbours from column 0 of the start row to the
    /// last column, filling goodPathElements and goodElementPositions in walk order, and assumes
    /// goodPathElements starts empty. Example with 3 rows and 4 columns, start row 1: [1,0], then
    /// always [1,1], then, say, down to [2,1], right to [2,2] and right to [2,3]; endIndex becomes
    /// 2.
    /// </summary>
    private void GenerateGoodPath() {
        int currentIndexI = startIndex;
        int currentIndexJ = 0;

        goodPathElements.Add(grid[startIndex][0].gameObject);
        goodElementPositions.Add(grid[startIndex][0].transform.position);

        while (currentIndexJ < grid[0].elements.Length - 1) {
            // The second cell is always the one straight right of the start.
            if (currentIndexJ == 0) {
                currentIndexJ++;
            }
            else {
                int tempI;
                int tempJ;
                // Candidates are drawn until one is not on the road yet. The right neighbour can
                // never be on it, since columns only grow, so the loop ends.
                do {
                    tempI = currentIndexI;
                    tempJ = currentIndexJ;
                    // The first draw sends about half the steps right; a second, independent draw
                    // splits the rest roughly evenly between up and down.
                    if (Random.value <= 0.5f) { //go right
                        tempJ += 1;
                    }
                    else if (Random.value < 0.5f) { //Go up
                        tempI -= 1;
                        // A step above row 0 becomes either a step right along row 0 or a step
                        // down to row 1. The step down is drawn again if row 1 is where the walk
                        // came from.
                        if (tempI < 0) {
                            if (Random.value >= 0.5f) {
                                tempI = 0;
                                tempJ += 1;
                            }
                            else {
                                tempI = 1;
                            }
                        }
                    }
                    else {//Go down
                        tempI += 1;
                        // The bottom edge is handled the same way: stay on the last row and step
                        // right, or step up to the row above it.
                        if (tempI >= grid.Length) {
                            if (Random.value >= 0.5f) {
                                tempI = grid.Length - 1;
                                tempJ++;
                            }
                            else {
                                tempI = grid.Length - 2;
                            }
                        }
                    }
                } while (goodPathElements.Contains(grid[tempI][tempJ].gameObject));

                currentIndexI = tempI;
                currentIndexJ = tempJ;
            }

            goodPathElements.Add(grid[currentIndexI][currentIndexJ].gameObject);
            goodElementPositions.Add(grid[currentIndexI][currentIndexJ].transform.position);
        }

        // The row the walk ends in decides where the exit sign goes, so exitSignPositions needs an
        // entry for every row the road can end in.
        endIndex = currentIndexI;
        exitSign.position = exitSignPositions[endIndex].position;
    }

    /// <summary>
    /// Chooses a road piece for each road cell: child 7 is the straight piece and child 9 the
    /// corner, rotated to match the turn. Interior cells read their own indices and their
    /// neighbours' from their names, which must look like cell_1_2 so that Split('_') gives the
    /// indices at positions 1 and 2. The first and last cells always get child 7 unrotated.
    /// </summary>
    private void SetupSpritesForgeneratedPath() {
        grid[startIndex][0].setCurrentChildIndex(7);       // Straight
        for (int i = 1; i < goodPathElements.Count-1; i++) {
            ObjectSequence os = goodPathElements[i].GetComponent<ObjectSequence>();
            //GET Prev
            string[] prevName = goodPathElements[i - 1].name.Split('_');
            int prevI = int.Parse(prevName[1]);
            int prevJ = int.Parse(prevName[2]);

            //GET Next
            string[] nextName = goodPathElements[i + 1].name.Split('_');
            int nextI = int.Parse(nextName[1]);
            int nextJ = int.Parse(nextName[2]);

            //GET Curr
            string[] currName = goodPathElements[i].name.Split('_');
            int currI = int.Parse(currName[1]);
            int currJ = int.Parse(currName[2]);

            //Straight Vertical
            if (prevI == currI && nextI == currI) {
                os.setCurrentChildIndex(7);
            }
            //Straight Horizontal
            else if (prevJ == currJ && nextJ == currJ) {
                os.setCurrentChildIndex(7);
                // Rotate adds to the child's current angle, so this must run once per cell, as it
                // does from Start.
                os.CurrentChild.transform.Rotate(new Vector3(0, 0, 90));
            }
            //Down to right - Corner
            else if (prevI == currI && nextI > currI && nextJ == currJ) {
                os.setCurrentChildIndex(9);
            }
            // Down to left - Corner
            else if (prevI == currI && nextI < currI && nextJ == currJ) {
                os.setCurrentChildIndex(9);
                os.CurrentChild.transform.Rotate(new Vector3(0, 0, 270));
            }
            // Top to Left - Corner
            else if (prevJ == currJ && prevI < currI && nextI == currI) {
                os.setCurrentChildIndex(9);
                os.CurrentChild.transform.Rotate(new Vector3(0, 0, 180));
            }
            // Top to Right - Corner
            else if (prevJ == currJ && prevI > currI && nextI == currI) {
                os.setCurrentChildIndex(9);
                os.CurrentChild.transform.Rotate(new Vector3(0, 0, 90));
            }
        }
        grid[endIndex][grid[0].elements.Length - 1].setCurrentChildIndex(7);   // Staright
    }
    #endregion

    /// <summary>
    /// Answers the question opened by GridElementClicked. Further set clicks are blocked at once,
    /// so one question gets one answer. A right answer keeps grid clicks blocked until
    /// GoodEffectDone; a wrong one reopens the grid at once.
    /// </summary>
    private void SetClickableClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.MouseDown && canClick && canClickSetWordPart) {
            canClickSetWordPart = false;
            // The right target is the one whose name equals the GameObject name of the chosen
            // word's part sequence in the chosen set.
            if (target.name == setWordParts[currentSet].elements[currentSetWord].name) {
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                // Hides the first child of the shown word part while the effect plays;
                // GoodEffectDone shows it again.
                setWordParts[currentSet].elements[currentSetWord].CurrentChild.transform.GetChild(0).gameObject.
                    SetActive(false);
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity).
                   ParticleSystemDone += GoodEffectDone;
            } else {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                box.SetActive(false);
                canClickElement = true;
                // The cell keeps its click handler, so a wrongly answered cell can be picked again
                // for a new question.
                elementSelected = null;

                // The game is lost when decreaseLifes returns 0.
                if (lifeHUD.decreaseLifes() == 0) {
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }
    /// <summary>
    /// Runs when the good-click particle effect finishes. The answered cell loses its click handler
    /// and its last child is hidden, so it cannot be asked again. Only road cells shrink
    /// goodPathElements; once it is empty every road cell has been answered and the ants set off.
    /// </summary>
    private void GoodEffectDone(ParticleSystemEvent target) {
        box.SetActive(false);
        setWordParts[currentSet].elements[currentSetWord].CurrentChild.transform.GetChild(0).gameObject.
                    SetActive(true);
        if (elementSelected != null) {
            elementSelected.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= GridElementClicked;
            elementSelected.transform.GetChild(elementSelected.transform.childCount - 1).gameObject.SetActive(false);
            if (goodPathElements.Contains(elementSelected)) {
                goodPathElements.Remove(elementSelected);
            }
            elementSelected = null;
        }

        if (goodPathElements.Count == 0) {
            canClick = false;
            Debug.Log("PATH FOUND, START ANIMATE ANTS");
            StartCoroutine(AnimateAnts());
        }
        else {
            canClickElement = true;
        }
    }
    /// <summary>
    /// Starts each ant on the full stored route, one every antMoveSpeed seconds, so antControllers
    /// must be at least as long as ants. Example: 3 ants, antMoveSpeed 0.5 and 6 positions give 1.5
    /// s of staggered starts, then a 0.5 × 6 + 0.5 = 3.5 s wait before EndGame.
    /// </summary>
    private IEnumerator AnimateAnts() {
        for(int i = 0; i < ants.Length; i++) {
            antControllers[i].MoveAnt(goodElementPositions);
            yield return new WaitForSeconds(antMoveSpeed);
        }
        yield return new WaitForSeconds(antMoveSpeed *goodElementPositions.Count + antMoveSpeed);
        EndGame();
    }
    private void EndGame() {
        Debug.Log("END GAME GOOD");
        // A win sets full score for the current scene, then calls die(1).
        ScoreKeeper.getInstance().
            setScore(Navigator.getInstance().currentScene, 100);
        die(1);
    }

    #region UI INPUT
    // Grid element clicked
    private void GridElementClicked(ObjectSequence target, MouseEventType type) {
        // Opens a question for the clicked cell and locks the grid until that question is
        // answered.
        if(type == MouseEventType.MouseDown && canClick && canClickElement) {
            canClickElement = false;
            elementSelected = target.gameObject;

            //make random set chosen
            if(!rndSet.randomRule.hasNumbersLeft()) {
                rndSet.randomRule.Reset();
            }
            currentSet = rndSet.getRandom(false);
            // The set's sprite and its word sprite share the set index.
            sets.setCurrentChildIndex(currentSet);
            setWords.setCurrentChildIndex(currentSet);

            string usedName = "";
            int count = 0;
            // Draws a word and a word part until their combined child names have not been asked
            // before. After 10000 tries the last draw is used anyway, and it is still recorded.
            do {
                //random word from current set
                if(!rndSetWord.randomRule.hasNumbersLeft()) {
                    rndSetWord.randomRule.Reset();
                }
                currentSetWord = rndSetWord.getRandom(false);
                setWordSequences[currentSet].setCurrentChildIndex(currentSetWord);
                //random word part from current word
                if(!rndSetWordPart.randomRule.hasNumbersLeft()) {
                    rndSetWordPart.randomRule.Reset();
                }
                currentSetWordPart = rndSetWordPart.getRandom(false);
                setWordParts[currentSet].elements[currentSetWord].setCurrentChildIndex(currentSetWordPart);
                count++;
                usedName = setWordSequences[currentSet].CurrentChild.name + setWordParts[currentSet].elements[currentSetWord].CurrentChild.name;
            } while(usedWords.Contains(usedName) && count < 10000);
            usedWords.Add(usedName);
            if(count >= 10000) {
                Debug.Log("FORCE QUITED LOOP");
            }
            sManager.Play(clickFXClip);
            box.SetActive(true);
            // From here the set clickables react, until the answer comes.
            canClickSetWordPart = true;
        }
    }
    #endregion

    //Putq
    private void putQ() {
        // canClickSetWordPart stays false, so set clicks do nothing until a cell is chosen.
        canClick = true;
        canClickElement = true;
    }
}
