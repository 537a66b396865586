// The start: does the engine's part and no more. It builds in code what the scene, prefabs and
// assets hold, runs frames at a fixed step, takes touches and taps from standard input and prints
// what the screen shows after each command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalsaLio.GameplayUI;
using HFramework.API;
using Planes.CoreModules;
using Planes.Game;
using Planes.Game.Aircrafts;
using Planes.Game.Bounduary;
using Planes.Game.Landing;
using Planes.GameInput;
using Planes.Levels;
using Planes.Sound;
using Planes.Trajectory;
using Planes.UI;
using Planes.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Vectrosity.Demos.Scripts.SplineFollow;

// Seconds of game time per simulated frame; at 0.02 a "wait 1" command runs 1 / 0.02 = 50 frames,
// and Spline prints once every 50 frames.
const float Step = 0.02f;
// Reflection flags that reach private instance members; they are used to fill serialized fields
// and to read Tutorial's private line field.
const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
// Build fills these while Engine.Load runs, and Run and Print read them, so neither may be called
// before Load.
Camera camera = null;
GameMaster game = null;
ViewController views = null;
Text[] hud = null;
AudioSource audio = null;
// The finger's position in world units. Run turns it into screen pixels every frame, and "move"
// slides it from here to the new point.
Vector3 touch = new Vector3(100, 100);
// Handheld's count at the previous Print, so a snapshot reports a vibration only when new ones
// happened since.
int vibrations = 0;
bool gameOver = false;

// With "spline" as the first argument only the spline demo runs, reading its markers from standard
// input; the planes scene is never built.
if (args.Length > 0 && args[0] == "spline")
{
    Spline();
    return;
}
Engine.Load(Build);
Run(1);
Print();
// Each input line is one command. Print runs after every command, unknown ones included, and the
// loop ends with standard input.
for (string line; (line = Console.ReadLine()) != null; Print())
{
    // Two "0" words are appended so that missing numbers read as zero: "down 1" becomes down 1 0
    // 0, and an empty line becomes 0 0, which falls to the help text.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("0").Append("0").ToArray();
    // The y index falls back to w[1] when there are three words or fewer, which keeps an empty
    // line (two words after padding) in range; "down 1 2" gives (1, 2) and "wait 3" gives (3, 0).
    Vector3 at = new Vector3(float.Parse(w[1]), float.Parse(w[w.Length > 3 ? 2 : 1]));
    switch (w[0])
    {
        case "play": game.Begin(); break;
        case "next": game.StartNextLevel(); break;
        case "continue": game.Continue(); break;
        case "skip": game.SkipLevel(); break;
        case "pause": HApi.PauseGame(); break;
        case "resume": HApi.ContinueGame(); break;
        case "god": game.isGodMode = !game.isGodMode; break;
        // The first number is seconds, rounded to whole frames: "wait 0.5" runs 25 frames.
        case "wait": Run((int)Math.Round(at.x / Step)); break;
        // Position and press land in the same frame, so InputController sees the button go down at
        // the new point.
        case "down": Input.mouseHeld = true; touch = at; Run(1); break;
        case "up": Input.mouseHeld = false; Run(1); break;
        case "move":
            Vector3 from = touch;
            // Splits the move into steps of at most 10 * Step = 0.2 world units, plus one frame. A
            // zero-length move still runs one frame, and the last step puts the touch exactly on
            // the target because i reaches frames.
            int frames = (int)Math.Ceiling(Vector3.Distance(from, at) / (10 * Step)) + 1;
            for (int i = 1; i <= frames; i++)
            {
                touch = from + (at - from) * ((float)i / frames);
                Run(1);
            }
            break;
        default: Console.WriteLine("commands: play next continue skip pause resume god wait down move up"); break;
    }
}

// Each frame first projects the world-space touch to screen pixels, because InputController reads
// Input.mousePosition and turns it back into world units with the same camera.
void Run(int frames)
{
    for (int i = 0; i < frames; i++)
    {
        Input.mousePosition = camera.WorldToScreenPoint(touch);
        Engine.Frame(Step);
    }
}

string P(Vector3 v) => $"({v.x:0.00}, {v.y:0.00})";

// Prints one snapshot: time and HUD texts, the layout, shown views, planes in the air, each
// strip's snapper and lit lights, the guide line, then one-shot events. The events are reset at
// the end so each is reported once.
void Print()
{
    Console.WriteLine($"t {Time.time:0.00} | {hud[0].text} | {hud[1].text} | {hud[2].text}");
    Console.WriteLine("layout " + Core.LevelSpawner.CurrentLevel.gameObject.name);
    foreach (View v in views.GetComponentsInChildren<View>().Where(v => v.IsShown))
    {
        // The finished and failed views add the values they were set up with. GameObject.Find only
        // finds active objects, so "skip offered" means the skip button is active.
        Console.WriteLine(v.gameObject.name + (v is LevelFinishedView r ? $": level {r.Level}, landed {r.Landed}, bonus {r.Bonus}"
            : v is LevelFailedView f ? $": landed {f.Landed}" + (GameObject.Find("skip button") ? ", skip offered" : "") : ""));
    }
    foreach (Aircraft plane in game.ATC.AircraftsInAir)
    {
        Console.WriteLine($"plane {plane.TargetStripType} {P(plane.transform.position)} heading {P(plane.transform.up)}");
    }
    foreach (LandingStrip strip in Core.LevelSpawner.CurrentLevel.Strips)
    {
        Transform snapper = strip.GetComponentInChildren<Snapper>().transform;
        LandingLight[] lights = strip.GetComponentsInChildren<LandingLight>();
        // A light counts as lit when its first child, the lamp that Layout creates inactive, is
        // active.
        int lit = lights.Count(l => l.transform.GetChild(0).gameObject.activeSelf);
        Console.WriteLine($"strip {strip.Type} snapper {P(snapper.position)} facing {P(snapper.up)} lights {lit}/{lights.Length}");
    }
    // Tutorial's guide line is a private field read by reflection. Once the tutorial object is
    // destroyed, Core.Tutorial converts to false and no guide is printed.
    var guide = Core.Tutorial ? (VectorLine)typeof(Tutorial).GetField("line", Any).GetValue(Core.Tutorial) : null;
    if (guide != null && guide.IsDrawn && guide.color.a > 0)
    {
        Console.WriteLine($"guide line drawn {guide.drawStart}-{guide.drawEnd}");
    }
    Console.Write(Handheld.vibrations > vibrations ? "vibration\n" : "");
    Console.Write(audio.isPlaying ? audio.clip.name + " sound\n" : "");
    Console.WriteLine(gameOver ? "game over\n" : "");
    // Stopping the source after the report means a later snapshot shows a sound only if something
    // plays it again.
    audio.Stop();
    vibrations = Handheld.vibrations;
    gameOver = false;
}

// Sets serialized fields by name, as Unity's loader does.
T Set<T>(T target, params object[] pairs)
{
    // Pairs run name, value, name, value. The target is boxed once so that a struct target is
    // changed in that copy, which is the one returned.
    object boxed = target;
    for (int i = 0; i < pairs.Length; i += 2)
    {
        // Walks up the base types because a private field is only found on the class that declares
        // it. A name that no class in the chain declares runs t to null and throws
        // NullReferenceException.
        Type t = boxed.GetType();
        while (t.GetField((string)pairs[i], Any) == null) t = t.BaseType;
        t.GetField((string)pairs[i], Any).SetValue(boxed, pairs[i + 1]);
    }
    return (T)boxed;
}

GameObject Obj(string name, Component parent = null, float x = 0, float y = 0, float angle = 0)
{
    var go = new GameObject(name);
    go.transform.SetParent(parent?.transform);
    go.transform.localPosition = new Vector3(x, y);
    go.transform.localAngle = angle;
    return go;
}

T Add<T>(string name, Component parent = null, params object[] pairs) where T : Component, new() => Set(Obj(name, parent).AddComponent<T>(), pairs);

T Asset<T>(params object[] pairs) where T : ScriptableObject, new() => Set(ScriptableObject.CreateInstance<T>(), pairs);

// Builds a plane prefab, kept out of play until it is cloned: an AutoPilot at speed 2, the edge
// bouncer, a non-trigger 0.3 collider so planes collide, and the Aircraft with its strip type.
Aircraft Plane(LandStripType type)
{
    GameObject go = Engine.Prefab(Obj(type.ToString()));
    Set(go.AddComponent<AutoPilot>(), "speed", 2f);
    go.AddComponent<BounduaryBouncer>();
    go.AddComponent<CircleCollider2D>().radius = 0.3f;
    return Set(go.AddComponent<Aircraft>(), "targetStripType", type);
}

// Builds a layout prefab. Each strip sits at (x, y), turned angle degrees, with a snapper trigger
// as its first child, four lights 0.4 apart, and a landing path from its origin to 1.5 below it in
// its own frame.
LevelEnvironmentData Layout(string name, params (LandStripType type, float x, float y, float angle)[] strips)
{
    LevelEnvironmentData root = Engine.Prefab(Obj(name)).AddComponent<LevelEnvironmentData>();
    foreach (var s in strips)
    {
        Transform strip = Obj("strip", root, s.x, s.y, s.angle).transform;
        Add<CircleCollider2D>("snapper", strip, "isTrigger", true);
        Set(strip.GetChild(0).gameObject.AddComponent<Snapper>(), "maxSnapAngle", 90f);
        Lights lights = Add<Lights>("lights", strip);
        for (int i = 0; i < 4; i++)
        {
            Obj("lamp", Obj("light", lights, 0, -0.4f * i).AddComponent<LandingLight>()).SetActive(false);
        }
        typeof(Lights).GetMethod("AddChildsToComponent", Any).Invoke(lights, null);
        Set(strip.gameObject.AddComponent<LandingStrip>(), "type", s.type, "landingStart", Points(strip, (0, 0), (0, -1.5f)));
    }
    return root;
}

LevelData Data(int idx, int toLand, int maxInAir, float flightSpeed) =>
    Set(new LevelData(), "levelIdx", idx, "aircraftsToLandCount", toLand, "maxPlanesInAir", maxInAir, "spawnSpeed", 1f, "flightSpeedFactor", flightSpeed);

List<Transform> Points(Component parent, params (float x, float y)[] points) => points.Select(p => Obj("point", parent, p.x, p.y).transform).ToList();

void Build()
{
    // This is the only camera, so Camera.main returns it. At the origin, with 1000 pixels for 10
    // units, the view spans x from -3 to 3 and y from -5 to 5.
    camera = Obj("camera").AddComponent<Camera>();
    Aircraft jet = Plane(LandStripType.Jet);
    var config = Asset<CustomConfig>("gamesLostToShowSkipButton", 2, "minLevelToShowSkipButton", 2, "spawnInterval", 2f, "aircrafts",
        new List<AircraftData> { Set(new AircraftData(), "prefab", jet), Set(new AircraftData(), "landingStripType", LandStripType.Helicopter, "prefab", Plane(LandStripType.Helicopter)) });
    // Layout B turns the jet strip 180 degrees at the top, so its landing path runs from (1.5, 3)
    // up to (1.5, 4.5).
    var levels = Asset<LevelsAsset>("levels", new List<LevelEnvironmentData>
    {
        Layout("Layout A", (LandStripType.Jet, -1.5f, -3, 0), (LandStripType.Helicopter, 1.5f, -3, 0)),
        Layout("Layout B", (LandStripType.Jet, 1.5f, 3, 180), (LandStripType.Helicopter, -1.5f, -3, 0))
    });
    var core = Add<Core>("core");
    game = Add<GameMaster>("game master");
    Set(game, "spawner", game.gameObject.AddComponent<PlanesSpawner>());
    var finger = Add<Finger>("finger");
    Set(finger.gameObject.AddComponent<CircleCollider2D>(), "isTrigger", true, "radius", 0.05f);
    var tutorial = Add<Tutorial>("tutorial", null, "segments", 40, "speed", 20f, "aircraftPrefab", jet,
        "tutorialLevelsAsset", Asset<LevelsAsset>("levels", new List<LevelEnvironmentData> { Layout("Tutorial", (LandStripType.Jet, 0, -3, 0)) }));
    Set(tutorial, "spawnPoint", Points(tutorial, (0, 3))[0], "linePoints", Points(tutorial, (0, 3), (1.5f, 0), (0, -3)),
        "secondSpawnPoints", Points(tutorial, (-2, 4), (2, 4)));
    // Level 0 needs 3 landings with at most 2 planes in the air, level 1 needs 2 with 1, and level
    // 2 needs 4 with 2 at 1.2 times flight speed.
    Set(core, "game", game, "gameInput", Add<InputController>("input", null, "finger", finger), "tutorial", tutorial, "customConfig", config,
        "pathData", Asset<PathData>("pointsToUpdate", 5), "levelsAsset", levels, "levelSpawner", Add<LevelSpawner>("level spawner"),
        "levelDataAsset", Asset<LevelDataAsset>("levels", new List<LevelData> { Data(0, 3, 2, 1), Data(1, 2, 1, 1), Data(2, 4, 2, 1.2f) }));

    views = Add<ViewController>("views");
    Set(views, "startView", Add<StartView>("start view", views), "resultScreen", Add<LevelFinishedView>("result view", views),
        "levelFailedView", Add<LevelFailedView>("failed view", views), "skipButton", Obj("skip button", views));
    Add<PauseButton>("pause button", views);
    views.gameObject.AddComponent<GameOverListener>().AddGameOverAction(() => gameOver = true);
    hud = new[] { Add<Text>("level"), Add<Text>("landed"), Add<Text>("total") };
    Add<HudView>("hud", null, "levelText", hud[0], "landedText", hud[1], "totalText", hud[2]);
    audio = Add<AudioSource>("sound");
    Set(audio.gameObject.AddComponent<SoundController>(), "audioSource", audio, "clips", new List<AudioClip> { new AudioClip { name = "crash" } });
}

// The spline demo's scene: markers from standard input, NAME X Y Z a line, and the cube.
void Spline()
{
    SplineFollow3D follow = null;
    Engine.Load(() =>
    {
        for (string line; (line = Console.ReadLine()) != null;)
        {
            float[] p = line.Split(' ').Skip(1).Select(float.Parse).ToArray();
            Obj(line.Split(' ')[0]).transform.position = new Vector3(p[0], p[1], p[2]);
        }
        follow = Add<SplineFollow3D>("spline");
        follow.cube = Obj("cube").transform;
    });
    // Prints the cube once per simulated second, for 1 / speed seconds plus two more. Each second
    // is one printed frame and 49 more, 50 frames at 0.02.
    for (int second = 0; second <= 1 / follow.speed + 2; second++)
    {
        Engine.Frame(Step);
        Vector3 p = follow.cube.position;
        Console.WriteLine($"t {second} cube ({p.x:0.00}, {p.y:0.00}, {p.z:0.00})");
        for (int i = 1; i < 1 / Step; i++)
        {
            Engine.Frame(Step);
        }
    }
}
