using UnityEngine;

using DG.Tweening;

using EduUtils.Common;
using EduUtils.Events;

/// <summary>
/// Player controlled by dragging from an owned shroom to a connected one; release over the target
/// sends bugs.
/// </summary>
public class PhageHumanPlayer : PhagePlayer
{
    // Prefab for supporting little arrow (the line) that shows the connection between a being dragged until the drag event is released.
    public GameObject arrowPrefab;

    // Tells if the player is dragging an arrow with the left mouse button
    private bool isDrawing;

    // Current arrow instance that is being dragged
    private GameObject currentArrow;

    // Max length of the drag arrow (the furthest connected shroom from the origin)
    private float maxDistance;

    // Keeps track of where the drag is starting from...
    private PhageShroom originShroom;

    // On shroom instantiation we want to tag it with a listener that we will trigger upon mouse down so that we can begin drag.
    public override void addShroom(PhageShroom shroom)
    {
        base.addShroom(shroom);

        // Add mouse box collider for the parent object (just the shroom) and reference object for player callback
        shroom.getMouseTarget().GetOrAddComponent<MouseEventSystem>().MouseEvent += shroomMouseEvent;
    }

    // Ew! Remove shroom also needs to un-register a shroom to get rid of it properly. Triggered by physics when bugs go from the player into another shroom
    public override void removeShroom(PhageShroom shroom)
    {
        // Unsubscribes before the base removal, otherwise a captured shroom would still start
        // drags for this player.
        var mouseEventObject = shroom.getMouseTarget().GetComponent<MouseEventSystem>();
        if (mouseEventObject != null)
        {
            mouseEventObject.MouseEvent -= shroomMouseEvent;
        }

        base.removeShroom(shroom);
    }

    // Get the position for the tip of the arrow that we are using for dragging
    private Vector3 getMousePosition()
    {
        Vector3 mousePos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(EDUCam.Instance.mousePosition);
        mousePos.z = 0;
        return mousePos;
    }

    private void shroomMouseEvent(GameObject target, MouseEventType type)
    {
        if (!canMove)
        {
            return;
        }
        if (type == MouseEventType.DOWN && !isDrawing)
        {
            // Capture origin
            originShroom = target.transform.parent.gameObject.GetComponent<PhageShroom>();

            // Get distance to the furthest possible action (so that we can grow and shrink the arrow
            maxDistance = -1.0f;
            foreach(PhageShroom point in originShroom.connectedShrooms)
            {
                float currentDistance = Vector3.Distance(point.transform.position, originShroom.transform.position);
                if(currentDistance > maxDistance)
                {
                    maxDistance = currentDistance;
                }
            }

            // Make a little arrow
            currentArrow = Instantiate(arrowPrefab, getMousePosition(), Quaternion.identity);
            isDrawing = true;
        }
    }

    private void Update()
    {
        // Handle check for the mouse button being released
        if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            if (isDrawing)
            {
                isDrawing = false;
                Destroy(currentArrow);
                currentArrow = null;

                PhageShroom grabbedShroom = null;
                // Is the mouse touching any of the connected shrooms?
                if (canMove)
                {
                    foreach (PhageShroom point in originShroom.connectedShrooms)
                    {
                        // If several targets overlap the pointer, the last one in connectedShrooms
                        // wins.
                        if (point.getMouseTarget().GetComponent<BoxCollider2D>().bounds.Contains(getMousePosition()))
                        {
                            grabbedShroom = point;
                        }
                    }

                    // If the drag is released on top of a connected shroom we should send bugs
                    if (grabbedShroom != null)
                    {
                        sendBugs(originShroom, grabbedShroom);
                    }
                    else
                    {
                        Debug.Log("Found no target for origin: " + originShroom.name);
                    }
                }
            }
        }

        // Handle continuous update valid entities
        if (isDrawing)
        {
            currentArrow.transform.LookAt2D(getMousePosition());
            float newDistance = Vector3.Distance(currentArrow.transform.position, getMousePosition());
            // Capped at the furthest neighbour so the arrow never reaches past any valid target.
            float realizedDistance = newDistance < maxDistance ? newDistance : maxDistance;

            // 3.49 is treated as the arrow sprite's world length at scale 1, so the scale gives
            // the drawn length.
            currentArrow.transform.localScale = new Vector3(realizedDistance / 3.49f, 1, 1);
        }
    }
}
