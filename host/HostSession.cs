/*
 * Drives the game from text commands. The constructor picks a server address (an in-process
 * server, or the unreachable local one when offline) and publishes it through an environment
 * variable. It then builds a table of named commands, adds the game scene's own, and loads the
 * main menu. Execute splits each line into a command word and arguments, runs the handler, and
 * advances one frame after most commands. Find, Show and Click walk every root's hierarchy,
 * including inactive children. Restart resets the engine and the static player state while the
 * server keeps running; Dispose stops the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TelteZo.App.Shared.Startup;
using TelteZo.Stubs.GameServer;
using TelteZo.UI.Game.DivisionStatistics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TelteZo.Host
{
    /// <summary>
    /// Does the engine's part of a run: starts the server stand-in (unless offline), registers and
    /// loads the scenes, runs frames, and carries out the user's actions given as text lines.
    /// </summary>
    public class HostSession : IDisposable
    {
        /// <summary>
        /// Length of one simulated frame, 60 per second. Every Tick and Run call here uses it, so
        /// each frame counts as about 16.7 ms of game time.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>Where the game looks for the server when run offline: a local port nothing listens on.</summary>
        public const string UnreachableServiceAddress = "http://127.0.0.1:1/GameService.svc";

        /// <summary>
        /// Receives all command feedback and Show output; Console.Out when no writer is given.
        /// </summary>
        private readonly TextWriter _out;
        /// <summary>
        /// Null when offline; Server and Dispose allow for that through null-conditional access.
        /// </summary>
        private readonly GameServer _server;
        /// <summary>
        /// Maps a command word to its handler. The handler gets the words after the command and
        /// also the raw text after it, which keeps inner spaces for click and type.
        /// </summary>
        private readonly Dictionary<string, Action<string[], string>> _commands;

        public HostSession(bool offline, string persistentDataPath = null, TextWriter output = null)
        {
            _out = output ?? Console.Out;
            if (persistentDataPath != null)
            {
                // Applied before Restart loads any scene, so the scenes built below already see
                // the given persistent data path.
                Application.SetDataPaths(persistentDataPath, null);
            }

            var address = UnreachableServiceAddress;
            if (!offline)
            {
                _server = GameServer.Start();
                address = _server.Address;
            }
            // Set before Restart builds the menu, so anything reading TELTEZO_SERVICE_ADDRESS
            // during loading gets it. When offline, requests go to the unreachable address.
            Environment.SetEnvironmentVariable("TELTEZO_SERVICE_ADDRESS", address);

            // The click command uses rest, so a label with spaces such as "Drop to this division"
            // works. The type command treats the first word as the object and everything after it
            // as the text. Press and move read x and y through Point. Release and back tick a
            // frame inside the handler, so the engine sees the change in its own frame before
            // Execute ticks again.
            _commands = new Dictionary<string, Action<string[], string>>
            {
                ["click"] = (a, rest) => Click(rest),
                ["call"] = (a, rest) => Call(a[0], a.Skip(1).ToArray()),
                ["type"] = (a, rest) => Find(a[0]).GetComponent<TMP_InputField>().text = rest.Substring(a[0].Length).Trim(),
                ["press"] = (a, rest) => { Input.SetMousePosition(Point(a)); Input.PressMouseButton(0); },
                ["move"] = (a, rest) => Input.SetMousePosition(Point(a)),
                ["release"] = (a, rest) => { Input.ReleaseMouseButton(0); EngineLoop.Tick(FrameTime); },
                ["back"] = (a, rest) => { Input.PressKey(KeyCode.Escape); EngineLoop.Tick(FrameTime); Input.ReleaseKey(KeyCode.Escape); },
                ["pause"] = (a, rest) => EngineLoop.RaisePause(true),
                ["resume"] = (a, rest) => EngineLoop.RaisePause(false),
                ["frames"] = (a, rest) => EngineLoop.Run(int.Parse(a[0]), FrameTime),
                ["wait"] = (a, rest) => Wait(float.Parse(a[0], CultureInfo.InvariantCulture)),
                ["show"] = (a, rest) => _out.Write(Show()),
                ["restart"] = (a, rest) => Restart(),
            };
            // Scene commands are added after the built-ins, so one with the same name replaces the
            // built-in. They receive only the argument words, not rest.
            foreach (var command in GameScene.Commands(this))
            {
                _commands[command.Key] = (a, rest) => command.Value(a);
            }

            // Loads the main menu so the session is usable as soon as it is constructed.
            Restart();
        }

        /// <summary>Closes the game and starts it again from the main menu; the server keeps running.</summary>
        public void Restart()
        {
            // The engine reset comes first, then the static player and division are cleared so the
            // new run has no player. The scenes are registered after the reset, and one frame is
            // ticked over the loaded menu before Restart returns.
            EngineLoop.Reset();
            StaticGameDataContainer.Player = null;
            StaticGameDataContainer.SelectedDivision = null;
            SceneManager.Register(MainMenuScene.Name, MainMenuScene.Build);
            SceneManager.Register(GameScene.Name, GameScene.Build);
            SceneManager.LoadScene(MainMenuScene.Name);
            EngineLoop.Tick(FrameTime);
        }

        /// <summary>The server stand-in's logic, null when offline.</summary>
        public InMemoryGameService Server => _server?.Service;

        public IEnumerable<string> CommandNames => _commands.Keys;

        /// <summary>Carries out one line; an action is followed by one frame. False when it could not be done.</summary>
        public bool Execute(string line)
        {
            // Blank lines and lines starting with # count as done, so scripts can carry comments.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }

            // Splits on spaces with empty entries dropped, so "frames  3" gives frames and 3. rest
            // keeps the original spacing after the command word.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var rest = line.Substring(words[0].Length).Trim();
            if (!_commands.TryGetValue(words[0], out var command))
            {
                _out.WriteLine("unknown command '" + words[0] + "'; commands: " + string.Join(", ", CommandNames));
                return false;
            }

            try
            {
                command(words.Skip(1).ToArray(), rest);
                // frames, wait and restart run their own frames, and show only reads state, so
                // only the other commands get the trailing frame.
                if (words[0] != "frames" && words[0] != "wait" && words[0] != "show" && words[0] != "restart")
                {
                    EngineLoop.Tick(FrameTime);
                }
                return true;
            }
            catch (Exception e)
            {
                // Call uses MethodInfo.Invoke, which wraps the method's own exception in
                // TargetInvocationException. Unwrapping it reports the real cause.
                var cause = e is TargetInvocationException ? e.InnerException : e;
                // An index past the argument array means a word was missing, e.g. "frames" with no
                // count. A HostException prints only its message; anything else prints in full
                // with its stack trace.
                _out.WriteLine("cannot " + line + ": " + (cause is IndexOutOfRangeException ? "missing argument" : cause is HostException ? cause.Message : cause.ToString()));
                return false;
            }
        }

        /// <summary>Runs frames in real time, as network answers arrive in real time.</summary>
        public void Wait(float seconds)
        {
            // The condition is never true, so WaitUntil ticks for the whole time and then returns
            // false.
            WaitUntil(() => false, seconds);
        }

        /// <summary>
        /// Time is measured on the wall clock, not in frames. Each loop runs one frame and sleeps 5
        /// ms, so one second runs at most about 200 frames, fewer when frames are slow. A condition
        /// that is already true returns true with no frame run.
        /// </summary>
        public bool WaitUntil(Func<bool> condition, float seconds = 10f)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                EngineLoop.Tick(FrameTime);
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>An object by path (from its root or its end), by name (active ones first), or a button by its label.</summary>
        public GameObject Find(string spec)
        {
            // Passing true to GetComponentsInChildren includes inactive descendants, so hidden
            // screens can be found too.
            var all = Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToList();
            // Name and path matches are listed before label matches. The stable OrderBy then moves
            // active objects first, so an active button labelled spec beats an inactive object
            // named spec. Among equally active objects, a name or path match wins. A label matches
            // either as a whole or as one of its " | " pieces.
            var found = all.Where(g => Path(g) == spec || Path(g).EndsWith("/" + spec) || g.name == spec)
                .Concat(all.Where(g => g.GetComponent<Selectable>() != null && (Label(g) == spec || Label(g).Split(" | ").Contains(spec))))
                .OrderBy(g => g.activeInHierarchy ? 0 : 1)
                .FirstOrDefault();
            return found ?? throw new HostException("no object '" + spec + "'");
        }

        public string Show()
        {
            var text = new StringBuilder();
            var player = StaticGameDataContainer.Player;
            // The header names the scene, and adds the player summary once a player exists. A null
            // Money or Division prints as empty.
            text.AppendLine("== scene " + SceneManager.GetActiveScene().name + (player == null ? "" :
                $" | player {player.Name} (id {player.Id}) | stars {player.Stars} | money {player.Money?.TotalMoney} | division {player.Division?.Name}"));
            foreach (var root in Roots())
            {
                ShowTree(root.gameObject, 0, text);
            }
            return text.ToString();
        }

        /// <summary>As the engine does when the app is left: the pause comes before the end.</summary>
        public void Quit()
        {
            EngineLoop.RaisePause(true);
        }

        public void Dispose()
        {
            _server?.Dispose();
        }

        private void ShowTree(GameObject go, int depth, StringBuilder text)
        {
            // Inactive objects and objects with zero x scale are left out together with their
            // children, matching what Click would refuse.
            if (!go.activeInHierarchy || go.transform.localScale.x == 0)
            {
                return;
            }

            var item = Describe(go);
            if (item != null)
            {
                text.Append(' ', 2 * depth).AppendLine(item);
            }
            // Buttons and toggle sliders show as a single line, since their child texts already
            // appear in their label, so the walk stops there.
            if (go.GetComponent<Selectable>() != null || go.GetComponent<ToggleSelectionSlider>() != null)
            {
                return;
            }
            foreach (Transform child in go.transform)
            {
                // Containers without a description add no indent, so their children line up with
                // them.
                ShowTree(child.gameObject, item == null ? depth : depth + 1, text);
            }
        }

        private static string Describe(GameObject go)
        {
            var field = go.GetComponent<TMP_InputField>();
            var button = go.GetComponent<Selectable>();
            var slider = go.GetComponent<ToggleSelectionSlider>();
            var label = go.GetComponent<TMP_Text>();
            // The game scene's own description takes precedence. TMP_InputField is itself a
            // Selectable, so it is checked before the button case; otherwise it would print as a
            // button.
            if (GameScene.Describe(go) is string part) return part;
            if (field != null) return $"{go.name}: [{field.text}]";
            // Prints the label of the second child button when Value is true, otherwise the first.
            // BuildToggle creates the off button before the on button, giving e.g. "MusicToggle:
            // On".
            if (slider != null) return $"{go.name}: {Label(go.GetComponentsInChildren<Button>()[slider.Value ? 1 : 0].gameObject)}";
            if (go.GetComponent<TelteZo.UI.MainMenu.Spinner>() != null) return "(loading...)";
            if (button != null)
            {
                var state = button is Toggle toggle ? (toggle.isOn ? " on" : " off") : "";
                // Prints e.g. [SettingsButton "Settings"] for a button, adds " on" or " off" for a
                // Toggle, and appends " (disabled)" when not interactable.
                return $"[{go.name}{(Label(go) is string l && l.Length > 0 ? " \"" + l + "\"" : "")}{state}]{(button.interactable ? "" : " (disabled)")}";
            }
            if (label != null && label.enabled && label.text.Length > 0) return $"{go.name}: {label.text}";
            // Screens and message boxes with no other description show as <name>, so the tree
            // still marks where they are.
            if (go.GetComponent<TelteZo.UI.Common.BaseTypes.UIBase>() != null || go.GetComponent<TelteZo.UI.Common.BaseTypes.UIWithBlackBackPanel>() != null || go.GetComponent<TelteZo.UI.Common.MessageBox>() != null) return $"<{go.name}>";
            return null;
        }

        private static string Label(GameObject go)
        {
            // Joins the texts of the object's own and its descendants' TMP_Text components,
            // skipping empty ones. A button with texts "Unlock practise" and "50" gives "Unlock
            // practise | 50".
            return string.Join(" | ", go.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(t => t.Length > 0));
        }

        private static string Path(GameObject go)
        {
            // Builds the full path from the root, e.g. Canvas/MainMenuUI/GoButton.
            return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        }

        private static IEnumerable<Transform> Roots()
        {
            // FindObjectsOfType returns only active objects by default, so a root is listed only
            // when something active is in its hierarchy. Distinct removes repeats.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().ToList();
        }

        /// <summary>As a tap: a button scaled to nothing (not grown in yet) is not hit.</summary>
        private void Click(string spec)
        {
            var go = Find(spec);
            var selectable = go.GetComponent<Selectable>();
            var shown = true;
            // The scale is checked on the object and every ancestor. GoButton, which starts at
            // scale zero, is therefore refused until it has grown.
            for (var t = go.transform; t != null; t = t.parent) shown &= t.localScale.x != 0;
            if (selectable == null || !selectable.IsActive() || !selectable.IsInteractable() || !shown)
            {
                throw new HostException(go.name + (selectable == null ? " is not a button" : " is not shown, not active or not interactable"));
            }
            // OnPointerClick is called without event data. Only Button and Toggle have a click
            // path here; any other Selectable passes the checks and nothing is called.
            if (selectable is Button button) button.OnPointerClick(null);
            else if (selectable is Toggle toggle) toggle.OnPointerClick(null);
        }

        private void Call(string target, string[] args)
        {
            // Splits at the last dot. "MainMenuUI.NextPlanet 1" finds MainMenuUI and calls
            // NextPlanet with 1.
            var dot = target.LastIndexOf('.');
            if (dot < 0) throw new HostException("write Object.Method");
            var go = Find(target.Substring(0, dot));
            var name = target.Substring(dot + 1);
            foreach (var component in go.GetComponents<Component>())
            {
                // Takes the first public instance method found, on the first component that has
                // one with that name. It must accept at least as many parameters as the given
                // words, with every remaining parameter optional. Overloads are not ranked.
                var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
                if (method != null)
                {
                    // Words are converted with Convert.ChangeType in invariant culture, so "0.5"
                    // parses the same everywhere. A word that cannot convert throws, and Execute
                    // reports it.
                    var values = method.GetParameters().Select((p, i) => i < args.Length
                        ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
                    method.Invoke(component, values);
                    return;
                }
            }
            throw new HostException(go.name + " has no method " + name + " taking " + args.Length + " argument(s)");
        }

        private static Vector3 Point(string[] args)
        {
            // Reads x and y in invariant culture and maps them through GameScene.ToScreen; z is
            // zero.
            return GameScene.ToScreen(new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture), 0));
        }

    }

    /// <summary>
    /// Marks errors meant for the user: Execute prints only the message, without a stack trace.
    /// </summary>
    public class HostException : Exception
    {
        public HostException(string message) : base(message)
        {
        }
    }
}
