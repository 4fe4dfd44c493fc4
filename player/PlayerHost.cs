/*
 * Drives a Unity player from typed commands. The constructor creates the data folder and sets
 * logging. Boot resets the engine, registers the scenes, prints each loaded scene's name and loads
 * the first scene. After that, Execute is called once per line: commands advance time, move the
 * pointer or press the "Drop" button or a key, one engine frame at a time. A pointer target is
 * found by name, then its bounds, then the deepest enabled camera that draws its layer, which
 * gives the screen point. Screen reuses the same name and camera lookups to list what is visible.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// The host's part of a Unity player: registers the scenes, runs frames and turns typed commands into input.
public class PlayerHost
{
    public const float Frame = 0.02f;
    private readonly string dataFolder;
    private readonly TextWriter output;

    public PlayerHost(string dataFolder, bool log, TextWriter output)
    {
        this.dataFolder = dataFolder;
        this.output = output;
        // CreateDirectory does nothing when the folder already exists, so reusing a data folder is
        // fine.
        Directory.CreateDirectory(dataFolder);
        Utils.IsLoggingEnabled = log;
        Engine.LogEnabled = log;
    }

    public void Boot()
    {
        Engine.Reset(dataFolder);
        Scenes.Register();
        // The handler is attached before the first LoadScene, so the first scene's name is printed
        // too.
        Engine.SceneLoaded += name => output.WriteLine("scene: " + name);
        Engine.LoadScene(Scenes.First);
    }

    // Runs one command; false when the run ends.
    public bool Execute(string line)
    {
        // Splitting on spaces and tabs and dropping empty entries means blank lines and extra
        // spacing are harmless. An empty line runs no frame and only reports whether a quit was
        // requested.
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return !Engine.QuitRequested;
        switch (words[0])
        {
            case "wait":
                // With no number, or one that does not parse, the wait is one second. For example,
                // "wait 2.5" runs two and a half seconds.
                Engine.RunSeconds(Number(words, 1, 1f));
                break;
            case "point":
                Point(words);
                break;
            case "down":
                Press(true);
                break;
            case "up":
                Press(false);
                break;
            case "click":
                // The press and release happen only if the pointer could be placed, so a failed
                // click runs no button frames.
                if (Point(words))
                {
                    Press(true);
                    Press(false);
                }
                break;
            case "key":
                KeyCode key;
                // The key name is matched ignoring case, so "space" gives KeyCode.Space. The key
                // is held for one frame and released on the next.
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out key))
                {
                    output.WriteLine("no such key");
                    break;
                }
                Engine.SetKey(key, true);
                Engine.Frame();
                Engine.SetKey(key, false);
                Engine.Frame();
                break;
            case "screen":
                output.Write(Screen());
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("commands: wait SECONDS, point NAME [U V], down, up, click NAME [U V], key KEYCODE, screen, quit");
                break;
        }
        // Every command but quit lets the run continue, unless the engine has been asked to quit.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "0.5" reads the same on every locale. A missing or
    /// malformed word yields the default.
    /// </summary>
    private static float Number(string[] words, int index, float def)
    {
        float value;
        if (words.Length > index && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        return def;
    }

    /// <summary>
    /// Each change of the "Drop" button gets its own frame, so a click spends one frame down and
    /// one frame up.
    /// </summary>
    private void Press(bool down)
    {
        Engine.SetButton("Drop", down);
        Engine.Frame();
    }

    private bool Point(string[] words)
    {
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        if (target == null)
        {
            output.WriteLine("nothing named " + (words.Length > 1 ? words[1] : "") + " on screen");
            return false;
        }
        Bounds bounds = BoundsOf(target);
        // U and v are fractions across the target's bounds, measured from the lower-left corner.
        // The default 0.5, 0.5 is the centre, and "click Name 0 1" aims at the top-left corner.
        // Depth is the bounds' centre z.
        float u = Number(words, 2, 0.5f), v = Number(words, 3, 0.5f);
        Vector3 world = new Vector3(bounds.min.x + bounds.size.x * u, bounds.min.y + bounds.size.y * v, bounds.center.z);
        Camera camera = CameraFor(target);
        if (camera == null)
        {
            output.WriteLine("no camera draws " + target.name);
            return false;
        }
        Engine.SetMousePosition(camera.WorldToScreenPoint(world));
        Engine.Frame();
        return true;
    }

    // The first active object of that name, preferring one that can be hit.
    public static GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject obj in Engine.AllGameObjects())
        {
            if (obj.name != name || !obj.activeInHierarchy)
                continue;
            if (obj.GetComponent<Collider>() != null)
                return obj;
            if (found == null)
                found = obj;
        }
        return found;
    }

    /// <summary>
    /// The collider's bounds come first, then the renderer's. With neither, the bounds shrink to a
    /// point at the object's position.
    /// </summary>
    private static Bounds BoundsOf(GameObject obj)
    {
        Collider collider = obj.GetComponent<Collider>();
        if (collider != null)
            return collider.bounds;
        Renderer renderer = obj.GetComponent<Renderer>();
        if (renderer != null)
            return renderer.bounds;
        return new Bounds(obj.transform.position, Vector3.zero);
    }

    /// <summary>
    /// Only enabled cameras whose culling mask includes the object's layer count, and the highest
    /// depth wins. Because the comparison is strict, a tie keeps the camera found first.
    /// </summary>
    public static Camera CameraFor(GameObject obj)
    {
        Camera best = null;
        foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>())
        {
            if (!camera.enabled || (camera.cullingMask & (1 << obj.layer)) == 0)
                continue;
            if (best == null || camera.depth > best.depth)
                best = camera;
        }
        return best;
    }

    // The loaded scene, then each active object that shows text or is a button.
    public string Screen()
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("scene " + Application.loadedLevelName);
        foreach (GameObject obj in Engine.AllGameObjects())
        {
            Renderer renderer = obj.GetComponent<Renderer>();
            if (!obj.activeInHierarchy || (renderer != null && !renderer.enabled))
                continue;
            string shown = null;
            CCText cc = obj.GetComponent<CCText>();
            TextMesh mesh = obj.GetComponent<TextMesh>();
            if (cc != null && cc.enabled)
                shown = cc.Text;
            else if (mesh != null)
                shown = mesh.text;
            bool button = obj.GetComponent<GuiObject>() != null;
            if (string.IsNullOrEmpty(shown) && !button)
                continue;
            Camera camera = CameraFor(obj);
            string where = camera != null ? Place(camera.WorldToScreenPoint(obj.transform.position)) : "off screen";
            text.AppendLine((button ? "[" + obj.name + "]" : obj.name) + " " + where + (string.IsNullOrEmpty(shown) ? "" : " \"" + shown.Replace("\n", "\\n") + "\""));
        }
        return text.ToString();
    }

    /// <summary>
    /// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    private static string Place(Vector3 p)
    {
        return "(" + (int)System.Math.Round(p.x) + "," + (int)System.Math.Round(p.y) + ")";
    }
}
