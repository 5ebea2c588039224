/*
 * Builds the CalculateTime scene, creating its objects and wiring them into the CalculateTime
 * component's fields: lives, sounds, effect, the five durations, the start clock, three clickable
 * clocks with their hands, and the replay button.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// A start clock, a duration (the shown child of "durations", named like "+2:30"), three clocks
    /// to click. A hand's z angle gives the time: hour = (360 - z) / 30, minute hand 0 = :00, 180 = :30.
    /// </summary>
    public static void CalculateTimeScene()
    {
        CalculateTime game = Make.Add<CalculateTime>("CalculateTime");
        game.lifeHUD = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.goodEffectPrefab = Make.Effect("goodEffect");

        // hours and halves are read pairwise and must have the same length. For example, entry 1
        // (hours 1, halves true) names its duration "+1:30".
        int[] hours = { 1, 1, 2, 2, 3 };
        bool[] halves = { false, true, false, true, false };
        game.sets = Make.Add<ObjectSequence>("durations", 0, 3.5f);
        for (int i = 0; i < hours.Length; i++)
        {
            SetTime set = Make.Add<SetTime>("+" + hours[i] + (halves[i] ? ":30" : ":00"), 0, 3.5f, game.sets.transform);
            set.setHour = hours[i];
            set.isSetMinuteHalf = halves[i];
        }
        // There is one clip per duration, named speech0 to speech4, because the count follows
        // hours.Length.
        game.speechFX = Make.Sounds("speech", hours.Length);

        Transform start = Make.Obj("startClock", 0, 1).transform;
        game.startMinuteArrow = Make.Obj("minute", 0, 1, start).transform;
        game.startHourArrow = Make.Obj("hour", 0, 1, start).transform;

        int clocks = 3;
        game.clocksToClick = new GameObject[clocks];
        game.minuteArrows = new Transform[clocks];
        game.hourArrows = new Transform[clocks];
        for (int i = 0; i < clocks; i++)
        {
            // x = -4 + 4i places the clocks at -4, 0 and 4. With 3-wide colliders, neighbours
            // leave a one-unit gap, so a click hits at most one clock.
            GameObject clock = Make.Button("clock" + (i + 1), -4 + 4 * i, -2, null, 3, 3);
            game.clocksToClick[i] = clock;
            game.minuteArrows[i] = Make.Obj("minute", clock.transform.position.x, -2, clock.transform).transform;
            game.hourArrows[i] = Make.Obj("hour", clock.transform.position.x, -2, clock.transform).transform;
        }
        game.relistenButton = Make.Button("replay", 6, 3.5f);
    }
}
