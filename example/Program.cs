// Stand-in for the Unity player and the game's scene: builds the objects that the scripts are attached to,
// then runs the frames, calling Start, Update and OnTriggerEnter as Unity does.
// dotnet run --project example -- MAP SCRIPT
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static GameObject robot;
    public static ScriptingEngine scripter;
    public static Text hud;

    static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static HashSet<GameObject> touching = new HashSet<GameObject>();

    public static void Main(string[] args)
    {
        // args[0] is the map path and args[1] the script path; with fewer than two arguments this
        // throws before anything is built.
        BuildScene(args[0], args[1]);
        Run();
        // The HUD text is printed only once, after the last frame has run.
        Console.WriteLine(hud.text);
    }

    public static void BuildScene(string map, string script)
    {
        // les scripts lisent les nombres avec une virgule
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        GameStart.szPath2MapData = map;
        ScriptingEngine.szPath2Script = script;
        // BuildScene can run many times in one process, and the tests call it for each case.
        // Without these clears, objects from the previous build would still get Start, Update and
        // trigger calls.
        GameObject.scene.Clear();
        started.Clear();
        touching.Clear();

        robot = new GameObject("robot");
        robot.AddComponent<GameController>();
        robot.AddComponent<RobotStateHandler>();
        // Each sound gets its own object, so it can be looked up by its tag. FindWithTag returns
        // the first object in the scene with that tag.
        foreach (string sound in new string[] { "hit-sound", "start-sound", "gameover-sound", "finish-sound" })
        {
            GameObject o = new GameObject(sound);
            o.tag = sound;
            o.AddComponent<AudioSource>();
        }
        scripter = new GameObject("scripting").AddComponent<ScriptingEngine>();
        new GameObject("map").AddComponent<GameStart>();
        GameObject ui = new GameObject("hud");
        hud = ui.AddComponent<Text>();
        ui.AddComponent<ScrollingUI>().text = hud;

        // This is the prototype cylinder. Resources.Add takes it out of the scene, so it never
        // gets Start or triggers itself. Instantiate copies its tag and components into a new
        // scene object, and the "cylindre" tag is what the trigger loop below matches.
        GameObject cylinder = new GameObject("MyCylinder");
        cylinder.tag = "cylindre";
        cylinder.AddComponent<CylinderHandler>();
        cylinder.AddComponent<Renderer>();
        cylinder.AddComponent<Collider>();
        Resources.Add("MyCylinder", cylinder);
        foreach (string color in new string[] { "red-cylinder-opaque", "green-cylinder-opaque", "blue-cylinder-opaque", "gray-cylinder" })
        {
            // Resources.Load returns null for a name that was never added.
            Resources.Add(color, new Material(color));
        }
    }

    public static void Run()
    {
        // At least one frame runs before Ended is checked, so every Start has been called before
        // the end conditions read the state.
        do
        {
            Frame();
        }
        while (!Ended());
    }

    public static void Frame()
    {
        // Time is fixed per frame rather than measured: for example, a RefreshRate of 50 gives
        // 0.02 s.
        Time.deltaTime = 1.0f / Params.RefreshRate;

        // Start, y compris pour les objets crees par un autre Start (les cylindres)
        List<MonoBehaviour> toStart;
        // Behaviours is read again on each pass, so objects that Instantiate adds during a Start
        // are started in this same frame. The loop ends on the first pass that finds nothing new.
        while ((toStart = Behaviours().FindAll(b => !started.Contains(b))).Count > 0)
        {
            foreach (MonoBehaviour b in toStart)
            {
                started.Add(b);
                Call(b, "Start");
            }
        }
        // Behaviours returns a fresh list, so objects created during Update don't disturb this
        // loop. They get their Start in the next frame.
        foreach (MonoBehaviour b in Behaviours())
        {
            Call(b, "Update");
        }

        // trigger : rayon du cylindre 0.5 + demi-voie du robot
        float fReach = 0.5f + robot.GetComponent<RobotStateHandler>().fE / 2.0f;
        foreach (GameObject o in GameObject.scene)
        {
            if (o.tag != "cylindre")
            {
                continue;
            }
            if (Vector3.Distance(o.transform.position, robot.transform.position) >= fReach)
            {
                touching.Remove(o);
            }
            else if (touching.Add(o))
            {
                // Every behaviour on the robot receives the cylinder's Collider, as Unity passes
                // the other collider.
                foreach (MonoBehaviour b in robot.GetComponents<MonoBehaviour>())
                {
                    Call(b, "OnTriggerEnter", o.GetComponent<Collider>());
                }
            }
        }
    }

    // fin du script (FINISH ou apres sa derniere ligne), ou plus de temps ou de carburant
    public static bool Ended()
    {
        RobotStateHandler state = robot.GetComponent<RobotStateHandler>();
        return !robot.GetComponent<GameController>().isScriptRunning || scripter.szCurrentCommand == "FINISH" ||
               state.fRemainingTime <= 0.0f || state.fFuel <= 0.0f;
    }

    /// <summary>
    /// Components are flattened in scene order and then component order, and each call builds a new
    /// list.
    /// </summary>
    static List<MonoBehaviour> Behaviours()
    {
        List<MonoBehaviour> list = new List<MonoBehaviour>();
        foreach (GameObject o in GameObject.scene)
        {
            list.AddRange(o.GetComponents<MonoBehaviour>());
        }
        return list;
    }

    static void Call(MonoBehaviour b, string method, params object[] args)
    {
        // Public and private instance methods are both found. A behaviour that lacks the named
        // method is skipped without error.
        MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m != null)
        {
            m.Invoke(b, args);
        }
    }
}
