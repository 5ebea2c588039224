using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The mouse sits on the launcher; the first click (anywhere) shoots it along "arrow" towards "aim",
    /// then it flies right at 11 a second and sinks. Each later click spends one of the lift arrows
    /// "lift1".."lift3" for a lift; flying through a "plus…" gives one back. Under y -3.5 (the "floor")
    /// it loses a life and bounces up; the third loss starts the level again. Reaching the "corn" field
    /// at x 465 wins. "greenBar" shows the way done; the camera follows the mouse between y 0 and 4.
    /// </summary>
    public static void FlyingMouseGameScene()
    {
        global::FlyingMouseGame game = Make.Add<global::FlyingMouseGame>("FlyingMouseGame");
        game.mouseLaunchForce = 300;
        game.jumpMaxForce = 200;
        game.endX = 470;
        game.lifeHUD = Make.Lives();
        game.clickFX = Make.Sound("click");
        game.collectFX = Make.Sound("collect");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.bamfFX = Make.Sound("bamf");
        game.badEffectPrefab = Make.Effect("badEffect");
        game.goodEffectPrefab = Make.Effect("goodEffect");
        game.pickupEffectPrefab = Make.Effect("pickupEffect", 0.5f);

        Transform launcher = Make.Obj("launcher", -6, -2).transform;
        game.arrow = Make.Obj("arrow", -6, -2, launcher).transform;
        Make.Obj("aim", -5, -1, game.arrow);
        game.mouse = Make.Add<Rigidbody2D>("mouse", -6, -2, launcher);
        game.mouse.isKinematic = true;
        game.mouse.gravityScale = 0.15f;
        game.mouse.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
        game.mouseAnimator = game.mouse.gameObject.AddComponent<Animator>();
        game.mouseAnimator.enabled = false;
        Make.Obj("floor", -6, game.mouseMinY);

        game.liftArrows = new GameObject[3];
        for (int i = 0; i < 3; i++) game.liftArrows[i] = Make.Obj("lift" + (i + 1), 5 + 0.6f * i, 4.5f);
        for (int i = 1; i <= 8; i++) mouseTrigger("plus" + i, 50 * i, 0.5f, 1, 4);
        mouseTrigger("corn", 465, 5, 2, 30);
        game.greenBar = Make.Obj("greenBar", 0, 4.7f).transform;

        Camera cam = Make.Camera();
        game.followerCam = cam.gameObject.AddComponent<FollowerCam>();
        game.followerCam.enabled = false;
        game.followerCam.target = game.mouse.transform;
        game.followerCam.minY = 0;
        game.followerCam.maxY = 4;
    }

    static void mouseTrigger(string name, float x, float y, float w, float h)
    {
        Make.Button(name, x, y, null, w, h).GetComponent<BoxCollider2D>().isTrigger = true;
    }
}
