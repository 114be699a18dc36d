// The start: does Unity's part of opening the game. It creates the root objects of the scene the
// game expects, runs the engine stand-in's frame loop, and reads a remote control from standard input:
//   a KeyCode name (RightArrow, Return, Escape, ...)  presses that key for one frame
//   show                                              prints the screen
//   wait N                                            lets N seconds of game time pass
//   hold KEY N                                        holds a key down for N seconds (a long press)
//   type TEXT                                         puts TEXT into the focused text input (the on-screen
//                                                     keyboard), which then loses the focus as the keyboard
//                                                     closes; `type` alone empties it
//   click NAME                                        a pointer click on the topmost shown, touchable object named
//                                                     NAME: a text input takes the focus, anything else gets the
//                                                     click a TV button's OK gives it
// After each line the loop runs on in simulated time until the screen is idle (and no server reply is awaited).
// `Player test` opens the second scene (src/test) instead of the main one. GAME_PLATFORM names the
// Application.platform the game sees (a RuntimePlatform name, e.g. WindowsPlayer; default Android).
using System;
using System.Threading;
using Tracing = System.Diagnostics.Tracing;
using UnityEngine;
using UnityEngine.SceneManagement;
using FairyGUI;

public static class Player
{
    /// <summary>The main scene's root objects, as the scene file would create them.</summary>
    public static void CreateMainScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        new GameObject("UIManager").AddComponent<UIManager>();
        CreateAudioManager();
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    static void CreateAudioManager()
    {
        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();
    }

    /// <summary>The second scene (src/test): its root object with test.UIManager.</summary>
    public static void CreateTestScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        new GameObject("UIManager").AddComponent<test.UIManager>();
        CreateAudioManager();
    }

    /// <summary>Opens scene 0 of the build: the main scene, or the test scene.</summary>
    public static void Start(bool testScene)
    {
        SceneManager.SceneBuilders[0] = testScene ? (Action)CreateTestScene : CreateMainScene;
        SceneManager.LoadScene(0);
    }

    /// <summary>A pointer click on the topmost shown, touchable object of that name; false when the screen has none.</summary>
    public static bool Click(string name)
    {
        GObject target = Topmost(GRoot.inst, name);
        if (target == null)
        {
            return false;
        }
        try
        {
            if (target is GTextInput input)
            {
                input.RequestFocus();
            }
            else
            {
                target.asButton?.FireClick(false);
                target.onClick.Call();
            }
        }
        catch (Exception e)
        {
            EngineLoop.Report(e);
        }
        return true;
    }

    // Children are drawn in order, each over its parent and the siblings before it: the last match is on top.
    // A hidden or untouchable object hides its children from the pointer too.
    static GObject Topmost(GComponent parent, string name)
    {
        GObject found = null;
        foreach (GObject child in parent.GetChildren())
        {
            if (!child.displayObject.gameObject.activeSelf || child.alpha <= 0 || !child.touchable)
            {
                continue;
            }
            if (child.name == name)
            {
                found = child;
            }
            if (child is GComponent com)
            {
                found = Topmost(com, name) ?? found;
            }
        }
        return found;
    }

    public static void Main(string[] args)
    {
        Application.QuitHandler = () => Environment.Exit(0);
        if (Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform platform))
        {
            Application.platform = platform;
        }
        // A request on its way to a server is not idle: while the game waits for one (its network spinner is up,
        // a message is queued or an HTTP request is out), frames keep the pace of real time so that the reply can arrive.
        HttpRequests http = new HttpRequests();
        Func<bool> onNetwork = () => NetManager.HasMessageToRequest() || TcpLoadingPanel.GetInstance().IsShow() || HttpLoadingPanel.GetInstance().IsShow() || http.Busy;
        EngineLoop.BusySources.Add(onNetwork);
        EngineLoop.OnFrame += () => { if (onNetwork()) System.Threading.Thread.Sleep(33); };
        Start(args.Length > 0 && args[0] == "test");
        EngineLoop.RunUntilIdle();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words[0] == "show")
            {
                Console.WriteLine(GRoot.inst.Print());
            }
            else if (words[0] == "wait" && words.Length > 1)
            {
                EngineLoop.RunFor(float.Parse(words[1]));
            }
            else if (words[0] == "hold" && words.Length > 2 && Enum.TryParse(words[1], out KeyCode held))
            {
                EngineLoop.HoldKey(held, float.Parse(words[2]));
                EngineLoop.RunUntilIdle();
            }
            else if (words[0] == "type")
            {
                if (GRoot.inst.focus != null)
                {
                    GRoot.inst.focus.text = line.Length > 4 ? line.Substring(5) : string.Empty;
                    GRoot.inst.focus = null;
                }
                EngineLoop.RunUntilIdle();
            }
            else if (words[0] == "click" && words.Length > 1)
            {
                if (Click(words[1]))
                {
                    EngineLoop.RunUntilIdle();
                }
                else
                {
                    Console.WriteLine("no shown, touchable " + words[1] + " on the screen");
                }
            }
            else if (Enum.TryParse(words[0], out KeyCode key))
            {
                EngineLoop.PressKey(key);
                EngineLoop.RunUntilIdle();
            }
            else
            {
                Console.WriteLine("? " + line);
            }
        }
    }
}

// HTTP requests in flight, from .NET's own HTTP events: busy from a request's start until a moment after its reply
// has come (time for the game to read it and take it on a frame).
sealed class HttpRequests : Tracing.EventListener
{
    int inFlight;
    long lastStop;

    public bool Busy { get { return Volatile.Read(ref inFlight) > 0 || Environment.TickCount64 - Interlocked.Read(ref lastStop) < 300; } }

    protected override void OnEventSourceCreated(Tracing.EventSource source)
    {
        if (source.Name == "System.Net.Http")
        {
            EnableEvents(source, Tracing.EventLevel.Informational);
        }
    }

    protected override void OnEventWritten(Tracing.EventWrittenEventArgs e)
    {
        if (e.EventName == "RequestStart")
        {
            Interlocked.Increment(ref inFlight);
        }
        else if (e.EventName == "RequestStop")
        {
            Interlocked.Exchange(ref lastStop, Environment.TickCount64);
            Interlocked.Decrement(ref inFlight);
        }
    }
}
