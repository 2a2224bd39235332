/*
 * Turns typed text lines into simulated input and scene inspection for the engine's player. Run
 * strips the comment part and splits the words, and Do dispatches on the first word. The pointer
 * and key commands write Input.mousePosition, Input.mouseHeld and Input.keysHeld, then advance
 * frames through Engine.Frame so scripts see each change. Press, move and release share the
 * pointer state, so a drag is press, then move, then release, and move starts from wherever the
 * last command left the pointer. Show walks the active hierarchy into an indented text tree.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The typed commands: one a line, "#" starts a comment, a frame is 0.02 s.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Printed whenever a command is unknown or its words fail to parse.
        /// </summary>
        const string Usage = "commands: click Type.Method [n] | press X Y | move X Y [frames] | release | swipe up|down|left|right"
            + " | key NAME | hold NAME SECONDS | wait SECONDS | show | prefs | load SCENE | quit";

        /// <summary>Runs one command line; false after quit.</summary>
        public static bool Run(string line)
        {
            // Everything after the first "#" is dropped and runs of spaces collapse, so "  wait 1
            // # pause" gives ["wait", "1"].
            string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A blank or comment-only line yields no words and counts as success, so the read
                // loop keeps going.
                return w.Length == 0 || Do(w);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // A missing word raises IndexOutOfRangeException and a bad number raises
                // FormatException; both end here and leave the session running, while any other
                // exception propagates.
                Engine.Print(Usage);
                return true;
            }
        }

        static bool Do(string[] w)
        {
            switch (w[0])
            {
                case "click":
                    // The optional third word picks which instance to click, counted from 1.
                    int n = w.Length > 2 ? int.Parse(w[2]) : 1;
                    // Click runs inside the callback given to Engine.Frame, so w[1] is read only
                    // when that callback runs.
                    Engine.Frame(() => Click(w[1], n));
                    break;
                case "press":
                    Input.mousePosition = Point(w[1], w[2]);
                    Input.mouseHeld = true;
                    // One frame lets scripts observe the press before the next command.
                    Frames(1);
                    break;
                case "move":
                    Move(Point(w[1], w[2]), w.Length > 3 ? int.Parse(w[3]) : 1);
                    break;
                case "release":
                    Input.mouseHeld = false;
                    Frames(1);
                    break;
                case "swipe":
                    Swipe(w[1]);
                    break;
                case "key":
                    Hold(w[1], 1);
                    break;
                case "hold":
                    Hold(w[1], Seconds(w[2]));
                    break;
                case "wait":
                    Frames(Seconds(w[1]));
                    break;
                case "show":
                    Engine.Print(Show());
                    break;
                case "prefs":
                    Engine.Print(string.Join("\n", PlayerPrefs.All.Select(kv => kv.Key + " = " + kv.Value)));
                    break;
                case "load":
                    // Rejoining the remaining words lets a scene name contain spaces, as in "load
                    // Scene 12".
                    Engine.LoadNow(string.Join(" ", w.Skip(1)));
                    Frames(1);
                    break;
                case "quit":
                    // Returning false makes Run return false, which stops the read loop in Main.
                    return false;
                default:
                    Engine.Print(Usage);
                    break;
            }
            return true;
        }

        static Vector3 Point(string x, string y)
        {
            return new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), 0);
        }

        static int Seconds(string s)
        {
            // Converts seconds to whole frames at the current frame length: with 0.02 s frames,
            // "0.5" gives 25, and "0.01" gives 0.5, which Math.Round rounds to even, so 0.
            return (int)Math.Round(double.Parse(s, CultureInfo.InvariantCulture) / Time.deltaTime);
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Engine.Frame();
            }
        }

        static void Move(Vector3 to, int frames)
        {
            Vector3 from = Input.mousePosition;
            // Starting at i = 1 means the first frame already moves and the last lands exactly on
            // the target: from (0,0) to (100,0) over 4 frames gives x = 25, 50, 75, 100. Zero or
            // negative frames leave the pointer in place and run no frame.
            for (int i = 1; i <= frames; i++)
            {
                Input.mousePosition = Vector3.Lerp(from, to, (float)i / frames);
                Frames(1);
            }
        }

        static void Swipe(string direction)
        {
            // Half of the 1080 by 1920 rect that WaterRound gives the menu.
            Vector3 centre = new Vector3(540, 960, 0);
            // Any other word throws FormatException, so Run prints the usage.
            Vector3 way = direction == "up" ? Vector3.up : direction == "down" ? Vector3.down
                : direction == "left" ? Vector3.left : direction == "right" ? Vector3.right : throw new FormatException();
            Input.mousePosition = centre;
            Input.mouseHeld = true;
            Frames(1);
            // The swipe travels 200 units in 5 frames, 40 a frame, with one held frame before it
            // and one released frame after it.
            Move(centre + way * 200, 5);
            Input.mouseHeld = false;
            Frames(1);
        }

        static void Hold(string key, int frames)
        {
            // Names are lowercased on both add and remove, so "key Space" and "key space" act on
            // the same entry.
            Input.keysHeld.Add(key.ToLowerInvariant());
            // At least one frame is held, so "hold x 0" still produces a press.
            Frames(Math.Max(1, frames));
            Input.keysHeld.Remove(key.ToLowerInvariant());
            // The trailing frame lets scripts see the key go up.
            Frames(1);
        }

        /// <summary>A button: the public method of the n-th active instance of the type.</summary>
        static void Click(string target, int n)
        {
            string[] parts = target.Split('.');
            // The game's own assembly is searched first; only if that fails is the same name tried
            // under the UnityEngine namespace in the engine's assembly.
            Type type = typeof(GameSettings).Assembly.GetType(parts[0]) ?? typeof(Engine).Assembly.GetType("UnityEngine." + parts[0]);
            // Only public instance methods with no parameters qualify.
            MethodInfo method = type?.GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
            UnityEngine.Object[] found = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
            // An unknown type, an unknown method and an out-of-range index all print the same
            // message instead of throwing.
            if (method == null || n < 1 || n > found.Length)
            {
                Engine.Print("no button " + target + " " + n + " here");
                return;
            }
            // n counts from 1 in the order FindObjectsOfType returns the instances.
            method.Invoke(found[n - 1], null);
        }

        /// <summary>The screen as text: the active objects as a tree.</summary>
        public static string Show()
        {
            // The first line names the active scene; each shown object then adds one line.
            StringBuilder text = new StringBuilder("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (GameObject root in Engine.Roots())
            {
                Show(root.transform, 0, text);
            }
            return text.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder text)
        {
            GameObject go = t.gameObject;
            // activeSelf is checked on every object, so an inactive object hides its whole subtree
            // from the listing.
            if (!go.activeSelf)
            {
                return;
            }
            // Two spaces of indent per depth, so a tile under House reads "  - Tile 1".
            text.Append('\n').Append(' ', depth * 2).Append("- ").Append(go.name);
            if (go.tag != "Untagged")
            {
                text.Append(" [" + go.tag + "]");
            }
            foreach (Component c in Engine.Components(go))
            {
                // Only the game's own component types are named, in braces; engine components
                // appear only through the annotations below.
                if (c.GetType().Assembly == typeof(GameSettings).Assembly)
                {
                    text.Append(" {" + c.GetType().Name + "}");
                }
                if (c is Text label)
                {
                    text.Append(" \"" + label.text + "\"");
                }
                if (c is Image image)
                {
                    text.Append(" image " + (image.sprite ? image.sprite.name : "none") + " " + image.color);
                }
                if (c is Slider slider)
                {
                    // F3 prints a full bar as 1.000.
                    text.Append(" slider " + slider.value.ToString("F3"));
                }
                if (c is Collider collider)
                {
                    // The world position of the collider's object, not its local one.
                    text.Append(" at " + collider.transform.position);
                }
                if (c is Renderer renderer && !renderer.enabled)
                {
                    text.Append(" hidden");
                }
            }
            foreach (Transform child in t)
            {
                Show(child, depth + 1, text);
            }
        }
    }
}
