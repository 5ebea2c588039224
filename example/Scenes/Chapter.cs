using UnityEngine;
using DG.Tweening;
using EduUtils.Interface;

public static partial class Scenes
{
    /// <summary>The chapter screen, where every game's die lands: an indicator per won chapter game and the game lock.</summary>
    public static void Interface_CapitolScene()
    {
        Evaluare1ScoreShower shower = Make.Add<Evaluare1ScoreShower>("chapter 1");
        shower.cap = 1;
        shower.scoreIndicators = new GameObject[3];
        for (int i = 0; i < 3; i++) shower.scoreIndicators[i] = Make.Obj("indicator" + (i + 1), -2 + 2 * i, 2, shower.transform);
        shower.gameLock = Make.Obj("lock", 0, -2, shower.transform);
    }

    public static void BonusJumperScene()
    {
        Make.Add<BonusJumper>("BonusJumper").capNumber = 1;
    }

    public static void VideoPlayerScene()
    {
        Make.Add<MoviePlayerStandIn>("VideoPlayer");
    }

    /// <summary>The arrow swings by the tween "ARROW_ANIM"; its first child is the aim point; the bar shows the power.</summary>
    public static void ArrowAndBarScene()
    {
        ArrowAndBar control = Make.Add<ArrowAndBar>("ArrowAndBar");
        control.arrow = Make.Obj("arrow", -5, 0, control.transform).transform;
        Make.Obj("aim", -3, 0, control.arrow);
        control.arrow.DORotate(new Vector3(0, 0, 60), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetId("ARROW_ANIM");
        control.bar = Make.Add<PowerBar>("powerBar", 0, -3, control.transform);
        control.bar.bar = Make.Obj("fill", 0, -3, control.bar.transform).transform;
        Make.Add<ArrowAndBarListener>("listener").control = control;
    }
}

/// <summary>Stand-in for the movie player scene: it logs the movie it would play and where it leads.</summary>
public class MoviePlayerStandIn : MonoBehaviour
{
    void Start()
    {
        MovieConfig movie = MovieConfig.current;
        Debug.Log(movie == null ? "No movie to play" : "Playing movie " + movie.movie + ", then " + movie.nextScene + ", back to " + movie.backScene
            + "; chapter playlist at " + InterfacePlayList.ActionList.currentChapter.currentIndex);
    }
}

/// <summary>Logs what the ArrowAndBar control reports, as a game using it would receive it.</summary>
public class ArrowAndBarListener : MonoBehaviour
{
    public ArrowAndBar control;

    void Start()
    {
        control.SpeedAndDirectionDone += (power, direction) =>
            Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Power {0:0.00}, aim {1} at {2}", power, direction.name, direction.position));
    }
}
