/*
 * Moves hoverTransform onto this object's starting position while the pointer is over it, and to
 * the fixed point (5, -10, 0) when it leaves.
 */
using UnityEngine;

public class PictureController : MonoBehaviour
{
    public Transform hoverTransform;
    Vector3 thisTransformPosition;

    void Start()
    {
        thisTransformPosition = transform.position;
    }
    void OnMouseEnter()
    {
        hoverTransform.position = thisTransformPosition;
    }
    void OnMouseExit()
    {
        hoverTransform.position = new Vector3(5, -10, 0);
    }
}
