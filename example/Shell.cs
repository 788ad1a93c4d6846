/*
 * Runs the game without a window. Start resets the stubbed engine, registers both scenes, loads
 * the main menu and runs one frame. Execute then turns each typed line into input state and frames
 * of the Host loop, or into a text snapshot of the screen. Split breaks a line into words, Find
 * and Locate turn a name into an object and a screen point, and Click, Drag and Key press and
 * release inputs over a set number of frames. The class keeps no state of its own: everything
 * lives in Host and the stubbed Input, Time and Application, so Start discards any earlier game,
 * and mistakes in a command come back as the printed text rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The host's part: starts the game at the main menu and turns each typed command into mouse and
/// key input and frames of the player loop, or prints the screen.
/// </summary>
public class Shell
{
    public static Shell Start(int? seed, string dataFolder)
    {
        // Reset must come before AddScene, since it empties the scene list along with the objects,
        // log, input and time.
        Host.Reset();
        Application.persistentDataPath = dataFolder;
        Application.version = typeof(MainMenu).Assembly.GetName().Version.ToString(3);
        if (seed != null)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        // Order matters: Host looks scenes up by list position, so MainMenu is index 0 and
        // MainScene index 1 for any lookup by index.
        Host.AddScene("MainMenu", MainMenuScene.Create);
        Host.AddScene("MainScene", MainScene.Create);
        Host.LoadScene("MainMenu");
        // LoadScene only calls Awake and OnEnable; this frame runs Start and the first Update, so
        // the menu is live before the first command.
        Host.Frame();
        return new Shell();
    }

    public bool Done => Host.QuitRequested;

    /// <summary>
    /// Printed for a FormatException, such as a number that doesn't parse, and used as the message
    /// when a command lacks a word.
    /// </summary>
    private const string Usage = "usage: wait S | look | click NAME | rclick NAME | move NAME | drag NAME NAME2 [middle|right|KEY]"
        + " | key K S | scroll N | set NAME VALUE (a number, on or off, or an entry shown) | quit";

    /// <summary>Runs one command; returns what it prints.</summary>
    public string Execute(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0)
        {
            return "";
        }
        // A missing word throws with the usage as its message, which the catch below returns, so
        // move alone prints the usage line.
        string Arg(int i) => i < words.Count ? words[i] : throw new ArgumentException(Usage);
        // Parsed with the invariant culture, so 0.5 reads as a half under any system locale.
        float Number(int i) => float.Parse(Arg(i), CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Host.Run rounds to whole 0.02 s frames, so wait 1 runs 50 frames, or fewer
                    // if the game quits meanwhile.
                    Host.Run(Number(1));
                    return "";
                case "look":
                    return Look();
                case "click":
                    Click(Arg(1), 0);
                    return "";
                case "rclick":
                    Click(Arg(1), 1);
                    return "";
                case "move":
                    // The pointer moves, then comes to rest.
                    Input.SetPointer(Locate(Arg(1)));
                    Host.Frame();
                    Host.Frame();
                    return "";
                case "drag":
                    // Without a fourth word the drag uses the left button.
                    Drag(Arg(1), Arg(2), words.Count > 3 ? words[3] : "left");
                    return "";
                case "key":
                    Key(Arg(1), Number(2));
                    return "";
                case "scroll":
                    Input.Scroll(Number(1));
                    Host.Frame();
                    return "";
                case "set":
                    SetControl(Arg(1), Arg(2));
                    // A frame follows so behaviours can react to the new value in their Update
                    // before the next command.
                    Host.Frame();
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    // Command names are matched exactly, so Look or CLICK is unknown.
                    return "Unknown command: " + words[0];
            }
        }
        catch (ArgumentException e)
        {
            // Messages such as those thrown by Arg, Find, Locate, KeyOf and SetControl name what
            // was wrong.
            return e.Message;
        }
        catch (FormatException)
        {
            // Any number or control value that doesn't parse lands here and prints the usage line,
            // not the exception text.
            return Usage;
        }
    }

    /// <summary>
    /// Splits at whitespace outside double quotes; each quote toggles quoting and is dropped. For
    /// example click "Start Game" gives click and Start Game, and a"b c" gives the one word ab c. A
    /// quote left open runs to the end of the line.
    /// </summary>
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                // A quote starts a word even with nothing after it, so "" gives an empty word
                // rather than none.
                word ??= new StringBuilder();
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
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
        return words;
    }

    /// <summary>An object by its name, or a UI text shown on screen; NAME#N is the Nth of that name.</summary>
    private static GameObject Find(string name)
    {
        // NAME#N counts only when a number follows the last # and that # isn't the first
        // character: Button#2 seeks the second Button, while Item#x and #3 are taken whole. An N
        // of 0 or less skips nothing and gives the first match.
        int hash = name.LastIndexOf('#');
        string plain = name;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth))
        {
            plain = name.Substring(0, hash);
        }
        else
        {
            nth = 1;
        }
        // Matches are counted in Hierarchy order: roots in the order Host registered them, each
        // followed depth-first by its active children.
        List<GameObject> shown = Host.Hierarchy().ToList();
        GameObject found = shown.Where(go => go.name == plain).Skip(nth - 1).FirstOrDefault();
        if (found == null)
        {
            // Only when no object bears the name does an enabled Text with exactly that text
            // count, and the object holding the Text is returned, which may be a label inside a
            // button rather than the button.
            found = shown.Where(go => go.GetComponent<Text>() is Text t && t.enabled && t.text == plain).Skip(nth - 1).FirstOrDefault();
        }
        return found ?? throw new ArgumentException("Nothing called " + name + " is shown");
    }

    /// <summary>Where on screen the pointer goes to reach the object.</summary>
    private static Vector2 Locate(string name)
    {
        // UI objects are aimed at the centre of their screen rectangle, and other objects go
        // through Camera.main's projection; either way a point behind the camera or beyond the
        // screen edges throws, so the pointer is never sent off screen.
        GameObject go = Find(name);
        Vector3 screen;
        if (go.transform is RectTransform rect)
        {
            Rect r = rect.ScreenRect;
            // z is set to 1 so the depth test below always passes for UI.
            screen = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 1);
        }
        else
        {
            // A solid object is aimed at its middle; an area is marked on the ground.
            Collider collider = go.GetComponent<Collider>();
            Vector3 point = collider != null && !collider.isTrigger ? collider.bounds.center : go.transform.position;
            screen = Camera.main.WorldToScreenPoint(point);
        }
        if (screen.z <= 0 || screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height)
        {
            throw new ArgumentException(name + " is not on screen");
        }
        // The Vector3 converts to Vector2, dropping the depth.
        return screen;
    }

    /// <summary>
    /// Three frames: the pointer arrives, the button goes down, the button comes up, so hover,
    /// press and release each get their own Update; button 0 is left and 1 right.
    /// </summary>
    private static void Click(string name, int button)
    {
        Input.SetPointer(Locate(name));
        Host.Frame();
        Input.SetButton(button, true);
        Host.Frame();
        Input.SetButton(button, false);
        Host.Frame();
    }

    /// <summary>
    /// A name's index here is its button number, as in Unity: left 0, right 1, middle 2.
    /// </summary>
    private static readonly string[] Buttons = { "left", "right", "middle" };

    /// <summary>Drags with a mouse button, or with a key held while the pointer moves.</summary>
    private static void Drag(string from, string to, string held)
    {
        // Any other word is a key name. KeyOf and both Locate calls run before any input changes,
        // so a bad key or target leaves the input untouched.
        int button = Array.IndexOf(Buttons, held);
        KeyCode key = button < 0 ? KeyOf(held) : KeyCode.None;
        Vector2 start = Locate(from), end = Locate(to);
        Input.SetPointer(start);
        Host.Frame();
        Hold(button, key, true);
        Host.Frame();
        // 1f / 0.02f rounds to 50 steps, about a second of game time at timeScale 1; step i puts
        // the pointer i/50 of the way, so the last step lands exactly on the end point.
        int frames = Mathf.RoundToInt(1f / Host.FrameTime);
        for (int i = 1; i <= frames; i++)
        {
            Input.SetPointer(start + (end - start) * ((float)i / frames));
            Host.Frame();
        }
        Hold(button, key, false);
        Host.Frame();
    }

    private static void Hold(int button, KeyCode key, bool down)
    {
        if (button >= 0)
        {
            Input.SetButton(button, down);
        }
        else
        {
            Input.SetKey(key, down);
        }
    }

    /// <summary>
    /// shift means LeftShift; other names parse case-insensitively as KeyCode names, so space gives
    /// Space. A bare number parses as the KeyCode with that value, so 1 does not mean Alpha1.
    /// </summary>
    private static KeyCode KeyOf(string name)
    {
        return name.ToLowerInvariant() == "shift" ? KeyCode.LeftShift
            : Enum.TryParse(name, true, out KeyCode parsed) ? parsed : throw new ArgumentException("No key " + name);
    }

    private static void Key(string name, float seconds)
    {
        KeyCode key = KeyOf(name);
        Input.SetKey(key, true);
        Host.Frame();
        // The press frame counts as the first frame of the hold: key a 0.5 holds for 1 + 24 = 25
        // frames, 0.5 s, then releases. A time under one frame still holds the key for one frame,
        // as Run then gets a count of zero or less and runs nothing.
        Host.Run(seconds - Host.FrameTime);
        Input.SetKey(key, false);
        Host.Frame();
    }

    private static void SetControl(string name, string value)
    {
        // The first of slider, toggle or dropdown found on the object decides how the value is
        // read, and the value is set directly on that control.
        GameObject go = Find(name);
        if (go.GetComponent<Slider>() is Slider slider)
        {
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else if (go.GetComponent<Toggle>() is Toggle toggle)
        {
            // A value the control doesn't have is refused, and the usage line printed.
            toggle.isOn = value == "on" || value == "true" || value == "1" ? true
                : value == "off" || value == "false" || value == "0" ? false : throw new FormatException();
        }
        else if (go.GetComponent<Dropdown>() is Dropdown dropdown)
        {
            // An option's text wins over an index: with options A, 0 and B, set NAME 0 picks index
            // 1, the option reading 0. Otherwise a number in range is taken as the index, and
            // anything else prints the usage line.
            int index = dropdown.options.FindIndex(o => o.text == value);
            if (index < 0 && (!int.TryParse(value, out index) || index < 0 || index >= dropdown.options.Count))
            {
                throw new FormatException();
            }
            dropdown.value = index;
        }
        else
        {
            throw new ArgumentException(name + " is not a slider, toggle or dropdown");
        }
    }

    /// <summary>What the player sees, then the log lines since the last look.</summary>
    public static string Look()
    {
        // Builds the report in a fixed order: scene and time, visible UI, cursor, the main camera
        // and the world objects gathered in the same walk, other cameras, sky, sounds and
        // particles, mixer levels, then the log. TakeLog empties the log, so each log line appears
        // in one look only.
        StringBuilder screen = new StringBuilder();
        screen.AppendLine($"== {Host.ActiveScene}, {Time.time:F2} s ==");
        screen.AppendLine("UI:");
        Camera camera = Camera.main;
        Dictionary<GameObject, Color> outlines = new Dictionary<GameObject, Color>();
        // Each visible outline renderer marks its parent: the parent's world line gets the outline
        // colour, and the highlight object itself is left out of the list. Of two outlines under
        // one parent, the one found later wins.
        foreach (HighlightableObject h in UnityEngine.Object.FindObjectsOfType<HighlightableObject>())
        {
            Renderer renderer = h.GetComponent<Renderer>();
            if (renderer != null && renderer.enabled && h.transform.parent != null && renderer.sharedMaterial != null)
            {
                outlines[h.transform.parent.gameObject] = renderer.sharedMaterial.GetColor("_outlineColor");
            }
        }
        List<string> world = new List<string>();
        foreach (GameObject go in Host.Hierarchy())
        {
            if (go.transform is RectTransform rect)
            {
                Rect r = rect.ScreenRect;
                // A UI rectangle must overlap the screen by at least a pixel to be listed, so
                // panels moved off screen disappear from the report.
                if (r.x + r.width < 1 || r.y + r.height < 1 || r.x > Screen.width - 1 || r.y > Screen.height - 1)
                {
                    continue;
                }
                string ui = DescribeUi(go);
                // An object with nothing to describe, such as a bare container or a fully
                // transparent image, is skipped.
                if (ui != "")
                {
                    screen.AppendLine($"  {go.name}: {ui}");
                }
            }
            else if (go.GetComponent<HighlightableObject>() == null && IsShown(go, camera, out Vector3 at))
            {
                string line = $"  {go.name} {go.transform.position} on screen ({at.x:F0}, {at.y:F0})";
                if (go.GetComponent<Animator>() is Animator animator)
                {
                    line += Describe(animator);
                }
                if (go.GetComponent<Animation>() is Animation animation && animation.enabled && animation.isPlaying)
                {
                    line += " animation " + animation.clip.name;
                }
                if (outlines.TryGetValue(go, out Color outline))
                {
                    line += " outline " + outline;
                }
                world.Add(line);
            }
        }
        screen.AppendLine("Cursor: " + (Cursor.Image != null ? Cursor.Image.name : "system"));
        if (camera != null)
        {
            Vector3 angles = camera.transform.eulerAngles;
            screen.AppendLine($"World: seen from {camera.transform.position}, pitch {angles.x:F1}, yaw {angles.y:F1}");
        }
        else
        {
            screen.AppendLine("World:");
        }
        world.ForEach(line => screen.AppendLine(line));
        // Only enabled cameras other than the main one are listed.
        foreach (Camera other in UnityEngine.Object.FindObjectsOfType<Camera>())
        {
            if (other != camera && other.enabled)
            {
                Vector3 angles = other.transform.eulerAngles;
                screen.AppendLine($"Camera {other.name}: at {other.transform.position}, pitch {angles.x:F1}, yaw {angles.y:F1}");
            }
        }
        foreach (Volume volume in UnityEngine.Object.FindObjectsOfType<Volume>())
        {
            if (volume.enabled && volume.profile != null && volume.profile.TryGet(out HDRISky sky))
            {
                screen.AppendLine($"Sky: rotation {sky.rotation.value:F2}");
            }
        }
        screen.AppendLine("Playing:");
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (source.enabled && source.clip != null && source.isPlaying)
            {
                screen.AppendLine($"  {source.name}: sound {source.clip.name}, pitch {source.pitch:F2}, volume {source.volume:F2}");
            }
        }
        foreach (ParticleSystem particles in UnityEngine.Object.FindObjectsOfType<ParticleSystem>())
        {
            if (particles.enabled && particles.isPlaying)
            {
                screen.AppendLine($"  {particles.name}: particles at {particles.transform.position}");
            }
        }
        // The mixer AudioSettings loads, its four groups in dB.
        AudioMixer mixer = Resources.Load<AudioMixer>("AudioMixer");
        List<string> levels = new List<string>();
        foreach (string group in new[] { "Master", "Music", "Sfx", "Dialogue" })
        {
            // A group that GetFloat can't read is left out, and without a mixer the line stays
            // empty.
            if (mixer != null && mixer.GetFloat(group, out float level))
            {
                levels.Add($"{group} {level:F1} dB");
            }
        }
        screen.AppendLine("Mixer: " + string.Join(", ", levels));
        screen.AppendLine("Log:");
        Host.TakeLog().ForEach(line => screen.AppendLine("  " + line));
        // TrimEnd drops the final line break, so the caller's WriteLine adds no blank line.
        return screen.ToString().TrimEnd();
    }

    /// <summary>
    /// Tests only the object's pivot, not its bounds, so an object partly in view with its pivot
    /// off screen is not listed; s is the projected point, or zero when there is no camera or
    /// enabled renderer.
    /// </summary>
    private static bool IsShown(GameObject go, Camera camera, out Vector3 s)
    {
        Renderer renderer = go.GetComponent<Renderer>();
        s = Vector3.zero;
        if (camera == null || renderer == null || !renderer.enabled)
        {
            return false;
        }
        s = camera.WorldToScreenPoint(go.transform.position);
        return s.z > 0 && s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height;
    }

    private static string Describe(Animator animator)
    {
        // Each part carries a leading space so it can be appended to a world line: state Idle, no
        // trigger and Bools Moving true and Hit false give " Idle Moving"; only bools that are
        // true are named.
        string state = animator.State != "" ? " " + animator.State : "";
        string trigger = animator.LastTrigger != "" ? " " + animator.LastTrigger : "";
        string bools = string.Concat(animator.Bools.Where(b => b.Value).Select(b => " " + b.Key));
        return state + trigger + bools;
    }

    private static string DescribeUi(GameObject go)
    {
        List<string> parts = new List<string>();
        // control records that the object holds an enabled button, slider, toggle or dropdown,
        // which keeps its Image out of the description below.
        bool control = false;
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Button b when b.enabled:
                    parts.Add("button");
                    control = true;
                    break;
                case Slider s when s.enabled:
                    parts.Add($"slider {s.value:0.###}");
                    control = true;
                    break;
                case Toggle t when t.enabled:
                    parts.Add("toggle " + (t.isOn ? "on" : "off"));
                    control = true;
                    break;
                case Dropdown d when d.enabled:
                    // A value past the last option, or an empty list, reads (empty); otherwise the
                    // chosen option's text is followed by the count, as in of 3.
                    parts.Add("dropdown " + (d.value < d.options.Count ? d.options[d.value].text : "(empty)") + $" of {d.options.Count}");
                    control = true;
                    break;
                case Text t when t.enabled && t.text != "":
                    parts.Add($"\"{t.text}\"");
                    break;
                case VideoPlayer v when v.enabled && v.isPlaying:
                    parts.Add($"video {v.clip.name} {v.time:F1} of {v.clip.length:F1} s");
                    break;
                case Animator a when a.enabled:
                    string described = Describe(a).Trim();
                    if (described != "")
                    {
                        parts.Add("animator " + described);
                    }
                    break;
            }
        }
        Image image = go.GetComponent<Image>();
        // The Image is named first, and only when visible (alpha above 0.01) on an object that
        // isn't a control, so a button's own background isn't listed as well; a fill below 1 shows
        // as, say, image fill 0.25.
        if (image != null && image.enabled && image.color.a > 0.01f && !control)
        {
            parts.Insert(0, image.fillAmount < 1f ? $"image fill {image.fillAmount:F2}" : "image");
        }
        return string.Join(", ", parts);
    }
}
