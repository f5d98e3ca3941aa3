using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// One class, so the tests run one at a time on the stand-in's static scene.
public class GameTests
{
    public GameTests()
    {
        SceneManager.LoadScene(0);
        Engine.SetAxis("Horizontal", 0);
    }

    /// <summary>
    /// The angle turns the box about z; at -45 its right points to about (.71, -.71).
    /// </summary>
    static GameObject Box(float x, float y, float width = 1, float height = 1, float angle = 0)
    {
        var box = new GameObject();
        box.AddComponent<Collider>();
        box.transform.position = new Vector3(x, y, 0);
        box.transform.localScale = new Vector3(width, height, 1);
        box.transform.rotation = Quaternion.Euler(0, 0, angle);
        return box;
    }

    static LineRenderer Laser(float y, LaserType type)
    {
        var laser = new GameObject();
        laser.transform.position = new Vector3(0, y, 0);
        var line = laser.AddComponent<LineRenderer>();
        Engine.Set(laser.AddComponent<Laser>(), "laserType", type);
        return line;
    }

    /// <summary>
    /// The box spans x 2.5 to 3.5 and y -.5 to .5. A plain LightTarget returns before the grow
    /// fields are set; only the other target types get them.
    /// </summary>
    static T Target<T>(LaserType type, Transform objectToGrow = null) where T : LightTarget
    {
        var target = Box(3, 0).AddComponent<T>();
        target.requiredLaserType = type;
        Engine.Set(target, "interactionSpeed", .5f);
        if (typeof(T) == typeof(LightTarget))
            return target;
        Engine.Set(target, "objectToGrow", objectToGrow ?? target.transform);
        Engine.Set(target, "axisScale", AxisScale.y);
        Engine.Set(target, "scaleSpeed", 1f);
        return target;
    }

    static CharacterMovement Player(float x, float y, float z)
    {
        var player = new GameObject { tag = "Player" };
        player.transform.position = new Vector3(x, y, z);
        player.AddComponent<CharacterController>();
        var movement = player.AddComponent<CharacterMovement>();
        movement.anim = player.AddComponent<Animator>();
        return movement;
    }

    /// <summary>
    /// Compares to two decimal places, since xUnit rounds both values to that precision.
    /// </summary>
    static void Near(float x, float y, Vector3 actual)
    {
        Assert.Equal(x, actual.x, 2);
        Assert.Equal(y, actual.y, 2);
    }

    [Fact]
    public void BeamReflectsOffMirrorsAndStopsOnTheFirstOtherObject()
    {
        var line = Laser(0, LaserType.Growth);
        var end = new GameObject();
        Engine.Set(line.GetComponent<Laser>(), "endEffect", end);
        // The mirror is .2 thick and turned -45 degrees, so its near face crosses y 0 at 5 - .1 ×
        // √2 ≈ 4.86. The reflected beam then rises to the bottom of the upper box at y 4.5.
        Box(5, 0, .2f, 2, -45).AddComponent<Reflective>();
        Box(5, 5, 2, 1);
        Engine.Play(1);
        Assert.Equal(3, line.positionCount);
        Near(.1f, 0, line.GetPosition(0));
        Near(4.86f, 0, line.GetPosition(1));
        Near(4.86f, 4.5f, line.GetPosition(2));
        Near(4.86f, 4.5f, end.transform.position);
    }

    [Fact]
    public void BeamEndsAfterAMissOr25Segments()
    {
        // Errors are captured so the missed beam's log can be checked. With nothing ahead, the
        // second point is 100 past the start at .1.
        var errors = new StringWriter();
        Console.SetError(errors);
        var line = Laser(0, LaserType.Growth);
        Engine.Play(1);
        Assert.Equal(2, line.positionCount);
        Near(100.1f, 0, line.GetPosition(1));
        Assert.Contains("Couldn't find end point", errors.ToString());

        // Two mirrors on either side of the emitter bounce the beam back and forth; 26 points are
        // the start plus 25 segments.
        Box(2, 0).AddComponent<Reflective>();
        Box(-2, 0).AddComponent<Reflective>();
        Engine.Play(1);
        Assert.Equal(26, line.positionCount);
    }

    [Fact]
    public void MatchingBeamChargesTheTargetWhichCompletesOnce()
    {
        Laser(0, LaserType.Damaging);
        var target = Target<LightTarget>(LaserType.Damaging);
        // AddListener works without setup because AddComponent gives every UnityEvent field an
        // instance. The count must stay at 1 through 200 more frames.
        Engine.Set(target, "interactionSpeed", .01f);
        var fired = 0;
        target.onComplete.AddListener(() => fired++);
        Engine.Play(1);
        Assert.Equal(.504f, target.transform.localScale.x, 3);
        Engine.Play(200);
        Assert.True(target.completed);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void WrongBeamDoesNothingAndProgressDecaysAsTheCommentsSay()
    {
        // A Growth beam on a Damaging target leaves its scale at 1.
        Laser(0, LaserType.Growth);
        var target = Target<LightTarget>(LaserType.Damaging);
        Engine.Play(5);
        Assert.Equal(1f, target.transform.localScale.x);

        // With interactionSpeed .5, one touch and a frame give scale .7, and three touches
        // complete the target. Six frames without touches bring the scale back to 1.
        target.OnLightTouch(LaserType.Damaging);
        Engine.Play(1);
        Assert.Equal(.7f, target.transform.localScale.x, 3);
        target.OnLightTouch(LaserType.Damaging);
        target.OnLightTouch(LaserType.Damaging);
        Assert.True(target.completed);
        Engine.Play(6);
        Assert.Equal(1f, target.transform.localScale.x, 3);
    }

    [Fact]
    public void CompletedGrowerPlaysItsEffectAndGrowsTheBridge()
    {
        // The bridge's y scale, the chosen axis, is 0 after the first frame while x and z keep 1.
        // After completion it grows back toward 1 and the effect plays.
        var bridge = new GameObject().transform;
        var effect = new GameObject().AddComponent<ParticleSystem>();
        Laser(0, LaserType.Growth);
        Engine.Set(Target<Grower>(LaserType.Growth, bridge), "onCompleteFX", effect);
        Engine.Play(1);
        Assert.Equal(new Vector3(1, 0, 1), bridge.localScale);
        Engine.Play(60);
        Assert.True(effect.isPlaying);
        Assert.InRange(bridge.localScale.y, .97f, 1f);
    }

    [Fact]
    public void CompletedBurnableShrinksAwayAndLetsTheBeamThrough()
    {
        // The beam at y .3 first stops on the wall's face at x 2.5. Once the wall is at most .03
        // high, the beam passes on to x 100.1.
        var line = Laser(.3f, LaserType.Damaging);
        var wall = Target<Burnable>(LaserType.Damaging).transform;
        Engine.Play(2);
        Near(2.5f, .3f, line.GetPosition(1));
        Engine.Play(60);
        Assert.InRange(wall.localScale.y, 0f, .03f);
        Near(100.1f, .3f, line.GetPosition(1));
    }

    [Fact]
    public void PlayerWalksAlongXOnTheGroundAndReturnsToItsStartBelowMinus2()
    {
        // The equality asserted below needs the camera to end where the player is; the player's
        // starting z of 1 is checked to end at 0.
        var camera = new GameObject { tag = "MainCamera" };
        camera.AddComponent<Cinemachine.CinemachineVirtualCamera>();
        camera.AddComponent<Camera>();
        // The ground spans x -1.5 to 1.5 with its top at 0. Ten frames at axis 1 carry the player
        // to x 1, .01 above the top, where the controller stops.
        Box(0, -.5f, 3, 1);
        var player = Player(0, .1f, 1);
        Engine.SetAxis("Horizontal", 1);
        Engine.Play(10);
        Near(1, .01f, player.transform.position);
        Assert.Equal(0f, player.transform.position.z);
        Assert.Equal(1f, player.anim.GetFloat("sp"));
        Assert.False(player.anim.GetBool("Idle"));
        Assert.Equal(player.transform.position, camera.transform.position);
        player.isGrounded = true;
        Engine.Play(5);
        player.isGrounded = false;
        Engine.Play(3);
        Assert.InRange(player.transform.position.y, -.05f, 0f);

        // Still walking right, the player leaves the ground's edge and falls. The loop ends once
        // the player is back at x 0, which must be its exact start (0, .1, 1) after dropping no
        // lower than -2.
        var lowest = 0f;
        for (var frame = 0; frame < 60 && player.transform.position.x > 0; frame++)
        {
            Engine.Play(1);
            lowest = Math.Min(lowest, player.transform.position.y);
        }
        Assert.Equal(new Vector3(0, .1f, 1), player.transform.position);
        Assert.InRange(lowest, -2f, -1f);
        Engine.Play(1);
        Assert.InRange(player.transform.position.y, .09f, .1f);
    }

    [Fact]
    public void GroundCheckTriggersSetAndClearIsGrounded()
    {
        // This frame lets GroundCheck's Awake and Start run before the messages are sent.
        var player = Player(0, 0, 0);
        var feet = new GameObject();
        Engine.Set(feet.AddComponent<GroundCheck>(), "movement", player.gameObject);
        Engine.Play(1);
        var ground = Box(0, -1).GetComponent<Collider>();
        feet.SendMessage("OnTriggerEnter", ground);
        Assert.True(player.isGrounded);
        feet.SendMessage("OnTriggerExit", ground);
        Assert.False(player.isGrounded);
    }

    [Fact]
    public void RespawnerMovesOnlyThePlayer()
    {
        var player = Player(5, 0, 0);
        var zone = new GameObject();
        var spawn = new GameObject().transform;
        Engine.Set(zone.AddComponent<Respawner>(), "respawnPos", spawn);
        // A box tagged Player that is not the player. As a collision it moves the player, as a
        // trigger it does not; the untagged box moves nothing.
        var tagged = Box(9, 9);
        tagged.tag = "Player";
        Engine.Play(1);
        zone.SendMessage("OnCollisionEnter", new Collision { collider = Box(8, 8).GetComponent<Collider>() });
        zone.SendMessage("OnTriggerEnter", tagged.GetComponent<Collider>());
        Assert.Equal(5f, player.transform.position.x);

        zone.SendMessage("OnCollisionEnter", new Collision { collider = tagged.GetComponent<Collider>() });
        Assert.Equal(spawn.position, player.transform.position);
        player.transform.position = Vector3.one;
        zone.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(spawn.position, player.transform.position);
    }

    [Fact]
    public void EnteringThePortalShowsVictory()
    {
        var portal = new GameObject().AddComponent<Portal>();
        portal.Victory = new GameObject();
        portal.Victory.SetActive(false);
        // Any collider entering shows Victory.
        portal.gameObject.SendMessage("OnTriggerEnter", Box(0, 0).GetComponent<Collider>());
        Assert.True(portal.Victory.activeSelf);
    }

    [Fact]
    public void DraggingRightTurnsTheMirrorClockwiseAndMovesTheBeam()
    {
        var line = Laser(0, LaserType.Growth);
        var mirror = Box(5, 0, .2f, 2);
        mirror.AddComponent<Reflective>();
        Box(5, 5, 2, 1);
        Engine.Play(1);
        // Unturned, the mirror sends the beam straight back along -x.
        Near(-95.2f, 0, line.GetPosition(2));
        // A rightward delta of .25 turns the mirror to the pose of the -45 box in the first test,
        // so the beam ends at the same point.
        mirror.AddComponent<Rotatable>().OnDrag(new PointerEventData { delta = new Vector2(.25f, 0) });
        Near(.71f, -.71f, mirror.transform.right);
        Engine.Play(1);
        Near(4.86f, 4.5f, line.GetPosition(2));
    }

    [Fact]
    public void DraggingPutsTheObjectUnderTheMouse()
    {
        var camera = new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.position = new Vector3(1, 1, -10);
        camera.pixelWidth = 200;
        camera.pixelHeight = 100;
        var draggable = new GameObject().AddComponent<Draggable>();
        // A pixel is 2 × 5 / 100 = .1 units, and the mouse is 50 and 25 pixels right of and above
        // the centre. The result is (1 + 5, 1 + 2.5, -10 + 0).
        Input.mousePosition = new Vector3(150, 75, 0);
        draggable.OnDrag(new PointerEventData());
        Assert.Equal(new Vector3(6, 3.5f, -10), draggable.transform.position);
    }

    [Fact]
    public void MenuButtonsLoadScenesAndQuit()
    {
        // Loading clears the scene's objects, but these references stay callable.
        var menu = new GameObject().AddComponent<MenuManager>();
        var open = menu.gameObject.AddComponent<OpenMenu>();
        menu.StartGame();
        Assert.Equal(1, Engine.LoadedScene);
        open.OpenMainMenu();
        Assert.Equal(0, Engine.LoadedScene);
        open.OpenLevel();
        Assert.Equal(1, Engine.LoadedScene);
        menu.QuitGame();
        Assert.True(Engine.QuitAsked);
    }
}
