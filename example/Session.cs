/*
 * Drives the game from a text script of commands, stepping the engine by a fixed 1/60 s per frame
 * and sleeping out the rest of that time in real time. Execute parses a line and feeds the mouse,
 * a key or a UI component. It then runs about 0.3 s of frames and prints what changed. Find
 * resolves slash paths against the UI canvas, the camera and the ball field, and Click turns a
 * path into a timed button tap or a direct pointer click. Describe, Tile and Field render screens,
 * popups, level tiles and the ball field as indented text, which PrintChanges diffs against the
 * lines kept in _shown and _shownField.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part of a running game: the engine loop at a steady frame rate in real time and
    /// the player's typed commands (click, press/drag/release, key, wait, pause, show, quit). After each
    /// command, and whenever the screen changes by itself, it prints what changed.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// 60 frames per second: Frame sleeps so each frame lasts at least this long in wall-clock
        /// time, and Run counts time in steps of it.
        /// </summary>
        public const float FrameSeconds = 1f / 60f;
        /// <summary>
        /// Matches rich-text tags such as "&lt;b&gt;" or "&lt;/color&gt;", so Describe prints only
        /// the words a player reads.
        /// </summary>
        private static readonly Regex Tags = new Regex("<[^>]*>");
        /// <summary>
        /// Indexed by a ball's TypeId; Field maps any id past the end to the last name.
        /// </summary>
        private static readonly string[] Colours = { "green", "blue", "orange", "red", "magenta", "yellow", "white", "dark", "multi", "glass" };

        private readonly TextWriter _out;
        /// <summary>
        /// The last printed Describe(false) lines, kept so PrintChanges prints only lines not
        /// already shown.
        /// </summary>
        private List<string> _shown = new List<string>();
        /// <summary>
        /// The last printed field lines, compared as one whole sequence because balls move every
        /// frame.
        /// </summary>
        private List<string> _shownField = new List<string>();
        /// <summary>
        /// Counts frames so that every 15th one, a quarter of a simulated second, prints screen
        /// changes without the field.
        /// </summary>
        private int _frames;

        public bool IsQuit { get; private set; }

        public Session(TextWriter output)
        {
            _out = output;
            // Set by the engine's quit event as well as by the quit command, so Run stops stepping
            // once the game closes itself.
            Application.quitting += () => IsQuit = true;
            SceneBuilder.Load();
        }

        /// <summary>Runs one frame and waits out the rest of its time, so the game's clocks and frames agree.</summary>
        public void Frame()
        {
            Frame(null);
        }

        /// <summary>One frame, with the host's UI events (a click) first in it.</summary>
        private void Frame(Action events)
        {
            // Wall-clock start, so the sleep below covers only what the engine step left unused; a
            // frame that runs over is not made up later.
            var start = DateTime.Now;
            EngineHost.Frame(FrameSeconds, events);
            _frames++;
            if (_frames % 15 == 0) PrintChanges(false);
            // For example, a 5 ms step leaves about 11.7 ms of the 16.7 ms frame to sleep.
            var left = FrameSeconds - (DateTime.Now - start).TotalSeconds;
            if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
        }

        public void Run(float seconds)
        {
            // t adds up float steps, so 0.3 s gives about 18 frames; a quit ends the loop early.
            for (float t = 0; t < seconds && !IsQuit; t += FrameSeconds)
                Frame();
        }

        public void Execute(string line)
        {
            // Removing empty entries lets commands carry extra spaces; a first word starting with
            // "#" makes the line a comment.
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            // Echoes the command so the output reads as a transcript.
            _out.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "click":
                    // Coordinates are used only when both x and y follow the path, as in "click
                    // Path 120 340".
                    Click(words[1], words.Length > 3 ? Point(words, 2) : (Vector3?)null);
                    break;
                case "slide":
                    Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "type":
                    // Splits into at most three parts so the typed text keeps its spaces: "type
                    // Name hello world" sets "hello world".
                    Find(words[1]).GetComponent<InputField>().text = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)[2];
                    break;
                case "press":
                    // press and drag both hold the mouse down at the point; only release lets it
                    // up.
                    Input.SetMouse(Point(words, 1), true);
                    break;
                case "drag":
                    Input.SetMouse(Point(words, 1), true);
                    break;
                case "release":
                    Input.SetMouse(Point(words, 1), false);
                    break;
                case "key":
                    // Key names are KeyCode names in any case; the key is held for exactly one
                    // frame.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                    Input.SetKey(key, true);
                    Frame();
                    Input.SetKey(key, false);
                    break;
                case "wait":
                    Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "pause":
                    // The app goes to the background for a frame and comes back.
                    EngineHost.ApplicationPause(true);
                    Frame();
                    EngineHost.ApplicationPause(false);
                    break;
                case "show":
                    foreach (var shown in Describe(true)) _out.WriteLine(shown);
                    foreach (var state in State()) _out.WriteLine(state);
                    // Returns before the 0.3 s run, so the screen, field and state print as they
                    // stand now.
                    return;
                case "quit":
                    EngineHost.ApplicationQuit();
                    IsQuit = true;
                    // Returns so no frames run after quitting.
                    return;
                default:
                    _out.WriteLine("unknown command: " + words[0]);
                    return;
            }
            // Lets transitions settle before diffing, then prints the field too.
            Run(0.3f);
            PrintChanges(true);
        }

        private static Vector3 Point(string[] words, int index)
        {
            // Invariant culture makes "1.5" parse the same under any system locale; z stays 0
            // because these are screen pixels.
            return new Vector3(float.Parse(words[index], CultureInfo.InvariantCulture), float.Parse(words[index + 1], CultureInfo.InvariantCulture), 0);
        }

        // ---------------------------------------------------------------- clicks

        private void Click(string path, Vector3? point)
        {
            var target = Find(path);
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                _out.WriteLine("not on screen: " + path);
                return;
            }
            var button = target.GetComponent<Button>();
            if (button != null)
            {
                // A tap: the mouse goes down and up on the button; the button reacts as the mouse
                // goes up, first in that frame, as the event system does.
                var screen = Camera.main.WorldToScreenPoint(target.position);
                Input.SetMouse(screen, true);
                Frame();
                Input.SetMouse(screen, false);
                // The tap still runs when the button is disabled, and the action checks
                // interactable again at the release frame, so no click fires then.
                if (!button.interactable) _out.WriteLine("not clickable: " + path);
                Frame(() => { if (button.interactable) button.onClick.Invoke(); });
                return;
            }
            // Other objects get OnPointerClick directly with no frames run, at the given point or
            // at the object's own screen position.
            var handler = target.GetComponent<IPointerClickHandler>();
            if (handler == null)
            {
                _out.WriteLine("nothing to click: " + path);
                return;
            }
            var camera = Camera.main;
            var position = point ?? camera.WorldToScreenPoint(target.position);
            handler.OnPointerClick(new PointerEventData { position = position, pressEventCamera = camera });
        }

        /// <summary>
        /// An object by its path from the UI canvas or from a scene root (the camera, the field),
        /// else the active one whose path ends so. A step such as "PokemonStockItem(Clone)[2]" picks
        /// the third of the children with that name.
        /// </summary>
        public static Transform Find(string path)
        {
            // Search order is a canvas path first, then a path starting with the camera's or the
            // field's root name, then a suffix match under those two roots; the first hit wins.
            var roots = new[] { Camera.main.transform, BallContainer.Instanse.transform };
            var found = FindIn(FrameCanvasSystem.Instanse.transform, path);
            foreach (var root in roots)
            {
                if (found == null && (path == root.name || path.StartsWith(root.name + "/")))
                    found = path == root.name ? root : FindIn(root, path.Substring(root.name.Length + 1));
            }
            foreach (var root in roots)
                foreach (var tr in root.GetComponentsInChildren<Transform>())
                    if (found == null && PathOf(tr).EndsWith("/" + path)) found = tr;
            return found;
        }

        private static Transform FindIn(Transform from, string path)
        {
            var current = from;
            foreach (var step in path.Split('/'))
            {
                var name = step;
                int index = 0;
                // With bracket > 0, a step starting with "[" stays a plain name; "Item[2]" gives
                // the name "Item" and index 2.
                int bracket = step.IndexOf('[');
                if (bracket > 0)
                {
                    name = step.Substring(0, bracket);
                    index = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2), CultureInfo.InvariantCulture);
                }
                // Looks only at direct children, in hierarchy order; a missing name or too large
                // an index returns null so that Find falls back to the roots.
                var matches = current.Cast<Transform>().Where(child => child.name == name).ToList();
                if (index >= matches.Count) return null;
                current = matches[index];
            }
            return current;
        }

        private static string PathOf(Transform tr)
        {
            var path = tr.name;
            // Builds the full path from the scene root, such as "Canvas/Menu/Play".
            for (var p = tr.parent; p != null; p = p.parent) path = p.name + "/" + path;
            return path;
        }

        // ---------------------------------------------------------------- what is on screen

        /// <summary>Prints the lines that are new since the last print; the field only when asked, as it moves all the time.</summary>
        private void PrintChanges(bool withField)
        {
            var now = Describe(false);
            // With no open screen nothing prints and the last shown lines are kept.
            if (now.Count == 0) return;
            // The first line names the screen. When it changes, every line prints again; otherwise
            // only lines absent from the last print are printed.
            bool newScreen = _shown.Count == 0 || _shown[0] != now[0];
            foreach (var line in now)
                if (newScreen || !_shown.Contains(line))
                    _out.WriteLine(line);
            _shown = now;
            if (!withField) return;
            // Describe(true) starts with the same screen lines, so skipping their count leaves
            // only the field lines; any change reprints the whole field.
            var field = Describe(true).Skip(now.Count).ToList();
            if (!field.SequenceEqual(_shownField))
                foreach (var line in field) _out.WriteLine(line);
            _shownField = field;
        }

        /// <summary>The open screen and popups, with their visible texts and buttons, and the field while playing.</summary>
        public List<string> Describe(bool withField)
        {
            var lines = new List<string>();
            var system = FrameCanvasSystem.Instanse;
            if (system == null || system.CurrentFrame == null) return lines;
            lines.Add("screen: " + system.CurrentFrame.name);
            foreach (var frame in system.GetComponentsInChildren<FrameBase>())
            {
                // Screens are direct children of the canvas, so only the current one is kept;
                // frames nested deeper are listed as popups.
                if (frame != system.CurrentFrame && frame.transform.parent == system.transform) continue;
                var texts = new List<string>();
                foreach (var text in frame.GetComponentsInChildren<TextMeshProUGUI>())
                {
                    var value = Tags.Replace(text.text ?? string.Empty, string.Empty).Trim();
                    // A text whose nearest frame is a nested popup goes under that popup's entry,
                    // and texts inside a level tile are summed up by Tile instead.
                    if (text.enabled && value.Length > 0 && text.GetComponentInParent<FrameBase>() == frame && text.GetComponentInParent<LevelControl>() == null)
                        texts.Add(text.name + ": " + value.Replace("\n", " / "));
                }
                var tiles = frame.GetComponentsInChildren<LevelControl>().Select(Tile).ToArray();
                if (tiles.Length > 0) texts.Add("tiles: " + string.Join(" ", tiles));
                var buttons = frame.GetComponentsInChildren<Button>()
                    .Where(b => b.interactable && b.GetComponentInParent<FrameBase>() == frame)
                    .Select(b => "[" + b.name + "]");
                var name = frame == system.CurrentFrame ? frame.name : "popup " + frame.name;
                // The frame line sits at two spaces with its clickable buttons in brackets, and
                // its texts follow at four.
                lines.Add("  " + name + " " + string.Join(" ", buttons));
                foreach (var text in texts) lines.Add("    " + text);
            }
            if (withField && system.CurrentFrame is GameFrame && BallContainer.Instanse != null)
                lines.AddRange(Field());
            return lines;
        }

        /// <summary>A level tile as the player sees it: its number, then selected, locked or its stars.</summary>
        private static string Tile(LevelControl tile)
        {
            // Expects children named LevelText, Selected, LockImg and Stars; a selected tile shows
            // as selected even when locked.
            var number = tile.transform.Find("LevelText").GetComponent<TextMeshProUGUI>().text;
            if (tile.transform.Find("Selected").gameObject.activeSelf) return number + "(selected)";
            var lockImage = tile.transform.Find("LockImg").GetComponent<Image>();
            if (lockImage.enabled) return number + "(locked)";
            // Counts lit stars by sprite name, so two stars give "12(**)" and none gives just
            // "12".
            int stars = tile.transform.Find("Stars").GetComponentsInChildren<Image>().Count(i => i.enabled && i.sprite.name == "ActiveStar");
            return stars > 0 ? number + "(" + new string('*', stars) + ")" : number;
        }

        private static IEnumerable<string> Field()
        {
            var camera = Camera.main;
            var rows = new SortedDictionary<int, List<string>>();
            string current = null;
            var queue = new List<string>();
            foreach (var ball in BallCollection.Balls)
            {
                if (ball == null || !ball.gameObject.activeInHierarchy) continue;
                var screen = camera.WorldToScreenPoint(ball.GetWorldPosition());
                // A TypeId past the list, such as 12, shows as "glass".
                var label = Colours[Math.Min(ball.TypeId, Colours.Length - 1)];
                if (ball.State == BallState.Queue)
                {
                    if (ball == Assets.Game.Queue.QueueBoard.Instanse.SelectedBall) current = label + " at " + (int)screen.x + "," + (int)screen.y;
                    else queue.Add(label + " at " + (int)screen.x + "," + (int)screen.y);
                    continue;
                }
                // Balls are grouped by screen height rounded to 10 pixels, so y 347 falls in row
                // 350; x 123 is shown as 120.
                int row = (int)Math.Round(screen.y / 10) * 10;
                if (!rows.ContainsKey(row)) rows[row] = new List<string>();
                rows[row].Add(label + "@" + (int)Math.Round(screen.x / 10) * 10);
            }
            // SortedDictionary is ascending and screen y grows upward, so reversing it prints the
            // top row first.
            foreach (var row in rows.Reverse())
                yield return "    row y=" + row.Key + ": " + string.Join(" ", row.Value);
            var bar = BallContainer.Instanse.PointBar;
            yield return "    stars lit: " + bar.Stars.Count(s => s.sprite != null && s.sprite.name == "StarEnabled");
            foreach (var digit in Assets.Game.Queue.DigitContainer.Instanse.GetComponentsInChildren<TextMeshPro>())
                yield return "    floating score: " + digit.text;
            var laser = Assets.Game.Queue.QueueBoard.Instanse.Launcher.GetComponentsInChildren<LineRenderer>()
                .Select(l => (int)camera.WorldToScreenPoint(l.GetPosition(1)).x + "," + (int)camera.WorldToScreenPoint(l.GetPosition(1)).y).ToArray();
            if (laser.Length > 0) yield return "    laser to: " + string.Join(" -> ", laser);
            // The selected queued ball is the one loaded; the other queued balls follow as next.
            yield return "    launcher: " + (current ?? "empty") + "; next: " + string.Join(", ", queue);
        }

        /// <summary>The balances, hearts, level and score.</summary>
        public static List<string> State()
        {
            var lines = new List<string>();
            var balances = new StringBuilder("  balances:");
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
                if (type != CurrencyType.None && type != CurrencyType.Real)
                    balances.Append(" " + type + "=" + CurrencyTool.Currency.GetValue(type));
            lines.Add(balances.ToString());
            // SelectedLevel counts from 0, so it is printed plus one.
            lines.Add("  hearts: " + GamePrefs.GetCurrentHearts() + "  level: " + (GamePrefs.SelectedLevel + 1));
            // Score and stars print only once a game on the field has begun.
            if (BallContainer.Instanse != null && BallContainer.Instanse.IsGameBegin)
                lines.Add("  score: " + BallContainer.Instanse.PointBar.GetScore() + "/" + BallContainer.Instanse.PointBar.GetMaxScore() + "  stars: " + BallContainer.Instanse.PointBar.StarCount);
            return lines;
        }
    }
}
