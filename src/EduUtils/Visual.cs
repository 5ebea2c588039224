using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows one of its children and hides the others.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        public GameObject[] children;
        /// <summary>
        /// Set by the scene; public so that it survives Instantiate.
        /// </summary>
        public int currentChildIndex;

        public uint CurrentChildIndex
        {
            get
            {
                return (uint)currentChildIndex;
            }
        }

        public GameObject CurrentChild
        {
            get
            {
                fill();
                return children[currentChildIndex];
            }
        }

        void Awake()
        {
            show();
        }

        public void setCurrentChildIndex(int index)
        {
            currentChildIndex = index;
            show();
        }

        // With no children given, the direct children in order.
        void fill()
        {
            if (children != null && children.Length > 0)
            {
                return;
            }
            children = new GameObject[transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = transform.GetChild(i).gameObject;
            }
        }

        void show()
        {
            fill();
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == currentChildIndex);
            }
        }
    }

    [Serializable]
    public class MultiDimensionalSpriteArray
    {
        public ObjectSequence[] elements;

        public ObjectSequence this[int j]
        {
            get
            {
                return elements[j];
            }
        }
    }

    [Serializable]
    public class MultiDimensionalGameObjectArray
    {
        public GameObject[] elements;

        public GameObject this[int j]
        {
            get
            {
                return elements[j];
            }
        }
    }

    /// <summary>
    /// Move times at a fixed speed: time seconds per distance units.
    /// </summary>
    public class TimeCalculator
    {
        float distance, time;

        public TimeCalculator(float distance, float time)
        {
            this.distance = distance;
            this.time = time;
        }

        public float calcTime(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b) / distance * time;
        }
    }

    public class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticleSystemDoneDelegate(ParticleSystemEvent target);
        public event ParticleSystemDoneDelegate ParticleSystemDone;

        protected void raiseDone()
        {
            if (ParticleSystemDone != null)
            {
                ParticleSystemDone(this);
            }
        }
    }

    /// <summary>
    /// An effect instance: maxLifeTime seconds after it starts it reports done and removes itself.
    /// </summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        public float maxLifeTime = 2f;

        void Start()
        {
            Invoke("cleanUp", maxLifeTime);
        }

        void cleanUp()
        {
            raiseDone();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A grid of cells, row by row.
    /// </summary>
    public class GridRep : MonoBehaviour
    {
        public MultiDimensionalGameObjectArray[] cells;

        public int Length
        {
            get
            {
                return cells.Length;
            }
        }

        public int rows
        {
            get
            {
                return cells.Length;
            }
        }

        public int cols
        {
            get
            {
                return cells.Length > 0 ? cells[0].elements.Length : 0;
            }
        }

        public MultiDimensionalGameObjectArray this[int i]
        {
            get
            {
                return cells[i];
            }
        }

        /// <summary>
        /// Row and column of the cell, or null if it is not in the grid.
        /// </summary>
        public GridPoint getPositionOfDirectChild(GameObject cell)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                int j = Array.IndexOf(cells[i].elements, cell);
                if (j >= 0)
                {
                    return new GridPoint(i, j);
                }
            }
            return null;
        }

        /// <summary>
        /// The cells above, below, left and right that lie inside the grid.
        /// </summary>
        public GridPoint[] getNeighbors(GridPoint p)
        {
            List<GridPoint> result = new List<GridPoint>();
            int[] dx = { -1, 1, 0, 0 }, dy = { 0, 0, -1, 1 };
            for (int k = 0; k < 4; k++)
            {
                int x = p.x + dx[k], y = p.y + dy[k];
                if (x >= 0 && x < cells.Length && y >= 0 && y < cells[x].elements.Length)
                {
                    result.Add(new GridPoint(x, y));
                }
            }
            return result.ToArray();
        }
    }
}
