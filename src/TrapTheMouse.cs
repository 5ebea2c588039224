/*
 * Plays one board on a grid whose columns are offset by parity, where the player blocks cells to
 * keep a mouse from reaching the edge. A cell is open while its sprite's child index is non-zero
 * and blocked at 0. Each click blocks one cell, after which the mouse either escapes from an edge
 * cell, is found enclosed by a flood fill over each CellController's neighbours, or steps to an
 * open adjacent cell chosen by its current heading. Clicking is off while the mouse moves and
 * comes back on when the step tween ends. The outcome goes out through TrapTheMouseLevelDone, and
 * sounds are requested through DoSound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using EduUtils;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Common;
using EduUtils.Sound;
using DG.Tweening;

public class TrapTheMouse : MonoBehaviour {
    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner poofEffectPrefab;

    /// <summary>
    /// Columns of cells indexed [x][y]; every column is taken to be as long as column 0.
    /// </summary>
    public MultiDimensionalSpriteArray[] grid;
    public Transform mouse;
    public Animator mouseAnimator;

    public float timeCalcSpeed = 0.1f;
    public float mouseMoveSpeed = 0.5f;

    public bool canClick = false;

    Randomizer rndHex;

    /// <summary>
    /// Grid indices of the cell the mouse is parented to.
    /// </summary>
    int mouseX;
    int mouseY;
    /// <summary>
    /// Heading the mouse tries first; it is redrawn at random when no cell that way is open.
    /// </summary>
    int mouseDirection; // 0 = left 1 = up 2 = right 3 = down

    /// <summary>
    /// Raised with 1 when the mouse is trapped and with 0 when it escapes.
    /// </summary>
    public event UnityAction<int> TrapTheMouseLevelDone;
    /// <summary>
    /// Sound request codes: 0 on escape, 1 on trap, 2 on each click.
    /// </summary>
    public event UnityAction<int> DoSound;

    void Start() {
        rndHex = new Randomizer(1, grid[0].elements[0].children.Length-1, false);

        for (int i = 0; i < grid.Length; i++) {
            for (int j = 0; j < grid[i].elements.Length; j++) {
                // Cells starting at index 0 are pre-blocked, so they keep that sprite and get no
                // click handler; open cells get a sprite from rndHex, whose rule is reset once it
                // runs out.
                if (grid[i].elements[j].CurrentChildIndex != 0) {
                    if (!rndHex.randomRule.hasNumbersLeft()) {
                        rndHex.randomRule.Reset();
                    }
                    grid[i].elements[j].setCurrentChildIndex(rndHex.getRandom(false));

                    SequenceMouseEvent mouseEvent = grid[i].elements[j].gameObject.GetOrAddComponent<SequenceMouseEvent>();
                    mouseEvent.MouseEvent += CellClicked;
                }
            }
        }

        // The start cell is read from the mouse's parent name split on underscores: a name whose
        // second and third parts are 3 and 4 gives x 3 and y 4.
        string[] nameParts = mouse.parent.name.Split('_');
        mouseX = Int32.Parse(nameParts[1]);
        mouseY = Int32.Parse(nameParts[2]);

        mouseDirection = UnityEngine.Random.Range(0, 4);

        putQ();
    }

    /// <summary>
    /// Ignores clicks while the mouse is moving and clicks on the mouse's own cell.
    /// </summary>
    void CellClicked(ObjectSequence target, MouseEventType type) {
        if (type != MouseEventType.CLICK
            || !canClick
            || mouse.parent.gameObject == target.gameObject) {
            return;
        }

        if (DoSound != null) {
            DoSound(2);
        }

        canClick = false;

        SequenceMouseEvent mouseEvent = target.gameObject.GetComponent<SequenceMouseEvent>();
        // Unsubscribing keeps a blocked cell from being clicked again.
        mouseEvent.MouseEvent -= CellClicked;

        Instantiate(poofEffectPrefab, target.transform.position,
        Quaternion.identity);

        // Child index 0 marks the cell as blocked for every later check.
        target.setCurrentChildIndex(0);

        MouseMove();
    }

    bool IsMouseTrapped() {
        int leftX, leftY;

        if (mouseX%2 == 0) {
            leftY = mouseY-1;
            leftX = mouseY;
        } else {
            leftY = mouseY;
            leftX = mouseY+1;
        }

        if (mouseX-1 >= 0) {
            if (leftY >= 0
                && grid[mouseX-1][leftY].CurrentChildIndex != 0) {
                    
                    return false;
            }
            if (leftX >= 0
                && grid[mouseX-1][leftX].CurrentChildIndex != 0) {
                
                return false;
            }
        }

        if (mouseX+1 < grid.Length) {
            if (leftY < grid[0].elements.Length
                && grid[mouseX+1][leftY].CurrentChildIndex != 0) {

                return false;
            }
            if (leftX < grid[0].elements.Length
                && grid[mouseX+1][leftX].CurrentChildIndex != 0) {

                return false;
            }
        }
        
        if (mouseY-1 >= 0
            && grid[mouseX][mouseY-1].CurrentChildIndex != 0) {

            return false;
        }
       
        if (mouseY+1 < grid[0].elements.Length
            && grid[mouseX][mouseY+1].CurrentChildIndex != 0) {

            return false;
        }

        return true;
    }

    /// <summary>
    /// Enclosed means no edge cell can be reached from the mouse through open cells.
    /// </summary>
    bool IsMouseEnclosed() {
        List<ObjectSequence> usedCells = new List<ObjectSequence>();
        
        int exitCount = 0;

        ObjectSequence currentCell = grid[mouseX][mouseY];

        CheckMouseTrapped(currentCell, usedCells, ref exitCount);

        return exitCount == 0;
    }

    /// <summary>
    /// Depth-first flood fill: records each visited cell, adds one to exitCount if it lies on any
    /// grid edge, and recurses into unvisited open neighbours, so blocked cells stop the walk.
    /// Recursion depth can reach the number of open cells.
    /// </summary>
    void CheckMouseTrapped(ObjectSequence currentCell, List<ObjectSequence> usedCells, ref int exitCount) {
        CellController controller = currentCell.gameObject.GetComponent<CellController>();
        GridPoint currentPoint = controller.position;

        if (currentPoint.x == 0
            || currentPoint.x == grid.Length - 1
            || currentPoint.y == 0
            || currentPoint.y == grid[0].elements.Length - 1) {
            exitCount++;
        }

        usedCells.Add(currentCell);

        foreach (var neighbour in controller.neighbours) {
            if (!usedCells.Contains(neighbour)
                && neighbour.CurrentChildIndex != 0) {
                CheckMouseTrapped(neighbour, usedCells, ref exitCount);
            }
        }
    }

    /// <summary>
    /// Returns an exit code when the mouse already sits on an edge: 0 for column 0, 2 for the last
    /// column, 3 for y 0 and 1 for the last y, or -1 when inside. The code picks MouseEscaped's
    /// exit direction.
    /// </summary>
    int CanMouseEscape() {
        if (mouseX == 0) {
            return 0;
        }
        if (mouseX == grid.Length-1) {
            return 2;
        }
        if (mouseY == 0) {
            return 3;
        }
        if (mouseY == grid[0].elements.Length-1) {
            return 1;
        }

        return -1;
    }

    /// <summary>
    /// The escape check comes first, so by the switch the mouse is never on an edge and every index
    /// plus or minus one used below stays inside the grid.
    /// </summary>
    void MouseMove() {
        int escapeDirection = CanMouseEscape();

        if (escapeDirection != -1) {
            StartCoroutine(MouseEscaped(escapeDirection));
            return;
        }

        if (IsMouseEnclosed()) {
            MouseTrapped();
            return;
        }

        // Each heading tries its straight cell, then one or two neighbours whose y depends on
        // column parity; if none is open, a different heading is drawn and MouseMove runs again.
        int leftOrUpY;
        switch(mouseDirection) {
            case 0:
                if (mouseX%2 == 0) {
                    leftOrUpY = mouseY-1;
                } else {
                    leftOrUpY = mouseY+1;
                }

                // Heading 0 moves to column x-1, trying the same y first and then the
                // parity-offset y.
                if (grid[mouseX-1][mouseY].CurrentChildIndex != 0) {
                    MoveMouse(mouseX-1, mouseY);
                    return;
                } else if (grid[mouseX-1][leftOrUpY].CurrentChildIndex != 0) {
                     MoveMouse(mouseX-1, leftOrUpY);
                    return;
                } else {
                    do {
                        mouseDirection = UnityEngine.Random.Range(0, 4);
                    } while (mouseDirection == 0);

                    MouseMove();
                }

                break;
            case 1:
                if (mouseX%2 == 0) {
                    leftOrUpY = mouseY;
                } else {
                    leftOrUpY = mouseY+1;
                }

                // Heading 1 tries y+1 first, then the offset cells in the columns on either side,
                // with a coin flip choosing which side is tried first.
                if (grid[mouseX][mouseY+1].CurrentChildIndex != 0) {
                    MoveMouse(mouseX, mouseY+1);
                    return;
                }

                if (UnityEngine.Random.Range(0, 2) == 0) {
                    if (grid[mouseX-1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX-1, leftOrUpY);
                        return;
                    } else if (grid[mouseX+1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX+1, leftOrUpY);
                        return;
                    } else {
                        do {
                            mouseDirection = UnityEngine.Random.Range(0, 4);
                        } while (mouseDirection == 1);

                        MouseMove();
                    }
                } else {
                    if (grid[mouseX+1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX+1, leftOrUpY);
                        return;
                    } else if (grid[mouseX-1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX-1, leftOrUpY);
                        return;
                    } else {
                        do {
                            mouseDirection = UnityEngine.Random.Range(0, 4);
                        } while (mouseDirection == 1);

                        MouseMove();
                    }
                }
                break;
            case 2:
                if (mouseX%2 == 0) {
                    leftOrUpY = mouseY-1;
                } else {
                    leftOrUpY = mouseY+1;
                }

                // Heading 2 mirrors heading 0 toward column x+1.
                if (grid[mouseX+1][mouseY].CurrentChildIndex != 0) {
                    MoveMouse(mouseX+1, mouseY);
                    return;
                } else if (grid[mouseX+1][leftOrUpY].CurrentChildIndex != 0) {
                     MoveMouse(mouseX+1, leftOrUpY);
                    return;
                } else {
                    do {
                        mouseDirection = UnityEngine.Random.Range(0, 4);
                    } while (mouseDirection == 2);

                    MouseMove();
                }

                break;
            case 3:
                if (mouseX%2 == 0) {
                    leftOrUpY = mouseY-1;
                } else {
                    leftOrUpY = mouseY;
                }

                // Heading 3 tries y-1 first, then the offset cells in the adjacent columns as
                // heading 1 does.
                if (grid[mouseX][mouseY-1].CurrentChildIndex != 0) {
                    MoveMouse(mouseX, mouseY-1);
                    return;
                }
                
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    if (grid[mouseX-1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX-1, leftOrUpY);
                        return;
                    } else if (grid[mouseX+1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX+1, leftOrUpY);
                        return;
                    } else {
                        do {
                            mouseDirection = UnityEngine.Random.Range(0, 4);
                        } while (mouseDirection == 3);

                        MouseMove();
                    }
                } else {
                    if (grid[mouseX+1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX+1, leftOrUpY);
                        return;
                    } else if (grid[mouseX-1][leftOrUpY].CurrentChildIndex != 0) {
                        MoveMouse(mouseX-1, leftOrUpY);
                        return;
                    } else {
                        do {
                            mouseDirection = UnityEngine.Random.Range(0, 4);
                        } while (mouseDirection == 3);

                        MouseMove();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Reparents the mouse to the new cell and tweens its local position to the cell centre;
    /// clicking is allowed again only when the tween ends.
    /// </summary>
    void MoveMouse(int newX, int newY) {
        mouseX = newX;
        mouseY = newY;
        mouse.parent = grid[newX][newY].transform;
        mouse.LookAt2D(grid[newX][newY].transform);

        // The rotation is taken before the tween, while the mouse's world position is still at the
        // old cell, so it faces along the step.
        RotateMouse(grid[newX][newY].transform.position);

        mouse.DOLocalMove(Vector3.zero, mouseMoveSpeed)
        .SetEase(Ease.Linear)
        .OnComplete(() => canClick = true);
    }

    void RotateMouse(Vector3 targetPosition) {
        Vector3 vectorToTarget = targetPosition - mouse.transform.position;
        // Atan2 gives the angle from +x, and subtracting 90 turns the sprite's up axis toward the
        // target: a target straight to the right gives -90 degrees.
        Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90, Vector3.forward);
        mouse.transform.rotation = q;
    }


    /// <summary>
    /// The mouse plays its happy animation for 2 s, is unparented so it moves in world space, then
    /// tweens 3 units out by escape code (0 +y, 1 +x, 2 -y, 3 -x) and reports a loss.
    /// </summary>
    IEnumerator MouseEscaped(int dir) {
        mouse.transform.rotation = Quaternion.identity;
        mouseAnimator.enabled = true;

        if (DoSound != null) {
            DoSound(0);
        }

        mouseAnimator.Play("happy", 0);
        yield return new WaitForSeconds(2f);
        mouseAnimator.Play("move", 0);

        mouse.parent = null;
        Vector3 exitPosition;

        switch (dir) {
            case 0:
                exitPosition = new Vector3(mouse.transform.position.x, mouse.transform.position.y + 3, 0);
            break;
            case 1:
                exitPosition = new Vector3(mouse.transform.position.x + 3, mouse.transform.position.y, 0);
            break;
            case 2:
                exitPosition = new Vector3(mouse.transform.position.x, mouse.transform.position.y - 3, 0);
            break;
            case 3:
                exitPosition = new Vector3(mouse.transform.position.x - 3, mouse.transform.position.y, 0);
            break;
            default:
                exitPosition = new Vector3(mouse.transform.position.x, mouse.transform.position.y + 3, 0);
            break;
        }

        RotateMouse(exitPosition);

        mouse.DOMove(exitPosition, mouseMoveSpeed)
        .SetEase(Ease.Linear)
        .OnComplete(() => EndGameBad());
    }

    /// <summary>
    /// Plays the trapped animation and a success effect; the level reports 1 only after the effect
    /// finishes.
    /// </summary>
    void MouseTrapped() {
        mouse.transform.rotation = Quaternion.identity;
        mouseAnimator.enabled = true;

        mouseAnimator.Play("trapped", 0);

        Debug.Log("MOUSE TRAPPED");

        if (DoSound != null) {
            DoSound(1);
        }

        ParticleSystemCleaner fx = Instantiate(goodEffectPrefab, mouse.transform.position,
            Quaternion.identity);

        fx.ParticleSystemDone += EndGameGood;
    }

    void EndGameGood(ParticleSystemEvent target) {
        if (TrapTheMouseLevelDone != null) {
            TrapTheMouseLevelDone(1);
        }
    }

    void EndGameBad() {
        if (TrapTheMouseLevelDone != null) {
            TrapTheMouseLevelDone(0);
        }
    }

    /// <summary>
    /// Only enables clicking; called once at the end of Start.
    /// </summary>
    void putQ() {
        canClick = true;
    }
}
