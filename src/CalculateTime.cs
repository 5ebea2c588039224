/*
 * Runs a clock-sum quiz. Each question plays the voice clip of a randomly picked SetTime child and
 * shows a start time; the right answer is the one clock showing that time plus the set's hours and
 * optional half hour. putQ picks the set, start time and answer clock and starts one arrow
 * animation per clock, and a shared counter re-enables clicking once they all finish. A right
 * click plays an effect whose end starts the next question or, after toAsk questions, scores 100
 * and ends the game. Each wrong click costs a life.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class CalculateTime : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip goodFX;
    public AudioClip badFX;

    /// <summary>
    /// Indexed by set position: speechFX[i] must match the i-th child of sets, because the clip is
    /// picked with currentSet.
    /// </summary>
    public AudioClip[] speechFX;

    public ParticleSystemCleaner goodEffectPrefab;
    
    public ObjectSequence sets;
    public GameObject[] clocksToClick;
    public Transform[] minuteArrows;
    public Transform[] hourArrows;
    public Transform startMinuteArrow;
    public Transform startHourArrow;
    public GameObject relistenButton;

    /// <summary>
    /// Raised only when every arrow animation has finished and cleared while feedback plays; all
    /// click handlers check it.
    /// </summary>
    public bool canClick;

    private Randomizer rndSet;
    private Randomizer rndHour;
    private Randomizer rndClock;

    private int currentSet = 0;

    private int startHour;

    private bool isHalfHour;

    /// <summary>
    /// Seconds per one-hour step of the arrow animation; the extra half-turn of a minute arrow
    /// takes half of it.
    /// </summary>
    public float clockRotateSpeed = 0.166f;

    private int goodClockIndex = 0;

    /// <summary>
    /// Number of AnimateInitialTime coroutines still running; clicking is enabled only when it
    /// drops back to zero.
    /// </summary>
    private int numberOfCoroutines;

    public int toAsk = 5;
    /// <summary>
    /// Incremented at the start of each putQ, so with toAsk 5 the game ends after the fifth correct
    /// answer.
    /// </summary>
    private int asked = 0;

    /// <summary>
    /// Wrong clocks already clicked in this question; clicking one of them again costs no further
    /// life.
    /// </summary>
    private List<GameObject> alreadyClicked;
    
    /// <summary>
    /// Previous set index, so the same set is never drawn twice in a row; -1 lets any set be first.
    /// </summary>
    private int lastSet = -1;
    
    SoundManager sManager;
    
    SoundClip goodFXClip;
    SoundClip badFXClip;
    
    SoundClip[] speechFXClip;
    
    /// <summary>
    /// Handle of the current prompt playback, reused by the relisten button and stopped on a right
    /// answer.
    /// </summary>
    AudibleSound reListenSound;

    void Start(){
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        
        speechFXClip = new SoundClip[speechFX.Length];
        
        for(int i=0;i<speechFX.Length;i++){
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }

        relistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += RelistenButtonClicked;

        foreach(GameObject clockToClick in clocksToClick){
			clockToClick.GetOrAddComponent<MouseEventSystem>().MouseEvent += ClockClicked;
		}

		rndSet = new Randomizer(sets.children, false);
        rndHour = new Randomizer(0, 11, false);
        rndClock = new Randomizer(clocksToClick, false);

        putQ();
    }
    
    /// <summary>
    /// Replays the current set's voice clip only while answers are allowed, and does not restart it
    /// while it is still playing.
    /// </summary>
    void RelistenButtonClicked(GameObject target, MouseEventType type){
        if(type==MouseEventType.MOUSE_DOWN){
            if(canClick){
                if(reListenSound!=null){
                    if(!reListenSound.isPlaying){
                        reListenSound.Play();
                    }
                }else{
                    reListenSound = sManager.Play(speechFXClip[currentSet]);
                }
            }
        }
    }

    void ClockClicked(GameObject target, MouseEventType type){
		if(type==MouseEventType.MOUSE_DOWN){
            if(canClick){
                if(!alreadyClicked.Contains(target)){
                    // The clicked object's position in clocksToClick decides right or wrong,
                    // against the index putQ chose.
                    if(System.Array.IndexOf(clocksToClick, target)==goodClockIndex){
                        canClick = false;
                        Debug.Log("GOOD CLICK");
                        if(reListenSound!=null){
                           reListenSound.Stop();
                        }
                        sManager.Play(goodFXClip);
                        // The next question starts in GoodEffectDone once the effect reports it is
                        // done, not right away.
                        Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone+=GoodEffectDone;
                    }else{
                        Debug.Log("BAD CLICK");
                        sManager.Play(badFXClip);
                        alreadyClicked.Add(target);
                        // Ends the game with die(0) when decreaseLifes reports no lives left;
                        // clicks stay disabled from then on.
                        if(lifeHUD.decreaseLifes()==0){
                            canClick = false;
                            Debug.Log("END GAME BAD");
                            die(0);
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Otherwise resets the start minute arrow and both arrows of every answer clock to identity,
    /// because the minute turns in AnimateInitialTime are added to the current angle.
    /// </summary>
    void GoodEffectDone(ParticleSystemEvent target){
        if(asked>=toAsk){
            Debug.Log("END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }else{
            startMinuteArrow.rotation = Quaternion.identity;
            for(int i=0;i<clocksToClick.Length;i++){
                minuteArrows[i].rotation = Quaternion.identity;
                hourArrows[i].rotation = Quaternion.identity;
            }

            putQ();
        }
    }

    /// <summary>
    /// Before each draw, a Randomizer is reset whenever hasNumbersLeft reports none left.
    /// </summary>
    void putQ(){
        asked++;
        
        alreadyClicked = new List<GameObject>();

        do{
            if(!rndSet.randomRule.hasNumbersLeft())
                rndSet.randomRule.Reset();
            
            currentSet = rndSet.getRandom(false);
        }while(currentSet==lastSet);
        lastSet = currentSet;
        
        sets.setCurrentChildIndex(currentSet);
        
        SetTime setTime = sets.CurrentChild.GetComponent<SetTime>();
        Debug.Log("Using set at index:" + currentSet + " with time:" + setTime.setHour + (setTime.isSetMinuteHalf?":30":":00"));
        
        reListenSound = sManager.Play(speechFXClip[currentSet]);

        isHalfHour = Random.Range(0, 2)==1;

        // A :30 start plus a :30 set adds one extra hour.
        int halfHourCarry = (isHalfHour && setTime.isSetMinuteHalf ? 1 : 0);

        // Redraws the start hour until the answer stays within 0 to 11; for example, setHour 4
        // with carry 1 allows start hours 0 to 6.
        do{
            if(!rndHour.randomRule.hasNumbersLeft())
                rndHour.randomRule.Reset();

            startHour = rndHour.getRandom(false); 
        }while(startHour + setTime.setHour + halfHourCarry > 11);

        Debug.Log("Using original time:" + startHour + (isHalfHour?":30":":00"));

        StartCoroutine(
            AnimateInitialTime(
                startHour,
                isHalfHour,
                startMinuteArrow,
                startHourArrow
            )
        );

        // Example: start 3:30 with a set of 2 hours and :30 gives carry 1, goodHour 6 and
        // goodIsHalfHour false, which is 6:00. Start 3:00 with the same set gives 5:30.
        int goodHour = startHour + setTime.setHour + halfHourCarry;
        bool goodIsHalfHour;

        // Adding :30 flips the minute half; :30 plus :30 lands on the hour, with the carry already
        // in halfHourCarry.
        if(isHalfHour){
            goodIsHalfHour = !setTime.isSetMinuteHalf;
        }else{
            goodIsHalfHour = setTime.isSetMinuteHalf;
        }

        if(!rndClock.randomRule.hasNumbersLeft())
            rndClock.randomRule.Reset();

        goodClockIndex = rndClock.getRandom(false);


        Debug.Log("goodClockIndex: " + goodClockIndex);

        // Hours already in use, seeded with the answer, so each wrong clock shows a different
        // hour; the loop below needs twelve clocks or fewer to finish. The half hour of a wrong
        // clock is random.
        List<int> randHours = new List<int>(); 
        randHours.Add(goodHour);

        for(int i=0;i<clocksToClick.Length;i++){

            if(i==goodClockIndex){
                StartCoroutine(
                    AnimateInitialTime(
                        goodHour,
                        goodIsHalfHour,
                        minuteArrows[i],
                        hourArrows[i]
                )); 
            }else{
                
                int wrongHour;

                do{
                    wrongHour = Random.Range(0, 12);
                }while(randHours.Contains(wrongHour));

                randHours.Add(wrongHour);

                StartCoroutine(
                    AnimateInitialTime(
                        wrongHour,
                        Random.value<0.5f,
                        minuteArrows[i],
                        hourArrows[i]
                )); 
            }
        }
    }

     /// <summary>
     /// Each hour step adds a full minute-arrow turn and sets the hour arrow to -30 degrees times
     /// the step, waiting slightly longer than the tween. Example: hour 2 with a half hour ends the
     /// hour arrow at -60 and then -75 degrees, with the minute arrow a half turn further.
     /// </summary>
     IEnumerator AnimateInitialTime(int startHour, bool isHalfHour, Transform minuteArrow, Transform hourArrow){
        numberOfCoroutines++;
            float zAngle = -30.0f;
            // Hour 0 with the hour arrow away from 0 degrees is run as twelve steps, which brings
            // the arrow back round to the top.
            if(startHour==0 && hourArrow.eulerAngles.z/360 != 0)
                startHour = 12;


            for(int i=0;i<startHour;i++){
                minuteArrow.DORotate(new Vector3(0, 0, -360), clockRotateSpeed, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
                hourArrow.DORotate(new Vector3(0, 0, zAngle), clockRotateSpeed, RotateMode.Fast ).SetEase(Ease.Linear); 
                yield return new WaitForSeconds(clockRotateSpeed + 0.01f);
                zAngle-=30.0f;
            }

            zAngle += 30.0f;

            if(isHalfHour){
                minuteArrow.DORotate(new Vector3(0, 0, -180), clockRotateSpeed / 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear); 
                hourArrow.DORotate( new Vector3(0, 0, zAngle-15.0f), clockRotateSpeed, RotateMode.Fast).SetEase(Ease.Linear);
            }

        yield return new WaitForSeconds(clockRotateSpeed / 2 + 0.01f);

        // Whichever of the running animations finishes last enables clicking.
        numberOfCoroutines--;
        if(numberOfCoroutines<=0){
            canClick = true;
        }
    }
}
