/*
 * Runs a side-scrolling flight: the mouse waits on its launcher until the first click, is then
 * launched along the arrow and kept at a constant horizontal speed. Later clicks each spend one
 * lift-arrow icon for an upward boost, touching objects named plus adds an icon, and touching corn
 * wins after the effect plays. Dropping below mouseMinY costs a life and bounces the mouse back;
 * at zero lives the scene reloads. The done flag stops Update once the flight has ended.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Interface.Navigation;
using UnityEngine.SocialPlatforms;

public class FlyingMouseGame : MainGameScript
{
    public float mouseLaunchForce = 1000;
    public float mouseMinY = -3.5f;
    public float mouseFlyZRotation = -60;
    public float jumpMaxForce = 15;
    public LifeHUD lifeHUD;
    
    public AudioClip clickFX;
    public AudioClip collectFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bamfFX;
    /// <summary>
    /// Set when the flight ends by winning, losing or passing endX; Update does nothing afterwards.
    /// </summary>
    [ReadOnly]
    public bool done;
    public ParticleSystemCleaner badEffectPrefab;
    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner pickupEffectPrefab;
    public Rigidbody2D mouse;
    public Transform arrow;
    public GameObject[] liftArrows;
    public FollowerCam followerCam;

    public Animator mouseAnimator;
    
    public float startX;
    public float endX;

    public Transform greenBar;

    private bool aiming = true;
    /// <summary>
    /// Latched while the mouse is below mouseMinY so one dip costs one life.
    /// </summary>
    private bool isBad = false;
    
    private SoundManager sManager;
    SoundClip clickFXClip;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip bamfFXClip;
    SoundClip collectFXClip;

    
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        
        clickFXClip = sManager.addSound(clickFX,"SFX"); 
        goodFXClip = sManager.addSound(goodFX,"SFX"); 
        badFXClip = sManager.addSound(badFX,"SFX"); 
        bamfFXClip = sManager.addSound(bamfFX,"SFX"); 
        collectFXClip = sManager.addSound(collectFX,"SFX");
        
        mouse.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += liftArrowHit;
    }

    void liftArrowHit(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Pickups are told apart by the prefix of the other collider's object name.
        if (other.name.StartsWith("plus"))
        {
            Debug.Log("Collect lift arrow");
            Instantiate(pickupEffectPrefab, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
            sManager.Play(collectFXClip);
            setLiftArrowCount(getLiftArrowCount() + 1);
        }else if (other.name.StartsWith("corn"))
        {
            // Freezes the mouse in place before the win effect; EndGame fires only when that
            // particle system reports done.
            mouseAnimator.enabled = false;
            mouse.isKinematic = true;
            mouse.velocity = Vector2.zero;
            
            var mousePos = mouse.transform.position;
            var pos = new Vector3(mousePos.x, mousePos.y + 1, 0);
            
            sManager.Play(goodFXClip);
            
            Instantiate(goodEffectPrefab, pos, Quaternion.identity).ParticleSystemDone += EndGame;
            done = true;
            // Destroys the Rigidbody2D component, not the object; done keeps Update from touching
            // it.
            Destroy(mouse);
        }
    }

    void EndGame(ParticleSystemEvent target)
    {
        Debug.Log("end game good!");
        die(1);
    }
    
    void Update()
    {
        if(done)
            return;
        
        var greenBarXTarget = -0.1214519f;

        // The bar grows with the mouse's x position, e.g. at x 47 its x scale is about 0.1.
        greenBar.transform.localScale = new Vector3((mouse.transform.position.x - greenBarXTarget) / 470, 1, 1);
        
        // Past endX all control stops; this branch does not call die.
        if (mouse.transform.position.x >= endX)
        {
            done = true;
            return;
        }
        if (aiming && Input.GetMouseButtonDown(0))
        {
            // First click: release the mouse from its parent, turn on physics, the camera and
            // animation, then launch it along the arrow with mouseLaunchForce.
            aiming = false;
            mouse.isKinematic = false;
            mouse.transform.parent = null;
            followerCam.enabled = true;
            mouseAnimator.enabled = true;
            
            sManager.Play(bamfFXClip);
            
            mouse.gameObject.launchObj(arrow.position, arrow.GetChild(0).position, mouseLaunchForce);
            mouse.transform.DORotate(new Vector3(0, 0, mouseFlyZRotation), 1.5f).SetEase(Ease.Linear);
        } else if(aiming)
        {
        }
        else
        {
            // Each later click spends one lift-arrow icon; with none active the click is ignored.
            if (Input.GetMouseButtonDown(0) && getLiftArrowCount() > 0)
            {
                setLiftArrowCount(getLiftArrowCount() - 1);
                addJump();
            }
            // Horizontal speed is pinned to 11 every frame, whatever physics does.
            if (mouse.velocity.x != 11)
            {
                var vel = mouse.velocity;
                vel.x = 11;
                mouse.velocity = vel;
            }
            if (mouse.transform.position.y < mouseMinY)
            {
                if (!isBad)
                {
                    // Falling below mouseMinY bounces the mouse with 1.25 times the normal jump
                    // target; isBad then blocks further penalties until it climbs back above.
                    addJump(jumpMaxForce * 1.25f);
                    isBad = true;
                    Debug.Log("plane fallen, take lifes here!");
                    sManager.Play(badFXClip);
                    var pSys = Instantiate(badEffectPrefab, mouse.transform.position, Quaternion.identity);
                    // At zero lives the mouse object is removed and badEffectDone reloads the
                    // current scene once the effect ends.
                    if (lifeHUD.decreaseLifes() == 0)
                    {
                        pSys.ParticleSystemDone += badEffectDone;
                        done = true;
                        Destroy(mouse.gameObject);
                        Debug.Log("END GAME BAD");
                    }
                }
            }

            if (mouse.transform.position.y > mouseMinY)
            {
                if (isBad)
                    isBad = false;
            }
        }
        
    }
    
    void badEffectDone(ParticleSystemEvent target)
    {
        var nav = Navigator.getInstance();
        nav.LoadLevel(nav.currentScene);
    }

    int getLiftArrowCount()
    {
        // Counts active icons from the start and stops at the first inactive one, e.g. on, on,
        // off, on gives 2.
        int count = 0;
        for (int i = 0; i < liftArrows.Length; i++)
        {
            if (liftArrows[i].activeSelf)
                count++;
            else
                return count;
        }

        return count;
    }

    void setLiftArrowCount(int count)
    {
        // Clamps to 0..Length and shows exactly the first count icons, so icons stay a contiguous
        // run that getLiftArrowCount can count.
        if (count < 0)
            count = 0;
        if (count > liftArrows.Length)
            count = liftArrows.Length;

        for (int i = 0; i < liftArrows.Length; i++)
        {
            if(i < count)
                liftArrows[i].SetActive(true);
            else
                liftArrows[i].SetActive(false);
        }
    }

    void addJump(float overrideForce = 0)
    {
        // Converts current vertical velocity to the force that would produce it in one physics
        // step, and the push only tops this up to the target. Example: mass 1, fixed step 0.02 and
        // vertical velocity 0.1 give 5, so a target of 15 adds 10; if the mouse already rises fast
        // enough nothing is added and no click sound plays.
        float currForce = mouse.velocity.y / Time.fixedDeltaTime * mouse.mass;
        float addMaxForce = jumpMaxForce;
        if (overrideForce != 0)
            addMaxForce = overrideForce;
        
        var add = addMaxForce - currForce;
        if (add > 0)
        {
            sManager.Play(clickFXClip);
            mouse.AddForce(new Vector2(0, add));
        }
    }
}
