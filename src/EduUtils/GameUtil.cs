using System;
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Draws numbers min..max (both included) without repeats until Reset.
    /// </summary>
    public class Randomizer
    {
        public RandomRule randomRule;
        bool autoReset;

        /// <summary>
        /// Indexes of the array's items.
        /// </summary>
        public Randomizer(Array items, bool autoReset = true) : this(0, items.Length - 1, autoReset)
        {
        }

        public Randomizer(int min, int max, bool autoReset)
        {
            randomRule = new RandomRule(min, max);
            this.autoReset = autoReset;
        }

        public int Min
        {
            get
            {
                return randomRule.min;
            }
        }

        public int Max
        {
            get
            {
                return randomRule.max;
            }
        }

        public int getRandom()
        {
            return getRandom(autoReset);
        }

        /// <summary>
        /// A number not drawn since the last Reset; with none left it resets first if autoReset, else gives -1.
        /// </summary>
        public int getRandom(bool autoReset)
        {
            if (!randomRule.hasNumbersLeft() && autoReset)
            {
                randomRule.Reset();
            }
            return randomRule.draw();
        }
    }

    /// <summary>
    /// The numbers a Randomizer has drawn (blocked), in the order drawn.
    /// </summary>
    public class RandomRule
    {
        public readonly int min, max;
        List<int> blocks = new List<int>();

        public RandomRule(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public int getNumbersLeft()
        {
            return Math.Max(0, max - min + 1 - blocks.Count);
        }

        public bool hasNumbersLeft()
        {
            return getNumbersLeft() > 0;
        }

        public void Reset()
        {
            blocks.Clear();
        }

        public int getLastBlock()
        {
            return blocks.Count > 0 ? blocks[blocks.Count - 1] : -1;
        }

        public void removeBlock(int number)
        {
            blocks.Remove(number);
        }

        internal int draw()
        {
            List<int> free = new List<int>();
            for (int i = min; i <= max; i++)
            {
                if (!blocks.Contains(i))
                {
                    free.Add(i);
                }
            }
            if (free.Count == 0)
            {
                return -1;
            }
            int n = free[UnityEngine.Random.Range(0, free.Count)];
            blocks.Add(n);
            return n;
        }
    }

    /// <summary>
    /// A cell of a grid: row x, column y. Equal when both match.
    /// </summary>
    [Serializable]
    public class GridPoint
    {
        public int x, y;

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object o)
        {
            GridPoint p = o as GridPoint;
            return !ReferenceEquals(p, null) && p.x == x && p.y == y;
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }
    }

    public static class LaunchExtensions
    {
        /// <summary>
        /// Pushes the object's Rigidbody2D along from->to with the given force.
        /// </summary>
        public static void launchObj(this GameObject go, Vector3 from, Vector3 to, float force)
        {
            go.GetComponent<Rigidbody2D>().AddForce((to - from).normalized * force);
        }
    }
}
