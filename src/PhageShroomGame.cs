/*
 * Runs one Phage level: on Start it gathers the PhagePlayer children, gives each occupied
 * PhageShroom to the player whose playerIndex matches its bugPrefab type, and subscribes to every
 * shroom's ChangedOwner. On each change the shroom moves to its new owner's list. The level ends
 * once the PhageHumanPlayer or all other players together own no shrooms, which freezes every
 * player and raises DoSound and GameEnded a single time.
 */
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Visual;

/// <summary>
/// Root of one Phage level: hands the starting shrooms to their players, follows every change of
/// owner and ends the level when the human or every other player has no shrooms left.
/// </summary>
public class PhageShroomGame : MonoBehaviour
{
    // Bug flight time: timeCalcSpeed seconds per unit of distance
    public float timeCalcSpeed = 0.5f;

    public static TimeCalculator tCalc;

    public event UnityAction<bool> GameEnded;
    public event UnityAction<int> DoSound;

    private PhagePlayer[] players;
    private bool ended;

    void Start()
    {
        // Distance 1 makes calcTime return units times timeCalcSpeed, e.g. 4 units at 0.5 take 2
        // seconds; being static, the last level started sets it.
        tCalc = new TimeCalculator(1, timeCalcSpeed);
        players = GetComponentsInChildren<PhagePlayer>();

        foreach (PhageShroom shroom in GetComponentsInChildren<PhageShroom>())
        {
            if (shroom.isOccupied)
            {
                getPlayer(shroom.bugPrefab.type).addShroom(shroom);
            }
            shroom.ChangedOwner += shroomChangedOwner;
        }
    }

    private PhagePlayer getPlayer(int playerIndex)
    {
        foreach (PhagePlayer player in players)
        {
            if (player.playerIndex == playerIndex)
            {
                return player;
            }
        }
        return null;
    }

    private void shroomChangedOwner(PhageShroom shroom)
    {
        if (ended)
        {
            return;
        }

        // Dropping the shroom from its old owner first keeps it in exactly one player's list.
        foreach (PhagePlayer player in players)
        {
            if (player.ownedShrooms.Contains(shroom))
            {
                player.removeShroom(shroom);
            }
        }
        getPlayer(shroom.bugPrefab.type).addShroom(shroom);

        bool humanLeft = false;
        bool othersLeft = false;
        foreach (PhagePlayer player in players)
        {
            if (player is PhageHumanPlayer)
            {
                humanLeft |= player.hasShroomsLeft();
            }
            else
            {
                othersLeft |= player.hasShroomsLeft();
            }
        }

        // If both sides are empty, humanLeft is false, so the level counts as lost and DoSound
        // gets 0.
        if (!humanLeft || !othersLeft)
        {
            ended = true;
            foreach (PhagePlayer player in players)
            {
                player.canMove = false;
            }
            Debug.Log(humanLeft ? "LEVEL WON" : "LEVEL LOST");
            if (DoSound != null) DoSound(humanLeft ? 1 : 0);
            if (GameEnded != null) GameEnded(humanLeft);
        }
    }
}
