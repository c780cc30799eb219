// The host's part: loads "Main" for the platform given and runs frames of 1/60 s as typed commands say.
// See shared/EXAMPLE.md and README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Locomotion;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    public const float FrameTime = 1f / 60f;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "PC");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Run(line))
                break;
        }
    }

    public static void Start(string platform)
    {
        Engine.Reset();
        Screen.width = 1920;
        Screen.height = 1080;
        Scenes.Register((GameManager.PLATFORM)Enum.Parse(typeof(GameManager.PLATFORM), platform, true));
        SceneManager.LoadScene("Main", LoadSceneMode.Single);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.QuitRequested; i++)
            Engine.Step(FrameTime);
    }

    static int FramesFor(string seconds) { return (int)Math.Round(float.Parse(seconds, Inv) / FrameTime); }

    // Runs one command; false once the input should stop (quit, or src/ asked to quit).
    public static bool Run(string line)
    {
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return true;
        switch (a[0])
        {
            case "wait": Frames(FramesFor(a[1])); break;
            case "frames": Frames(int.Parse(a[1])); break;
            case "look":
                GameManager.Instance().CameraTransform.localRotation = Quaternion.Euler(a.Length > 2 ? float.Parse(a[2], Inv) : 0, float.Parse(a[1], Inv), 0);
                break;
            case "press":
            case "hold":
                Input.SetButton(a[1], true);
                Frames(a[0] == "hold" ? FramesFor(a[2]) : 1);
                Input.SetButton(a[1], false);
                Frames(1);
                break;
            case "key": Input.PressKey(a[1]); Frames(1); break;
            case "tap":
                Touch(TouchPhase.Began, float.Parse(a[1], Inv), float.Parse(a[2], Inv));
                Touch(TouchPhase.Ended, float.Parse(a[1], Inv), float.Parse(a[2], Inv));
                break;
            case "drag":
                float x1 = float.Parse(a[1], Inv), x2 = float.Parse(a[2], Inv);
                int n = Math.Max(2, FramesFor(a[3]));
                for (int i = 0; i < n; i++)
                    Touch(i == 0 ? TouchPhase.Began : i == n - 1 ? TouchPhase.Ended : TouchPhase.Moved, x1 + (x2 - x1) * i / (n - 1), Screen.height / 2);
                break;
            case "mouse":
                Input.SetAxis("Desktop_Mouse_X", float.Parse(a[1], Inv));
                Input.SetAxis("Desktop_Mouse_Y", float.Parse(a[2], Inv));
                Frames(1);
                Input.SetAxis("Desktop_Mouse_X", 0);
                Input.SetAxis("Desktop_Mouse_Y", 0);
                break;
            case "headset": OVRPlugin.userPresent = a[1] == "on"; break;
            case "click": Click(a[1], a[2], a.Length > 3 ? a[3] : null); break;
            case "state": Console.WriteLine(State()); break;
            case "show": Console.WriteLine(Show(a[1])); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + a[0]); break;
        }
        if (Application.QuitRequested)
            Console.WriteLine("Application.Quit");
        return !Application.QuitRequested;
    }

    static void Touch(TouchPhase phase, float x, float y)
    {
        Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, y) });
        Frames(1);
    }

    // What a UI button's OnClick does: the public METHOD of the first COMPONENT found, with ARG when given.
    static void Click(string component, string method, string arg)
    {
        Component target = AllObjects().SelectMany(o => o.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == component);
        MethodInfo m = target?.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= (arg == null ? 0 : 1));
        if (m == null)
        {
            Console.WriteLine("no " + component + "." + method);
            return;
        }
        object[] args = m.GetParameters().Select((p, i) => i == 0 && arg != null
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arg) : Convert.ChangeType(arg, p.ParameterType, Inv))
            : p.DefaultValue).ToArray();
        m.Invoke(target, args);
        Frames(1);
    }

    // Every object, those of the active scene first, inactive ones included.
    public static IEnumerable<GameObject> AllObjects()
    {
        List<Scene> scenes = new List<Scene> { SceneManager.GetActiveScene() };
        for (int i = 0; i < SceneManager.sceneCount; i++)
            scenes.Add(SceneManager.GetSceneAt(i));
        GameManager gm = GameManager.Instance();
        if (gm)
            scenes.Add(gm.gameObject.scene);
        return scenes.Where(s => s.IsValid() || s.name == "DontDestroyOnLoad").Distinct()
            .SelectMany(s => s.GetRootGameObjects()).SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        return new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
    }

    public static GameObject Find(string name) { return AllObjects().FirstOrDefault(o => o.name == name); }

    public static string Show(string name)
    {
        GameObject go = Find(name);
        if (!go)
            return "no " + name;
        Renderer r = go.GetComponent<Renderer>();
        UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
        string drawn = r ? " renderer=" + r.enabled : image ? " image=" + image.enabled + " " + image.color : "";
        return name + " active=" + go.activeInHierarchy + " pos=" + go.transform.position + " rot=" + go.transform.eulerAngles
            + " scale=" + go.transform.localScale + drawn;
    }

    public static string State()
    {
        GameManager gm = GameManager.Instance();
        WarpManager wm = gm.WarpManager;
        int current = gm.WarpMover.GetCurrentWarpPointInt();
        string vr = gm.CurrentPlatform == GameManager.PLATFORM.Google || gm.CurrentPlatform == GameManager.PLATFORM.Android
            ? GvrViewer.Instance.VRModeEnabled.ToString() : UnityEngine.VR.VRSettings.enabled.ToString();
        GameObject slide = gm.SlideSequencer ? ((GameObject[])Scenes.Get(gm.SlideSequencer, "m_slidesToShow")).FirstOrDefault(s => s.activeSelf) : null;
        ControllerCustomizer cabinet = UnityEngine.Object.FindObjectOfType<ControllerCustomizer>();
        return string.Format(Inv, "t={0:F2} unit={1} current={2} gazed={3} root={4} rootYaw={5:F0} camYaw={6:F0} move={7} fade={8} disabled={9} warping={10} vr={11} slide={12} cabinet={13}",
            Time.time, gm.LevelController.ActiveScene, wm && current >= 0 ? wm.GetWarpPoint(current).name : "none",
            wm && wm.GetCurrentWarpPoint() ? wm.GetCurrentWarpPoint().name : "none", gm.CameraRoot.position, gm.CameraRoot.eulerAngles.y,
            gm.CameraTransform.eulerAngles.y, Scenes.Get(gm.WarpMover, "m_movementType"), GameManager.ScreenFader.CurrentFadeState,
            gm.VRInterface.Disabled, gm.VRInterface.IsWarping, vr, slide ? slide.name : "none",
            cabinet ? ((Material)Scenes.Get(cabinet, "m_materialToAlter")).color.ToString() : "none");
    }
}
