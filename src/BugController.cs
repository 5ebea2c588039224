using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;
using DG.Tweening;

/// <summary>
/// Moves a bug toward random in-bounds points without end; each finished tween, or a trigger hit,
/// picks the next point.
/// </summary>
public class BugController : MonoBehaviour
{
    public Transform thisTransform;

    // Used for calculating move time based on distance;
    public float timeClacSpeed = 0.1f;

    // Used for generating the new random movement
    public float moveDistanceMin = 0.5f;
    public float moveDistanceMax = 10f;

    // Used for calculating the move time of sprite towards next position
    private TimeCalculator timeCalc;

    // Used for rotating the bug sprite
    private Transform visibleSprite;

    // Start moving the bug in a random direction of a given distance
    public void StartMoving()
    {
        // StartMoving must run before Move or TriggerEntered, because both rely on the fields set
        // here.
        thisTransform = transform;
        timeCalc = new TimeCalculator(1, timeClacSpeed);

        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += TriggerEntered;
        ObjectSequence sequence = gameObject.GetComponent<ObjectSequence>();
        Transform selectedBug = sequence.CurrentChild.transform;
        // The last child of the current variant is taken as the sprite to rotate, so the child
        // order in the prefab matters.
        visibleSprite = selectedBug.GetChild(selectedBug.childCount - 1);
        Move();
    }

    // Happens when bug collides with another bug
    private void TriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // The running tween is killed so the bug turns away at once instead of finishing its path
        // toward the old target.
        thisTransform.DOKill();
        Move();
    }

    // Moves the bug on a new random position
    private void Move()
    {
        Vector3 newPos = GetNewMovePosition();
        float moveTime = timeCalc.calcTime(thisTransform.position, newPos);

        thisTransform.DOKill();

        // Visible bug rotation
        Vector3 diff = newPos - visibleSprite.position;
        // Atan2 measures from the +x axis, and the 90 is subtracted for a sprite whose front
        // points up. For example, a target straight to the right gives 0 - 90 = -90 degrees.
        float rot_z = Mathf.Atan2(diff.y,diff.x) * Mathf.Rad2Deg - 90;
        Quaternion rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);
        visibleSprite.rotation = rotation;
       
        // Position/Logic bug movement
        thisTransform.DOMove(newPos,moveTime).SetEase(Ease.Linear).OnComplete(Move);
    }

    // Returns a new vector 3 position away
    private Vector3 GetNewMovePosition()
    {
        Vector2 newPos;

        // While loop checks if the new movement is inside the zoo camera box.
        bool loop = true;
        // This retries until the point lies in x -8..8 and y -4..4.5. The bug must be within
        // moveDistanceMax of that box, or no candidate can pass.
        do
        {
            // Calc movement distance between a min and max value
            float moveDistance = UnityEngine.Random.Range(moveDistanceMin, moveDistanceMax);

            // Create random position based on movement distance
            newPos = new Vector3(
                thisTransform.position.x + UnityEngine.Random.Range(-1 * moveDistance, moveDistance),
                thisTransform.position.y + UnityEngine.Random.Range(-1 * moveDistance, moveDistance),
                0
                );

            // If new position is inside bounds, break while loop
            if (newPos.x >= -8 && newPos.x <= 8 && newPos.y >= -4 && newPos.y <= 4.5f)
            {
                loop = false;
            }
        }
        while (loop) ; // Keep looping until the position is in bounds

        return newPos;
    }
}
