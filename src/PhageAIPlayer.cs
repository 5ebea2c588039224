using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Computer opponent: every actionFrequency seconds, sends bugs from its fullest shrooms to the
/// weakest neighbour.
/// </summary>
public class PhageAIPlayer : PhagePlayer
{
    // Do the AI loop and process bugs going in and out as moves
    public bool doAILoop = true;

    public float actionFrequency = 5.0f;
    private int turnCounter;

    // Keep track of moves delivered to avoid loops?
    private class AIMove
    { 
        // Where bugs come from
        public PhageShroom from;
        
        // Where bugs are going to
        public PhageShroom to;
        
        // The round of the game the move is taking place in
        public int turnID;

        public AIMove(PhageShroom from, PhageShroom to, int id)
        {
            this.from = from;
            this.to = to;
            turnID = id;
        }

        /// <summary>
        /// Direction is ignored: A to B equals B to A. GetHashCode is not made to match, so this
        /// type does not work as a dictionary key.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (from == (obj as AIMove).from && to == (obj as AIMove).to) || (to == (obj as AIMove).from && from == (obj as AIMove).to);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    private List<AIMove> turns = new List<AIMove>();

    void Start()
    {
        StartCoroutine(delayAI());
    }

    IEnumerator delayAI()
    {
        while (doAILoop)
        {
            yield return new WaitForSeconds(actionFrequency);

            if (canMove)
            {
                doAIAction();
                // Counted only on turns when a move was allowed, so turn IDs skip the time after
                // the game ends.
                turnCounter++;
            }
        }
    }

    private void doAIAction()
    {
        // Step 1: Find most bugs. Note that having the has to be actively contested to avoid crowding at start of game
        int mostBugsCount = -1;
        foreach (PhageShroom shroom in ownedShrooms)
        {
            if(shroom.currentBugCount > mostBugsCount)
            {
                mostBugsCount = shroom.currentBugCount;
            }
        }

        // In order to reduce performance burden, all top shrooms with same amount of bugs are put in a list
        List<PhageShroom> topShrooms = new List<PhageShroom>();
        foreach (PhageShroom shroom in ownedShrooms)
        {
            if(shroom.currentBugCount == mostBugsCount)
            {
                topShrooms.Add(shroom);
            }
        }

        // Since multiple top shrooms could exist we will do actions from all of them
        foreach (PhageShroom shroom in topShrooms)
        {
            // Neighbours with 100 or more bugs are never targets; shroom counts are capped at 99
            // so this takes in all.
            int smallestBugCount = 100;
            PhageShroom target = null;

            // Find something to send bugs to...
            foreach (PhageShroom cShroom in shroom.connectedShrooms)
            {
                // Other top shrooms are skipped so equally strong shrooms do not trade bugs with
                // each other.
                if(cShroom.currentBugCount < smallestBugCount && !topShrooms.Contains(cShroom) && checkMove(shroom, cShroom))
                {
                    target = cShroom;
                    smallestBugCount = target.currentBugCount;
                }
            }
            
            // Send bugs from origin to target
            if(target != null)
            {
                sendBugs(shroom, target);
                turns.Add(new AIMove(shroom, target, turnCounter));
            }
            
            // No available moves, wait for next turn
        }
    }

    // When checking the moves, we sometimes should ignore it because we'd rather not bounce back and forth
    private bool checkMove(PhageShroom shroom, PhageShroom connectedShroom)
    {
        AIMove a = new AIMove(shroom, connectedShroom, -1);
        // Only the previous turn is checked, so a reversal is blocked just one turn; after that it
        // is allowed again.
        int checkID = turnCounter - 1;

        foreach (AIMove turn in turns)
        {
            if(turn.to == a.from && turn.from == a.to && turn.turnID == checkID)
            {
                return false;
            }
        }

        return true;
    }
}
