/*
 * Stores the hours and half-hour flag that CalculateTime adds to a start time.
 */
using UnityEngine;

public class SetTime : MonoBehaviour
{
    public int setHour;
    public bool isSetMinuteHalf;
}
