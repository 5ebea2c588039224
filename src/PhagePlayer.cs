using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

using EduUtils.Events;

/// <summary>
/// Base for human and computer players: owns shrooms and sends bugs along links.
/// </summary>
public class PhagePlayer : MonoBehaviour
{
    // What type of bugs and growing-instanced correspond to this player
    public int playerIndex;
    /// <summary>
    /// Seconds between bugs leaving, one by one.
    /// </summary>
    private const float SEND_BUG_INTERVAL = 0.5f;

    // Game has ended, cannot send moves
    public bool canMove = true;

    // Shrooms that this player has ownership over (pieces in this game)
    public List<PhageShroom> ownedShrooms = new List<PhageShroom>();

    // Shroom has been nab'd, this player needs to keep track
    public virtual void addShroom(PhageShroom shroom)
    {
        ownedShrooms.Add(shroom);
        shroom.isOccupied = true;
    }

    // Shroom has been lost, takeback
    public virtual void removeShroom(PhageShroom shroom)
    {
        // Does not clear isOccupied; the shroom is still held, just by another player.
        ownedShrooms.Remove(shroom);
    }

    // Any shrooms left to do stuff?
    public bool hasShroomsLeft()
    {
        return ownedShrooms.Count > 0;
    }

    public void sendBugs(PhageShroom from, PhageShroom to)
    {
        if (System.Array.IndexOf(from.connectedShrooms, to) != -1)
        {
            // Sends half the bugs rounded up: 7 bugs sends 4, 1 bug sends 1.
            StartCoroutine(sendBugs(from, to, Mathf.CeilToInt(from.currentBugCount / 2.0f)));
        } else
        {
            Debug.Log("Cannot send bugs to un connected shroom!");
        }
    }

    // Increment the send so that its "dramatic"
    IEnumerator sendBugs(PhageShroom from, PhageShroom to, int count)
    {
        bool canSend = true;
        int sent = 0;
        List<PhageBug> bugsOnRoad = new List<PhageBug>();
        
        while(canSend)
        {
            // Checked each bug, so sending stops if the shroom empties or is captured mid-send.
            if (from.currentBugCount > 0 && from.bugPrefab.type == playerIndex && ownedShrooms.Contains(from))
            {
                from.currentBugCount--;
               
                PhageBug b = Instantiate(from.bugPrefab, from.transform.position, Quaternion.identity);
                b.transform.LookAt2D(to.transform);
                b.transform.parent = gameObject.transform;
                b.from = from;
                b.to = to;

                b.transform.DOMove(to.transform.position, PhageShroomGame.tCalc.calcTime(from.transform.position, to.transform.position))
                           .SetEase(Ease.Linear);

                b.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += bugCollision;

                bugsOnRoad.Add(b); // We might want to enable modification of flying bugs (so that we can chagne the distributino of bugs for split/clone)

                sent++;
                if (sent >= count)
                {
                    canSend = false;
                } else
                {
                    yield return new WaitForSeconds(SEND_BUG_INTERVAL);
                }
            } else
            {
                canSend = false;
            }
        }
    }

    private void bugCollision(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Detect either the origin from a bug, or a destination collider
        if(other.name != "physx")
        {
            return;
        }

        // Cannot guarantee a shroom is what we hit first
        PhageShroom shroom = null;
        try
        {
            shroom = other.transform.parent.gameObject.GetComponent<PhageShroom>();
        } catch
        {
            // Do nothing...
        }

        PhageBug sourceBug = eventTarget.GetComponent<PhageBug>();

        // Bug hit a shroom
        if(shroom != null)
        {
            // Did we hit the origin of the bug?
            if(shroom != sourceBug.from)
            {
                // Shroom will contest the occupancy, or add to the bugs its holding
                shroom.addBug(sourceBug.from, sourceBug);

                Destroy(sourceBug.gameObject);
            }
        }
    }
}
