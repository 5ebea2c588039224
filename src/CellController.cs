/*
 * Finds this cell's own grid indices and collects every other cell lying within neighbourDistance
 * world units, reading the grid from the TrapTheMouse on its parent; the mouse game's flood fill
 * walks these neighbour lists.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using EduUtils.GameUtil;

public class CellController : MonoBehaviour {
    public GridPoint position;
    public float neighbourDistance = 1.48f;
    public List<ObjectSequence> neighbours = new List<ObjectSequence>();

    MultiDimensionalSpriteArray[] grid;

    void Start() {
        neighbours = new List<ObjectSequence>();
        grid = transform.parent.gameObject.GetComponent<TrapTheMouse>().grid;

        for (int i = 0; i < grid.Length; i++) {
            for (int j = 0; j < grid[i].elements.Length; j++) {
                if (grid[i][j].gameObject == gameObject) {
                    position = new GridPoint(i, j);
                } else if (Vector3.Distance(grid[i][j].transform.position, transform.position) <= neighbourDistance) {
                    neighbours.Add(grid[i][j]);
                }
            }
        }
    }
}
