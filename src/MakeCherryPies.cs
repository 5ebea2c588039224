using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MakeCherryPies : MonoBehaviour {
    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner puffEffectPrefab;
    public ParticleSystemCleaner endEffectPrefab;
    public event UnityEngine.Events.UnityAction MakeCherryPiesLevelDone;
    public GridRep grid;
    public ObjectSequence rightObject;
    public ObjectSequence[] sideObjects;
    public GameObject fruitObjectPrefab;
    public GameObject thickPrefab;
    public bool canClick;
    TimeCalculator timeCalc;
    int nrOfPiesDone;
    [HideInInspector]
    public List<GameObject> thicks;
    bool isEnd = false;

    public event UnityEngine.Events.UnityAction<int> DoSound;
    public event UnityEngine.Events.UnityAction<int> EndGame;

    // Use this for initialization
    void Start () {

        for(int i = 0; i < grid.Length; ++i)
        {
            for(int j = 0; j < grid[i].elements.Length; ++j)
            {
                //add click events for every grid element (they are cells not the icons)
                grid[i][j].GetOrAddComponent<MouseEventSystem>().MouseEvent += GridCellClicked;
            }
        }

        nrOfPiesDone = 0;
        thicks = new List<GameObject>();
        putQ();

    }

    private void GridCellClicked(GameObject target, MouseEventType type)
    {

        //if its already clicked return

        if (!canClick)
        {
            return;
        }

        if (type != MouseEventType.MouseDown)
        {
            return;
        }
        //check if this cell is a different fruit for three or destroyer, don't allow it

        if (target.GetComponent<ObjectSequence>().CurrentChildIndex == 2)
        {
            return;
        }

        //check if the cell contains 4 childs
        if (target.transform.childCount > 3)
        {
            return;
        }

        // Clicks are blocked until putQ runs again after the placement or merge is handled.
        canClick = false;
        if (DoSound != null)
        {
            DoSound(0);
        }
        //get the index of the grid cell object that was clicked
        GridPoint currentPosInGrid = grid.getPositionOfDirectChild(target);
        //put particle and current stuff there on the respective child of the fruit cell
        GameObject currentFruit =Instantiate(fruitObjectPrefab, target.transform.position, Quaternion.identity);
        currentFruit.transform.parent = target.transform;
        // The new fruit takes the type currently shown in rightObject.
        currentFruit.GetComponent<ObjectSequence>().setCurrentChildIndex((int)rightObject.CurrentChildIndex);

        Instantiate(puffEffectPrefab, target.transform.position, Quaternion.identity);
            //vfx for puffy
        CheckIfTwoOtherNearby(currentPosInGrid, rightObject.CurrentChildIndex);

    }
    //grid:
    //If a cell is clicked, get the child index of current child in the icon sequence.
    //get all neighbors in 4 directions
    //get all cells that have icon sequence and equal index as current (also check if neighbors are init with fruits, the ones that arent must not be checked)
    //check if its count>=3
    //if true
    //level is done
    private void CheckIfTwoOtherNearby(GridPoint currentPosition, uint rightObjectIndex)
    {
        // An index past the last type means there is nothing further to merge, so a new turn
        // starts.
        if (rightObjectIndex >= rightObject.children.Length)
        {
            putQ();
            return;
        }

        //on spots now, the rightobject content is compared with something else and its count must be >=3, else return
        List<GridPoint> group = new List<GridPoint>();
        group.Add(currentPosition);

        // The group starts with the clicked cell and includes every orthogonally connected cell of
        // the same type.
        List<GridPoint> points = getGoodNeighbors(grid.getNeighbors(currentPosition), rightObjectIndex, group);
        if (points.Count < 3)
        {
            //IS END?
            if (IsGridFull())
            {
                StopAllCoroutines();
                if (EndGame != null)
                {
                    EndGame(0);
                }
            }
            else
            {
                Debug.Log("no good group yet!");
                putQ();
                return;
            }
        }
        else
        {
            Debug.Log("Good group found!");
            //do a good match
            StartCoroutine(doGoodMatch(points));

        }

        


    }

    private bool IsGridFull()
    {
        bool isDone = true;
        // The break leaves only the inner loop, so the result is still right, just checked in more
        // rows.
        for(int i = 0; i < grid.rows; ++i)
        {
            for(int j = 0; j < grid.cols; ++j)
            {
                //yup, fruit is put
                if (grid[i][j].transform.childCount < 4)
                {
                    //there is one cell yet empty, its not game over
                    isDone = false;
                    break;
                }
            }
        }

        return isDone;
    }
    /*
     First, move all the stuff to the specific cell of origin with animation
     Destroy child object
     Check if good level is reached
     if not, back 2q.
     */
    private IEnumerator doGoodMatch(List<GridPoint> group)
    {
        //moving
        Transform origin = grid[group[0].x][group[0].y].transform;
        for (int i = 1; i < group.Count; ++i)
        {
            GridPoint point = group[i];
            // Group entries after the first slide their fruit into the origin cell, the one that
            // was clicked.
            grid[point.x][point.y].transform.GetChild(3).DOMove(origin.position, 0.5f);
        }
        yield return new WaitForSeconds(0.6f);
        //destroying the remaining
        for (int i = 1; i < group.Count; ++i)
        {
            if (grid[group[i].x][group[i].y].transform.childCount > 3)
            {
                Destroy(grid[group[i].x][group[i].y].transform.GetChild(3).gameObject);
            }
        }
        //update sprite
        ObjectSequence objSeq = origin.GetChild(3).gameObject.GetComponent<ObjectSequence>();

        if (DoSound != null)
        {
            DoSound(1);
        }
        Instantiate(goodEffectPrefab, origin.position, Quaternion.identity);
        //vfx for puffy

        int currentSpriteIndex = (int)objSeq.CurrentChildIndex;
        // Merging raises the origin fruit by one stage; reaching the second to last child means a
        // finished pie, since the last child is a dummy.
        if (++currentSpriteIndex >= objSeq.children.Length - 1/*last one is a dummy*/)
        {
            objSeq.setCurrentChildIndex(currentSpriteIndex);

            GameObject tick = Instantiate(thickPrefab, sideObjects[nrOfPiesDone].transform.position, Quaternion.identity);
            thicks.Add(tick);
            // One tick per pie goes on the side slots; when every slot is ticked the level ends
            // after the end effect finishes.
            if (++nrOfPiesDone >= sideObjects.Length)
            {
                isEnd = true;
                Debug.Log("END LEVEL GOOD");
                if (DoSound != null)
                {
                    DoSound(1);
                }
                ParticleSystemCleaner effect = Instantiate(endEffectPrefab, Vector3.zero, Quaternion.identity);
                effect.ParticleSystemDone += EndLevel;
            }
        }
        else
        {
            objSeq.setCurrentChildIndex(currentSpriteIndex);
        }

        yield return new WaitForSeconds(0.8f);
        //do another que
        putQ(group[0], (uint)currentSpriteIndex);


    }

    private void EndLevel(ParticleSystemEvent target)
    {
        if (MakeCherryPiesLevelDone != null)
        {
            MakeCherryPiesLevelDone();
        }
    }


    private List<GridPoint> getGoodNeighbors(GridPoint[] neighbors, uint typeToCheck, List<GridPoint> alreadyKnown)
    {
        // This adds to alreadyKnown itself, so the caller's list and the returned list are the
        // same object.
        List<GridPoint> points = alreadyKnown;
        //its usually 3-4 never more
        foreach (var point in neighbors)
        {
            //get the c ell
            Transform cell = grid[point.x][point.y].transform;
            //if there are already 4 children this is a fruit(childCount 0 is background, 4 is fruit)
            if (cell.childCount >= 4 && !points.Contains(point))
            {
                //get the type of the sequence (neighb)
                ObjectSequence objSeq = cell.GetChild(3).gameObject.GetComponent<ObjectSequence>();
                //if its equal, add to points and recursively continue
                if (objSeq != null && objSeq.CurrentChildIndex == typeToCheck)
                {
                    points.Add(point);
                    getGoodNeighbors(grid.getNeighbors(point), typeToCheck, points);
                }
            }
        }
        return points;
    }

    //--- QUe for samples
    private void putQ(GridPoint currentPosition = null, uint currentSpriteIndex=0)
    {
        if (isEnd)
        {
            return;
        }
        if (currentPosition != null)
        {
            CheckIfTwoOtherNearby(currentPosition, currentSpriteIndex);
            return;
        }
        // randomize the fruit type that appears in the cell and allow click interraction         
        float roll = Random.value;
        // The odds are 70% type 0, 20% type 1 and 10% type 2.
        if (roll < 0.7f)
        {
            //regular type

            rightObject.setCurrentChildIndex(0);
       
        }else if (roll >= 0.7f && roll < 0.9f)
        {
            rightObject.setCurrentChildIndex(1);
        }
        else
        {
            rightObject.setCurrentChildIndex(2);
        }

        canClick = true;
    }

}
