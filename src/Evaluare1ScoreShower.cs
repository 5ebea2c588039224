using UnityEngine;
using EduUtils.Interface.Scorekeeping;

/// <summary>
/// Shows one indicator per passing evaluation score and unlocks the game when any of them has
/// passed.
/// </summary>
public class Evaluare1ScoreShower : MonoBehaviour
{
    public GameObject[] scoreIndicators;
    public GameObject gameLock;
    public int cap;

    void Start()
    {
        float[] tempScores = ScoreKeeper.getInstance().getScoresForCap(cap, 3);
        bool anyPassed = false;
        // scoreIndicators needs at least as many entries as scores returned.
        for(int i=0;i<tempScores.Length;i++){
            if(tempScores[i]>=100){
                anyPassed = true;
                scoreIndicators[i].SetActive(true);
            }else{
                scoreIndicators[i].SetActive(false);
            }
        }

        // The game stays locked until some evaluation score reaches 100.
        if(anyPassed){
            gameLock.SetActive(false);
        }else{
            gameLock.SetActive(true);
        }
    }
}
