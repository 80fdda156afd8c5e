// Commands: turns typed lines into the input a person gives (click, type, pick, toggle, hover, press, ...) and shows what they would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SydaNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns typed text lines into simulated player input and prints what is on screen. A static table
/// maps each verb to an action and a help line; the static constructor fills in the built-in verbs,
/// and other code can add verbs or replace them through Add. Run splits a line into words, looks up
/// the first word and runs its action with the remaining words; it reports failures on the console
/// and returns whether the command worked. Most verbs resolve their object through Find and then
/// drive it with the Host* input helpers. Show walks the active hierarchy and prints screens,
/// controls, sound, scroll views, camera and selection.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Verbs are matched by exact, case-sensitive words; each entry pairs the action with the usage
    /// line printed for bad arguments or an unknown verb.
    /// </summary>
    static readonly Dictionary<string, (Action<string[]> run, string help)> _verbs = new Dictionary<string, (Action<string[]>, string)>();

    /// <summary>
    /// The static constructor runs before any outside Add, such as ARScene.Register, so later
    /// registrations can replace built-in verbs.
    /// </summary>
    static Commands()
    {
        Add("click", a => Click(Find(a[0])), "click <object>: click a button or toggle");
        // The words after the object name are joined with single spaces, so quote the text to keep
        // several spaces in a row.
        Add("type", a => Type(Find(a[0]), string.Join(" ", a.Skip(1))), "type <object> <text>: type into an input field");
        Add("pick", a => Pick(Find(a[0]), a[1]), "pick <object> <index or entry text>: choose a dropdown entry");
        // Only the exact word "on" turns the toggle on; "ON" or "yes" turns it off.
        Add("toggle", a => Toggle(Find(a[0]), a[1] == "on"), "toggle <object> on|off: set a toggle");
        Add("hover", a => Hover(Find(a[0])), "hover <object>: move the pointer onto an object");
        Add("press", a => Press(a[0], a.Length > 1 ? a[1] : "keyboard"), "press <action> [keyboard|gamepad]: press the key of an input action (e.g. Pause) on that device");
        // Numbers are read in the invariant culture, so 0.5 is written with a dot whatever the
        // machine's locale.
        Add("hold", a => Hold(a[0], float.Parse(a[1], CultureInfo.InvariantCulture)), "hold <key> <seconds>: hold a key down while time passes (e.g. right, a, s)");
        Add("scene", a => LoadScene(a[0]), "scene <path or index>: load a scene");
        Add("wait", a => EngineHost.RunSeconds(float.Parse(a[0], CultureInfo.InvariantCulture)), "wait <seconds>: let time pass");
        Add("frames", a => EngineHost.RunFrames(int.Parse(a[0])), "frames <n>: run n frames");
        Add("show", a => Show(), "show: what a person would see");
        Add("quit", a => Application.Quit(), "quit: quit the game");
    }

    /// <summary>
    /// Adding an existing verb replaces both its action and its help.
    /// </summary>
    public static void Add(string verb, Action<string[]> run, string help)
    {
        _verbs[verb] = (run, help);
    }

    /// <summary>
    /// Returns true for blank lines, lines whose first word starts with '#', and commands that
    /// finish; returns false for unknown verbs and for every caught failure. Only real commands are
    /// echoed with "&gt; ".
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = Split(line);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        Console.WriteLine("> " + line.Trim());
        if (!_verbs.TryGetValue(words[0], out (Action<string[]> run, string help) verb))
        {
            Console.WriteLine("unknown command; commands:");
            foreach ((Action<string[]> _, string help) in _verbs.Values)
            {
                Console.WriteLine("  " + help);
            }
            return false;
        }
        try
        {
            // Verbs index their arguments directly, so "click" with no object throws
            // IndexOutOfRangeException and prints the usage line.
            verb.run(words.Skip(1).ToArray());
            return true;
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("usage: " + verb.help);
        }
        catch (CommandException e)
        {
            Console.WriteLine(e.Message);
        }
        catch (Exception e)
        {
            // Any other exception is logged with its stack trace, and the command counts as
            // failed.
            Debug.LogException(e);
        }
        return false;
    }

    // Words split by spaces; "quoted words" stay together.
    static string[] Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                // A quote starts a word even with nothing between the quotes, so a pair of quotes
                // still yields one word.
                word ??= new StringBuilder();
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                // word is null between words, so repeated whitespace adds no extra words.
                if (word != null)
                {
                    words.Add(word.ToString());
                }
                word = null;
            }
            else
            {
                (word ??= new StringBuilder()).Append(c);
            }
        }
        if (word != null)
        {
            words.Add(word.ToString());
        }
        return words.ToArray();
    }

    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }

    // The object a person can see by that name (an active one); else a visible control showing that label (list entries made at run time).
    public static GameObject Find(string name)
    {
        Transform[] all = UnityEngine.Object.FindObjectsOfType<Transform>(true);
        Transform found = all.FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy);
        if (found != null)
        {
            return found.gameObject;
        }
        Selectable labelled = UnityEngine.Object.FindObjectsOfType<Selectable>()
            .FirstOrDefault(s => s.gameObject.activeInHierarchy && string.Equals(Label(s.gameObject), name, StringComparison.OrdinalIgnoreCase));
        if (labelled != null)
        {
            return labelled.gameObject;
        }
        throw new CommandException(all.Any(t => t.name == name) ? $"'{name}' is not visible" : $"no object '{name}'");
    }

    public static void Hover(GameObject go)
    {
        EventSystem.HostHover(go);
    }

    // The pointer moves onto the control and clicks it.
    public static void Click(GameObject go)
    {
        Hover(go);
        bool clicked = go.GetComponent<Selectable>() switch
        {
            Button button => button.HostClick(),
            Toggle toggle => toggle.HostClick(),
            _ => throw new CommandException($"'{go.name}' cannot be clicked")
        };
        if (!clicked)
        {
            throw new CommandException($"'{go.name}' is not interactable");
        }
    }

    static void Type(GameObject go, string text)
    {
        // HostType returning false is reported as the field not being interactable.
        TMP_InputField input = go.GetComponent<TMP_InputField>() ?? throw new CommandException($"'{go.name}' is no input field");
        if (!input.HostType(text))
        {
            throw new CommandException($"'{go.name}' is not interactable");
        }
    }

    static void Pick(GameObject go, string entry)
    {
        TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>() ?? throw new CommandException($"'{go.name}' is no dropdown");
        // Interactability is checked here before picking, while Click and Type learn it from the
        // Host call's result.
        if (!dropdown.interactable)
        {
            throw new CommandException($"'{go.name}' is not interactable");
        }
        // Any whole number is taken as an index, so an entry whose text is a number has to be
        // picked by its position; with 3 options, "pick X 5" fails and names entries 0..2.
        bool picked = int.TryParse(entry, out int index) ? dropdown.HostPick(index) : dropdown.HostPick(entry);
        if (!picked)
        {
            throw new CommandException($"'{go.name}' has no entry '{entry}' (entries 0..{dropdown.options.Count - 1})");
        }
    }

    static void Toggle(GameObject go, bool on)
    {
        Toggle toggle = go.GetComponent<Toggle>() ?? throw new CommandException($"'{go.name}' is no toggle");
        // A click happens only when the state differs, so asking for the current state does
        // nothing, not even a hover.
        if (toggle.isOn != on)
        {
            Click(go);
        }
    }

    static void Press(string action, string device)
    {
        InputDevice from = device switch
        {
            "keyboard" => Keyboard.current,
            "gamepad" => Gamepad.current ?? InputSystem.AddDevice<Gamepad>(),
            _ => throw new CommandException($"no device '{device}' (keyboard or gamepad)")
        };
        // A result of zero means the press reached no enabled action by that name.
        if (InputSystem.HostPress(action, from) == 0)
        {
            throw new CommandException($"no enabled input action '{action}'");
        }
    }

    static void Hold(string key, float seconds)
    {
        // The key stays down for the whole RunSeconds span and is released afterwards.
        Input.HostHold(key, true);
        EngineHost.RunSeconds(seconds);
        Input.HostHold(key, false);
    }

    static void LoadScene(string scene)
    {
        // A whole number loads by build index, as in "scene 0"; any other text is passed on as a
        // scene path or name.
        if (int.TryParse(scene, out int index))
        {
            SceneManager.LoadScene(index);
        }
        else
        {
            SceneManager.LoadScene(scene);
        }
    }

    // What a person would see: the open screens, then every visible text, button, dropdown, input and toggle in hierarchy order.
    public static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().path);
        // Without the include-inactive flag, only active MenuScreens are found, so this lists the
        // screens now shown.
        MenuScreen[] screens = UnityEngine.Object.FindObjectsOfType<MenuScreen>();
        Console.WriteLine("screens: " + string.Join(", ", screens.Select(s => s.name)));
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Show(root, 0);
        }
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
        {
            // The source's main clip comes first, then its one-shot clips; null clips are skipped,
            // and only playing sources are checked.
            foreach (AudioClip clip in source.HostOneShots.Prepend(source.clip).Where(c => c != null))
            {
                Console.WriteLine($"hearing: {clip.name} (volume {source.volume:0.##})");
            }
        }
        foreach (ScrollRect scroll in UnityEngine.Object.FindObjectsOfType<ScrollRect>())
        {
            Console.WriteLine($"in view of {scroll.name}: " + string.Join(", ", InView(scroll)));
        }
        if (Camera.main is Camera camera)
        {
            UniversalAdditionalCameraData urp = camera.GetComponent<UniversalAdditionalCameraData>();
            UnityEngine.Rendering.PostProcessing.PostProcessLayer post = camera.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
            Console.WriteLine("camera: " + camera.name + (urp != null ? $" with URP camera data (shadows {(urp.renderShadows ? "on" : "off")})" : "")
                + (post != null ? $", post-processing {(post.enabled ? "on" : "off")}" : ""));
        }
        // Each character with a state in slot 2 gets one "feeling" line; Console.Write prints
        // nothing when no character has one.
        Console.Write(string.Concat(UnityEngine.Object.FindObjectsOfType<GameCreator.Runtime.Characters.Character>().Where(c => c.States.GetState(2) != null).Select(c => $"feeling: {c.name} {c.States.GetState(2).name}\n")));
        GameObject selected = EventSystem.current?.currentSelectedGameObject;
        // Prints "-" when there is no current EventSystem or nothing is selected.
        Console.WriteLine("selected: " + (selected != null ? selected.name : "-"));
    }

    // The entries of a scroll view's list that lie inside its viewport.
    static IEnumerable<string> InView(ScrollRect scroll)
    {
        Vector3[] view = new Vector3[4];
        Vector3[] entry = new Vector3[4];
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 1 gives
        // the top and index 0 the bottom.
        scroll.viewport.GetWorldCorners(view);
        foreach (RectTransform child in scroll.content)
        {
            child.GetWorldCorners(entry);
            // An entry counts only if it lies wholly inside the viewport's height, with 0.5 units
            // of slack, so half-visible entries are left out; only direct, self-active children
            // are checked.
            if (child.gameObject.activeSelf && entry[1].y <= view[1].y + 0.5f && entry[0].y >= view[0].y - 0.5f)
            {
                yield return Label(child.gameObject);
            }
        }
    }

    static void Show(Transform t, int depth)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        string line = Describe(t.gameObject);
        // Only described objects indent their children; a container with nothing to describe
        // passes its depth on, so layout objects add no indentation.
        if (line != null)
        {
            Console.WriteLine(new string(' ', 2 * depth) + line);
            depth++;
        }
        // Children of a control are not walked, because their texts already show in the control's
        // own line.
        if (t.GetComponent<Selectable>() == null)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Show(t.GetChild(i), depth);
            }
        }
    }

    static string Describe(GameObject go)
    {
        // The first match wins, in this order: screen, button, dropdown, input, toggle, text.
        if (go.GetComponent<MenuScreen>() != null)
        {
            return $"[screen] {go.name}";
        }
        if (go.GetComponent<Button>() is Button button)
        {
            return $"[button] {go.name} \"{Texts(go)}\"" + (button.interactable ? "" : " (disabled)");
        }
        if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            string options = string.Join(" | ", dropdown.options.Select((o, i) => $"{i}:{o.text}"));
            return $"[dropdown] {go.name} = {dropdown.value} ({options})" + (dropdown.interactable ? "" : " (disabled)");
        }
        if (go.GetComponent<TMP_InputField>() is TMP_InputField input)
        {
            return $"[input] {go.name} = \"{input.text}\"";
        }
        if (go.GetComponent<Toggle>() is Toggle toggle)
        {
            return $"[toggle] {go.name} = {(toggle.isOn ? "on" : "off")}" + (toggle.interactable ? "" : " (disabled)");
        }
        if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text && !string.IsNullOrWhiteSpace(text.text))
        {
            return $"[text] {go.name}: {text.text}";
        }
        return null;
    }

    // The first visible text of a control (its title).
    static string Label(GameObject go)
    {
        // Takes the first active TextMeshProUGUI on the control or its children, and returns an
        // empty string when there is none.
        TextMeshProUGUI label = go.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(l => l.gameObject.activeInHierarchy);
        return label != null ? label.text : "";
    }

    // Title, then any other visible text of the control (a tooltip).
    static string Texts(GameObject go)
    {
        // Every active, non-blank text of the control, joined with " | ".
        return string.Join(" | ", go.GetComponentsInChildren<TextMeshProUGUI>()
            .Where(l => l.gameObject.activeInHierarchy && !string.IsNullOrWhiteSpace(l.text)).Select(l => l.text));
    }
}
