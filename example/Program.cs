// Stands in for the Unity player and the game's scenes: it builds the menu and the level as their scenes
// would, plays frames and hands input, drag, trigger and collision events to the game's scripts.
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;

GameObject Make(float x, float y, float width = 1, float height = 1, bool solid = true)
{
    var made = new GameObject();
    made.transform.position = new Vector3(x, y, 0);
    made.transform.localScale = new Vector3(width, height, 1);
    if (solid)
        made.AddComponent<Collider>();
    return made;
}

// Puts a non-solid emitter at x = -2 and fills its laserType and endEffect fields as the inspector
// would. The LineRenderer can be added after the Laser because Awake and Start run only at the
// next Engine.Play.
LineRenderer Laser(float y, LaserType type)
{
    var laser = Make(-2, y, solid: false).AddComponent<Laser>();
    Engine.Set(laser, "laserType", type);
    Engine.Set(laser, "endEffect", Make(-2, y, solid: false));
    return laser.gameObject.AddComponent<LineRenderer>();
}

// A null objectToGrow falls back to the target's own transform.
T Target<T>(float x, float y, LaserType type, Transform objectToGrow, AxisScale axis) where T : LightTarget
{
    var target = Make(x, y).AddComponent<T>();
    target.requiredLaserType = type;
    Engine.Set(target, "objectToGrow", objectToGrow ?? target.transform);
    Engine.Set(target, "axisScale", axis);
    Engine.Set(target, "scaleSpeed", 2f);
    return target;
}

string Beam(LineRenderer line) => string.Join(" ", Enumerable.Range(0, line.positionCount).Select(line.GetPosition));

// Loading a scene clears every object, this menu object included, so the level has to be built
// after this call.
new GameObject().AddComponent<MenuManager>().StartGame();
Console.WriteLine($"Main menu, Start game: loaded scene {Engine.LoadedScene}");

var camera = Make(0, 1, solid: false);
camera.tag = "MainCamera";
camera.transform.position = new Vector3(0, 1, -10);
camera.AddComponent<Camera>();
camera.AddComponent<CinemachineVirtualCamera>();
var player = Make(0, .1f);
player.tag = "Player";
player.AddComponent<CharacterController>();
var movement = player.AddComponent<CharacterMovement>();
movement.anim = player.AddComponent<Animator>();
var feet = new GameObject();
Engine.Set(feet.AddComponent<GroundCheck>(), "movement", player);
// The two grounds span x -3 to 5 and 5.8 to 13.8, both with their top at y 0. The bridge, 4.9 to
// 5.9 at full width, covers the gap between them.
var ground = Make(1, -.5f, 8).GetComponent<Collider>();
Make(9.8f, -.5f, 8);
// The wall spans x 2.5 to 3.5 and y 0 to 1, across both the player's path and the damaging beam at
// y .8.
var wall = Target<Burnable>(3, .5f, LaserType.Damaging, null, AxisScale.y);
Engine.Set(wall, "interactionSpeed", .02f);
var bridge = Make(5.4f, -.5f).transform;
var bridgeTarget = Target<Grower>(4, 6, LaserType.Growth, bridge, AxisScale.x);
var effect = new GameObject().AddComponent<ParticleSystem>();
Engine.Set(bridgeTarget, "onCompleteFX", effect);
var damaging = Laser(.8f, LaserType.Damaging);
var growth = Laser(3, LaserType.Growth);
// A thin mirror across the growth beam at y 3; the drag below turns it so that beam can go up
// toward the bridge target at (4, 6).
var mirror = Make(4, 3, .2f, 2);
mirror.AddComponent<Reflective>();
var box = new GameObject().AddComponent<Draggable>();
var killZone = Make(5.4f, -2).AddComponent<Respawner>();
Engine.Set(killZone, "respawnPos", Make(-2, .1f, solid: false).transform);
var portal = Make(12, .5f).AddComponent<Portal>();
// Triggers are skipped by CharacterController.Move's cast, so the player walks into the portal
// instead of stopping short of it.
portal.GetComponent<Collider>().isTrigger = true;
portal.Victory = new GameObject();
portal.Victory.SetActive(false);

Engine.Play(1);
Console.WriteLine($"Damaging beam: {Beam(damaging)}\nGrowth beam: {Beam(growth)}");
mirror.AddComponent<Rotatable>().OnDrag(new PointerEventData { delta = new Vector2(.25f, 0) });
// With the default 1920 by 1080 screen and size 5, a pixel is 10/1080 world units. This point
// therefore lies about 4.44 right of and 2.5 above the camera's position.
Input.mousePosition = new Vector3(1440, 810, 0);
box.OnDrag(new PointerEventData());
Console.WriteLine($"Mirror dragged right, its right is {mirror.transform.right}; box dragged to {box.transform.position}");
Engine.SetAxis("Horizontal", 1);
var grounded = false;
for (var frame = 2; !portal.Victory.activeSelf && frame < 1000; frame++)
{
    // Snapshot of both flags, so a completion is printed only on the frame it changes.
    var completed = (wall.completed, bridgeTarget.completed);
    Engine.Play(1);
    var at = player.transform.position;
    if (frame == 2)
        Console.WriteLine($"Growth beam off the turned mirror: {Beam(growth)}");
    if (completed != (wall.completed, bridgeTarget.completed))
        Console.WriteLine($"frame {frame}: wall target completed {wall.completed}, bridge target completed {bridgeTarget.completed}, effect playing {effect.isPlaying}");
    // The controller stops .01 short of the ground's top at 0, so a y within .02 of .01 counts as
    // standing. Enter and exit are sent only when that state flips.
    if (Math.Abs(at.y - .01f) < .02f != grounded)
    {
        grounded = !grounded;
        feet.SendMessage(grounded ? "OnTriggerEnter" : "OnTriggerExit", ground);
        Console.WriteLine($"frame {frame}: player at {at}, isGrounded {movement.isGrounded}");
    }
    if (at.y < -1)
    {
        killZone.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Console.WriteLine($"frame {frame}: player fell into the gap; the Respawner moved it to {player.transform.position}");
    }
    // The portal box spans x 11.5 to 12.5.
    if (at.x > 11.5f)
        portal.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
    if (frame % 25 == 0 || portal.Victory.activeSelf)
        Console.WriteLine($"frame {frame}: player {at}, sp {movement.anim.GetFloat("sp")}, camera {camera.transform.position}; " +
            $"progress {Engine.Get(wall, "curProgress"):F2} and {Engine.Get(bridgeTarget, "curProgress"):F2} (scale {bridgeTarget.transform.localScale.x:F2}), wall {wall.transform.localScale}, bridge {bridge.localScale}");
}
Console.WriteLine($"Victory shown: {portal.Victory.activeSelf}; damaging beam: {Beam(damaging)}");

new GameObject().AddComponent<OpenMenu>().OpenMainMenu();
Console.WriteLine($"Open main menu: loaded scene {Engine.LoadedScene}");
new GameObject().AddComponent<MenuManager>().QuitGame();
Console.WriteLine($"Quit game: quitting asked {Engine.QuitAsked}");
