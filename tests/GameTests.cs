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

    static GameObject Box(float x, float y, float width = 1, float height = 1, float angle = 0)
    {
        var box = new GameObject();
        box.AddComponent<Collider>();
        box.transform.position = new Vector3(x, y, 0);
        box.transform.localScale = new Vector3(width, height, 1);
        box.transform.rotation = Quaternion.Euler(0, 0, angle);
        return box;
    }

    static LineRenderer Laser(float x, float y, LaserType type)
    {
        var laser = new GameObject();
        laser.transform.position = new Vector3(x, y, 0);
        var line = laser.AddComponent<LineRenderer>();
        Engine.Set(laser.AddComponent<Laser>(), "laserType", type);
        return line;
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

    static Camera MainCamera(float x, float y)
    {
        var camera = new GameObject { tag = "MainCamera" };
        camera.transform.position = new Vector3(x, y, -10);
        camera.AddComponent<Cinemachine.CinemachineVirtualCamera>();
        return camera.AddComponent<Camera>();
    }

    static void Near(float x, float y, Vector3 actual)
    {
        Assert.Equal(x, actual.x, 2);
        Assert.Equal(y, actual.y, 2);
    }

    [Fact]
    public void BeamReflectsOffMirrorsAndStopsOnTheFirstOtherObject()
    {
        var line = Laser(0, 0, LaserType.Growth);
        var end = new GameObject().transform;
        Engine.Set(line.GetComponent<Laser>(), "endEffect", end.gameObject);
        Box(5, 0, .2f, 2, -45).AddComponent<Reflective>();
        Box(5, 5, 2, 1);
        Engine.Play(1);
        Assert.Equal(3, line.positionCount);
        Near(.1f, 0, line.GetPosition(0));
        Near(4.86f, 0, line.GetPosition(1));
        Near(4.86f, 4.5f, line.GetPosition(2));
        Near(4.86f, 4.5f, end.position);
    }

    [Fact]
    public void BeamEndsAfterAMissOr25Segments()
    {
        var errors = new StringWriter();
        Console.SetError(errors);
        var miss = Laser(0, 0, LaserType.Growth);
        Engine.Play(1);
        Assert.Equal(2, miss.positionCount);
        Near(100.1f, 0, miss.GetPosition(1));
        Assert.Contains("Couldn't find end point", errors.ToString());

        SceneManager.LoadScene(0);
        var trapped = Laser(0, 0, LaserType.Growth);
        Box(2, 0).AddComponent<Reflective>();
        Box(-2, 0).AddComponent<Reflective>();
        Engine.Play(1);
        Assert.Equal(26, trapped.positionCount);
    }

    [Fact]
    public void MatchingBeamChargesTheTargetWhichCompletesOnce()
    {
        Laser(0, 0, LaserType.Damaging);
        var target = Box(3, 0).AddComponent<LightTarget>();
        target.requiredLaserType = LaserType.Damaging;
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
        Laser(0, 0, LaserType.Growth);
        var target = Box(3, 0).AddComponent<LightTarget>();
        target.requiredLaserType = LaserType.Damaging;
        Engine.Set(target, "interactionSpeed", .1f);
        Engine.Play(5);
        Assert.Equal(1f, target.transform.localScale.x);

        for (var i = 0; i < 5; i++)
            target.OnLightTouch(LaserType.Damaging);
        Engine.Play(1);
        Assert.Equal(.74f, target.transform.localScale.x, 3);
        for (var i = 0; i < 6; i++)
            target.OnLightTouch(LaserType.Damaging);
        Assert.True(target.completed);
        Engine.Play(1);
        Assert.Equal(1.02f, target.transform.localScale.x, 3);
        Engine.Play(10);
        var held = target.transform.localScale.x;
        Assert.InRange(held, .995f, 1f);
        Engine.Play(5);
        Assert.Equal(held, target.transform.localScale.x);
    }

    [Fact]
    public void CompletedGrowerPlaysItsEffectAndGrowsTheBridge()
    {
        var bridge = Box(0, -.5f).transform;
        var effect = new GameObject().AddComponent<ParticleSystem>();
        Laser(0, 3, LaserType.Growth);
        var target = Box(3, 3).AddComponent<Grower>();
        Engine.Set(target, "objectToGrow", bridge);
        Engine.Set(target, "axisScale", AxisScale.x);
        Engine.Set(target, "scaleSpeed", 1f);
        Engine.Set(target, "onCompleteFX", effect);
        Engine.Set(target, "interactionSpeed", .5f);
        var down = new Vector3(0, -1, 0);
        Engine.Play(1);
        Assert.Equal(0f, bridge.localScale.x);
        Assert.False(Physics.Raycast(new Vector3(.4f, 1, 0), down, out _, 5));
        Engine.Play(60);
        Assert.True(effect.isPlaying);
        Assert.InRange(bridge.localScale.x, .97f, 1f);
        Assert.True(Physics.Raycast(new Vector3(.4f, 1, 0), down, out var hit, 5));
        Assert.Equal(bridge, hit.collider.transform);
    }

    [Fact]
    public void CompletedBurnableShrinksAwayAndLetsTheBeamThrough()
    {
        var line = Laser(0, .3f, LaserType.Damaging);
        var wall = Box(3, 0).AddComponent<Burnable>();
        wall.requiredLaserType = LaserType.Damaging;
        Engine.Set(wall, "objectToGrow", wall.transform);
        Engine.Set(wall, "axisScale", AxisScale.y);
        Engine.Set(wall, "scaleSpeed", 1f);
        Engine.Set(wall, "interactionSpeed", .5f);
        Engine.Play(2);
        Near(2.5f, .3f, line.GetPosition(1));
        Engine.Play(60);
        Assert.InRange(wall.transform.localScale.y, 0f, .03f);
        Near(100.1f, .3f, line.GetPosition(1));
    }

    [Fact]
    public void PlayerWalksAlongXOnTheGroundAndTheCameraFollows()
    {
        var camera = MainCamera(0, 0);
        Box(0, -.5f, 20, 1);
        var player = Player(0, .1f, 1);
        Engine.SetAxis("Horizontal", 1);
        Engine.Play(10);
        var position = player.transform.position;
        Near(1, .01f, position);
        Assert.Equal(0f, position.z);
        Assert.Equal(1f, player.anim.GetFloat("sp"));
        Assert.False(player.anim.GetBool("Idle"));
        Near(1, .01f, camera.transform.position);
        Assert.Equal(-10f, camera.transform.position.z);
    }

    [Fact]
    public void PlayerFallingBelowMinus2ReturnsToItsStart()
    {
        var player = Player(0, 0, 0);
        float lowest = 0;
        var returned = false;
        for (var frame = 0; frame < 60; frame++)
        {
            Engine.Play(1);
            var y = player.transform.position.y;
            returned |= y == 0 && lowest < -1;
            lowest = Math.Min(lowest, y);
        }
        Assert.True(returned);
        Assert.InRange(lowest, -2f, -1f);
    }

    [Fact]
    public void GroundCheckTriggersSetAndClearIsGrounded()
    {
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

    static GameObject RespawnZone(Vector3 respawnPos)
    {
        var spawn = new GameObject().transform;
        spawn.position = respawnPos;
        var zone = new GameObject();
        Engine.Set(zone.AddComponent<Respawner>(), "respawnPos", spawn);
        return zone;
    }

    [Fact]
    public void RespawnerMovesThePlayerOnCollisionOrTrigger()
    {
        var player = Player(5, 0, 0);
        var spawn = new Vector3(-3, 1, 0);
        var zone = RespawnZone(spawn);
        Engine.Play(1);
        zone.SendMessage("OnCollisionEnter", new Collision { collider = player.GetComponent<Collider>() });
        Assert.Equal(spawn, player.transform.position);
        player.transform.position = Vector3.one;
        zone.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(spawn, player.transform.position);
    }

    [Fact]
    public void RespawnerIgnoresOtherTagsAndObjects()
    {
        var player = Player(5, 0, 0);
        var zone = RespawnZone(new Vector3(-3, 1, 0));
        var tagged = Box(9, 9);
        tagged.tag = "Player";
        Engine.Play(1);
        var before = player.transform.position;
        zone.SendMessage("OnCollisionEnter", new Collision { collider = Box(8, 8).GetComponent<Collider>() });
        zone.SendMessage("OnTriggerEnter", tagged.GetComponent<Collider>());
        Assert.Equal(before, player.transform.position);
    }

    [Fact]
    public void EnteringThePortalShowsVictory()
    {
        var victory = new GameObject();
        victory.SetActive(false);
        var portal = new GameObject();
        portal.AddComponent<Portal>().Victory = victory;
        portal.SendMessage("OnTriggerEnter", Box(0, 0).GetComponent<Collider>());
        Assert.True(victory.activeSelf);
    }

    [Fact]
    public void DraggingRightTurnsTheMirrorClockwiseAndMovesTheBeam()
    {
        var line = Laser(0, 0, LaserType.Growth);
        var mirror = Box(5, 0, .2f, 2);
        mirror.AddComponent<Reflective>();
        Box(5, 5, 2, 1);
        Engine.Play(1);
        Near(-95.2f, 0, line.GetPosition(2));
        mirror.AddComponent<Rotatable>().OnDrag(new PointerEventData { delta = new Vector2(.25f, 0) });
        Near(.71f, -.71f, mirror.transform.right);
        Engine.Play(1);
        Near(4.86f, 4.5f, line.GetPosition(2));
    }

    [Fact]
    public void DraggingPutsTheObjectUnderTheMouse()
    {
        var camera = MainCamera(1, 1);
        camera.pixelWidth = 200;
        camera.pixelHeight = 100;
        var draggable = new GameObject().AddComponent<Draggable>();
        Input.mousePosition = new Vector3(150, 75, 0);
        draggable.OnDrag(new PointerEventData());
        Near(6, 3.5f, draggable.transform.position);
        Assert.Equal(-10f, draggable.transform.position.z);
    }

    [Fact]
    public void MenuButtonsLoadScenesAndQuit()
    {
        var menu = new GameObject();
        var manager = menu.AddComponent<MenuManager>();
        var open = menu.AddComponent<OpenMenu>();
        manager.StartGame();
        Assert.Equal(1, Engine.LoadedScene);
        open.OpenMainMenu();
        Assert.Equal(0, Engine.LoadedScene);
        open.OpenLevel();
        Assert.Equal(1, Engine.LoadedScene);
        manager.QuitGame();
        Assert.True(Engine.QuitAsked);
    }
}
