// The host's commands: frames, taps and drags through the real input path, keys, joystick buttons, GUI typing and
// clicks, pause and resume, and a printout of the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Every Step advances the clock by this amount, and "wait" converts seconds into frames with
    /// it.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static readonly string[] SceneOrder =
    {
        "Logo", "BigDiceTitle", "ArcadeTitle", "BigDiceTutorial", "BigDiceStageTwo", "BigDicePromotion", "TitleStage",
        "GamebitStage", "LotteryStage", "PadTitle", "ArcadeGameBitStage", "PadGameBitStage", "JoystickDetect",
        "NewBehaviourScript", "SampleInfo",
    };

    /// <summary>
    /// Must run before Start. Reset empties the world, and then the scene table and builder are
    /// installed. The platform chosen here decides whether Drag sends touches (Android) or mouse
    /// input (editor).
    /// </summary>
    public static void Setup(bool editor)
    {
        Engine.Reset();
        Engine.Scenes = SceneOrder.ToList();
        Engine.BuildScene = Scenes.Build;
        Engine.SceneLoaded = (index, name) => Engine.Log("== scene " + index + " " + name);
        Application.platform = editor ? RuntimePlatform.WindowsEditor : RuntimePlatform.Android;
    }

    public static void Start(string scene)
    {
        Engine.LoadLevel(scene);
    }

    public static void Frames(int count)
    {
        // Stops early once the game has asked to quit, so no frames run after OnApplicationQuit.
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step(FrameTime);
    }

    /// <summary>Runs one command line; false once the game has quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return !Engine.QuitRequested;
        // rest is everything after the command word with its inner spaces kept, so "tap" treats it
        // as one whole object name or point.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            // For example, "wait 0.5" gives 0.5 / (1/30) = 15 frames, rounded to the nearest whole
            // frame. A malformed number throws out of Run.
            case "wait": Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime)); break;
            // A tap is a three-step drag on one spot: a press, a move in place, and a release,
            // each in its own frame.
            case "tap": Drag(new[] { rest, rest, rest }); break;
            case "drag": Drag(words.Skip(1).ToArray()); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); Frames(1); break;
            case "joy": foreach (string b in words.Skip(1)) Input.PressButton(b); Frames(1); break;
            // Drops the first five characters of the trimmed line ("type" and one space), so the
            // typed text keeps any further spacing. A bare "type" types an empty string.
            case "type": GUI.Type(line.TrimStart().Substring(Math.Min(5, line.TrimStart().Length))); Frames(1); break;
            case "click": GUI.Click(rest); Frames(1); break;
            // Pause and resume only send the message; no frame is stepped.
            case "pause": Engine.Broadcast("OnApplicationPause", true); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); break;
            case "show": Console.WriteLine(Show()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return !Engine.QuitRequested;
    }

    /// <summary>Press on the first object (or screen point x,y), move across the others, release on the last.</summary>
    static void Drag(string[] names)
    {
        Vector3[] points = new Vector3[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            string[] xy = names[i].Split(',');
            // An entry with exactly one comma is always read as a screen point and never looked up
            // as an object name.
            if (xy.Length == 2) { points[i] = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0); continue; }
            GameObject go = GameObject.Find(names[i]);
            // Every point is resolved before any input is sent, so one missing object cancels the
            // whole drag with nothing pressed.
            if (go == null) { Console.WriteLine("no active object " + names[i]); return; }
            points[i] = ScreenPoint(go);
        }
        for (int i = 0; i < points.Length; i++)
        {
            bool last = i == points.Length - 1;
            // Finger 0 gets Began on the first point, Ended on the last and Moved in between. The
            // mouse is held on every point but the last, where it is released.
            if (Application.platform == RuntimePlatform.Android)
                Input.AddTouch(0, points[i], i == 0 ? TouchPhase.Began : last ? TouchPhase.Ended : TouchPhase.Moved);
            else
                Input.SetMouse(points[i], !last);
            // One frame per point, so each phase is seen by a separate Update.
            Frames(1);
        }
    }

    public static Vector3 ScreenPoint(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        // Aims at the BoxCollider's centre scaled by the world scale, without rotation. Without a
        // collider it aims at the object's own position.
        Vector3 world = go.transform.position + (box != null ? Vector3.Scale(go.transform.lossyScale, box.center) : Vector3.zero);
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector3(p.x, p.y, 0);
    }

    public static string Show()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
        // Only active, live objects are listed, each by its full path from the root, e.g.
        // "MiddleCenter/StartBtn/How2Play".
        foreach (GameObject go in Engine.Live().Where(g => g.activeInHierarchy))
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
            tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
            GUITexture tex = go.GetComponent<GUITexture>();
            string info = "";
            if (sprite != null) info += " sprite=" + sprite.spriteName + " alpha=" + sprite.color.a.ToString("0.00", CultureInfo.InvariantCulture);
            // Line breaks are escaped so each object stays on a single output line.
            if (text != null && text.text != string.Empty) info += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
            if (tex != null) info += " alpha=" + tex.color.a.ToString("0.00", CultureInfo.InvariantCulture);
            sb.AppendLine("  " + path + info);
        }
        foreach (string drawn in GUI.Drawn) sb.AppendLine("  gui " + drawn);
        // TrimEnd drops the newline left by the last AppendLine.
        return sb.ToString().TrimEnd();
    }
}
