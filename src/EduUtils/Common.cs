using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Common
{
    /// <summary>
    /// Sits on the main camera.
    /// </summary>
    public class EDUCam : MonoBehaviour
    {
        public static EDUCam Instance;
        public Camera attachedCamera;

        /// <summary>
        /// The mouse position in screen pixels.
        /// </summary>
        public Vector3 mousePosition
        {
            get
            {
                return Input.mousePosition;
            }
        }

        void Awake()
        {
            Instance = this;
            if (attachedCamera == null)
            {
                attachedCamera = GetComponent<Camera>();
            }
        }
    }

    public static class ArrayUtils
    {
        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void randomizeList(ref List<int> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                int t = list[i];
                list[i] = list[j];
                list[j] = t;
            }
        }
    }
}
