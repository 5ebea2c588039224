/*
 * Waits until Navigator stops loading, then checks whether any score ScoreKeeper holds for
 * capNumber and 3 is at least 100. It builds a MovieConfig whose file name and scenes depend on
 * that result, then loads VideoPlayer.
 */
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using UnityEngine;
using System.Collections;

public class BonusJumper : MonoBehaviour
{
    public int capNumber = 1;

    void Start()
    {
        StartCoroutine(moveNext());
    }

    IEnumerator moveNext(){

        while(Navigator.getInstance().isLoading){

            yield return null;

        }

        if(checkIfPassedEval2(capNumber)){
            MovieConfig.Create("c"+capNumber+"i4g.mp4","cap"+capNumber+"game4", "Interface_Capitol", true, true, false, false, true, MovieConfig.MovieType.NORMAL, false);
            Navigator.getInstance().LoadLevel("VideoPlayer");
        }else{
            // On failure the play list's current index advances before the video is set up; for
            // example, capNumber 2 builds "c2i4b.mp4".
            InterfacePlayList.ActionList.currentChapter.currentIndex++;
            MovieConfig.Create("c"+capNumber+"i4b.mp4","Interface_Capitol", "Interface_Capitol", false, true, false, false, false, MovieConfig.MovieType.NORMAL, false);
            Navigator.getInstance().LoadLevel("VideoPlayer");
        }
    }

    /// <summary>
    /// Returns on the first score of at least 100; an empty score list gives false.
    /// </summary>
    bool checkIfPassedEval2(int cap){
        foreach(float tempScore in ScoreKeeper.getInstance().getScoresForCap(cap, 3)){
            if(tempScore >= 100){
                return true;
            }
        }
        return false;
    }

}
