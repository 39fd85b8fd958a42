/*
 * Drives the game from a text script. Main registers the scene builders before asking for scene 0,
 * because SceneManager.LoadScene only records the request and the first Frame builds the scene at
 * its end. Each later line goes to Step, which turns it into frames through Frames, into a button
 * press through Click, or into a dump of one object through Show. Frame wraps Engine.Frame, adds
 * footstep messages and keeps its count in walkingFrames across all steps. After every step State
 * prints one line; the sound events in it are only those posted during that step, because Main
 * clears the list first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads scene 0, then reads one step a line from standard input, runs
/// its frames with the keys and mouse it names, and prints the game's state after each step.
/// </summary>
public static class Host
{
    static readonly KeyCode[] noKeys = new KeyCode[0];
    static int walkingFrames;

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Frame();
        Console.WriteLine(State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            AkSoundEngine.posted.Clear();
            Step(line);
            Console.WriteLine(State());
        }
    }

    // One frame; while the player's model plays the walk clip, its Step event every 15 frames.
    public static void Frame()
    {
        Engine.Frame();
        GameObject model = GameObject.Find("PlayerModel");
        // The walking count survives across steps: two walks of 10 frames each send one Step, on
        // the 15th walking frame overall. In scene 0 GameObject.Find finds no model, so the test
        // on model skips the rest there.
        if (model && model.GetComponent<Animator>().GetFloat("speedPercent") == 1 && ++walkingFrames % 15 == 0)
            model.SendMessage("Step");
    }

    public static void Step(string line)
    {
        // Words are split on runs of spaces. For hold, keys are joined with + and parsed ignoring
        // case, so "hold w+leftshift 20" holds both keys for 20 frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "wait":
                // The count is truncated, so "wait 2.9" runs 2 frames.
                Frames((int)Number(1), noKeys, 0, 0);
                break;
            case "hold":
                Frames((int)Number(2), words[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray(), 0, 0);
                break;
            case "mouse":
                // "mouse 5 -2 10" moves the mouse by 5 and -2 on each of the 10 frames, not only
                // on the first.
                Frames((int)Number(3), noKeys, Number(1), Number(2));
                break;
            case "click":
                // The path is taken from the raw line rather than from words, so a name with a
                // space, such as Main Camera, still reaches Click whole.
                Click(line.Substring(6));
                break;
            case "show":
                Console.WriteLine(Show(line.Substring(5)));
                break;
            default:
                Console.WriteLine("unknown step: " + line);
                break;
        }
        if (SceneManager.activeSceneIndex == 1)
            Manager<DebugTextThing>.Instance.AddText("[" + line + "]");
    }

    // The keys are held for all the frames and pressed on the first.
    static void Frames(int count, KeyCode[] keys, float mouseX, float mouseY)
    {
        for (int i = 0; i < count; i++)
        {
            Input.Set(keys, i == 0, mouseX, mouseY);
            Frame();
        }
        // Clearing the input afterwards keeps the last keys from reaching frames that run later,
        // such as the frames Click runs.
        Input.Set(noKeys, false, 0, 0);
    }

    // Clicked in a frame after the scripts' Start, which adds the buttons' listeners.
    static void Click(string path)
    {
        // The frame before the click lets any pending Start run. The frame after it lets the
        // click's destroys and any scene load take effect before State is printed.
        Frames(1, noKeys, 0, 0);
        string[] parts = path.Split('/', 2);
        Transform target = GameObject.Find(parts[0])?.transform;
        // Only the first slash splits the path.
        // "UIManager/Canvas_InGameMenu/Panel/Button_ExitMenu" finds UIManager by name, then looks
        // up the rest as a child path under it.
        target = parts.Length == 2 ? target?.Find(parts[1]) : target;
        if (target == null || !target.gameObject.activeInHierarchy || target.GetComponent<Button>() == null)
        {
            Console.WriteLine("no active button at " + path);
            return;
        }
        target.GetComponent<Button>().onClick.Invoke();
        Frames(1, noKeys, 0, 0);
    }

    public static string State()
    {
        var parts = new List<string> { "scene " + SceneManager.activeSceneIndex };
        if (SceneManager.activeSceneIndex == 1)
        {
            PlayerResources resources = Manager<PlayerResources>.Instance;
            DialogBox dialog = Manager<DialogBox>.Instance;
            parts.Add(Manager<GameManager>.Instance.currentGameState.ToString());
            parts.Add("player " + Manager<PrinomexThirdPersonMovement>.Instance.transform.position + (Manager<GravityAttractor>.Instance.GetInsideOutside() ? " outside" : " inside"));
            parts.Add($"flowers {resources.numberOfFlowers} crystals {resources.numberOfCrystals}");
            parts.Add("dialog " + (dialog.gameObject.activeSelf ? "\"" + dialog.transform.Find("DialogBackground/DialogText").GetComponent<Text>().text + "\"" : "-"));
        }
        parts.Add("canvases " + string.Join(",", Engine.objects.Where(g => g.activeInHierarchy && g.name.StartsWith("Canvas_")).Select(g => g.name)));
        parts.Add("states " + string.Join(",", AkSoundEngine.states.Select(s => s.Key + "=" + s.Value)));
        parts.Add("events " + string.Join(",", AkSoundEngine.posted));
        return string.Join(" | ", parts);
    }

    // An object's place and its components' public fields, found by name, active or not.
    static string Show(string name)
    {
        // Engine.objects holds inactive objects as well, so this also finds ones such as Ending,
        // which Scenes builds inactive.
        GameObject shown = Engine.objects.FirstOrDefault(g => g.name == name);
        if (shown == null)
            return "no object " + name;
        var lines = new List<string> { $"{name}: position {shown.transform.position} rotation {shown.transform.rotation.eulerAngles} scale {shown.transform.localScale} layer {shown.layer} tag {shown.tag} {(shown.activeInHierarchy ? "active" : "inactive")}" };
        foreach (Component component in shown.GetComponents<Component>().Skip(1))
        {
            Type type = component.GetType();
            // Fields declared on UnityEngine.Object are left out. Properties come only from the
            // component's own class, and indexers are skipped because GetValue cannot read them
            // without arguments.
            var values = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType != typeof(UnityEngine.Object)).Select(f => f.Name + "=" + Format(f.GetValue(component)))
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + Format(p.GetValue(component))));
            lines.Add("  " + type.Name + ": " + string.Join(", ", values));
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// The order of the cases matters. string is tested before IEnumerable, or a string would print
    /// as a list of characters. Component is tested before UnityEngine.Object, so a component shows
    /// its object's name. Any object that tests false, as a destroyed one does in Unity, prints
    /// null.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        string text => "\"" + text + "\"",
        Component component => component ? component.gameObject.name : "null",
        UnityEngine.Object obj => obj ? obj.name : "null",
        AK.Wwise.Event sound => sound.Name,
        LayerMask mask => mask.value.ToString(),
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        _ => value.ToString(),
    };
}
