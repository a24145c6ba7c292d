using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Galtefen.Factory;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FactoryPlayer
{
    /// <summary>
    /// The engine's part: runs frames of 1/30 s and turns typed commands into input, button presses
    /// and scene loads. Log lines come from the game itself; the player only writes its own answers.
    /// </summary>
    public class Player
    {
        private const float frameTime = 1f / 30f;

        private readonly TextWriter output;

        public Player(TextWriter output)
        {
            this.output = output;
            Scenes.Register();
        }

        /// <summary>
        /// Loads SCENE (default 1) and runs its first frame, then runs each line of standard input
        /// until the input ends, the player quits or the game asks to quit.
        /// </summary>
        public static int Main(string[] args)
        {
            Player player = new Player(Console.Out);
            string line = "scene " + (args.Length > 0 ? args[0] : "1");
            while (line != null && player.Run(line))
            {
                line = Console.ReadLine();
            }
            return 0;
        }

        /// <summary>
        /// Runs one command; false when the player should stop.
        /// </summary>
        public bool Run(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return !Application.quitRequested;
            }
            try
            {
                switch (words[0])
                {
                    case "wait":
                        for (int i = (int)Math.Round(number(words[1]) / frameTime); i > 0 && !Application.quitRequested; i--)
                        {
                            frame();
                        }
                        break;
                    case "key":
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                        Input.SetKey(key, true);
                        frame();
                        Input.SetKey(key, false);
                        frame();
                        break;
                    case "click":
                        click(words);
                        break;
                    case "mouse":
                        Input.mousePosition = new Vector3(number(words[1]), number(words[2]), 0f);
                        break;
                    case "hold":
                        Input.SetButton(name(words, 1), words[words.Length - 1] == "on");
                        break;
                    case "button":
                        Input.SetButton(name(words, 0), true);
                        frame();
                        Input.SetButton(name(words, 0), false);
                        frame();
                        break;
                    case "axis":
                        Input.SetAxis(name(words, 1), number(words[words.Length - 1]));
                        break;
                    case "ui":
                        EventSystem.pointerOverUI = words[1] == "on";
                        break;
                    case "press":
                        press(words[1], words[2], words.Skip(3).ToArray());
                        break;
                    case "show":
                        show();
                        break;
                    case "scene":
                        // Loads the scene and runs its first frame, as the engine does before the
                        // first input.
                        Engine.LoadScene(int.Parse(words[1]));
                        frame();
                        break;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine("Unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
            {
                output.WriteLine("Bad command '" + line.Trim() + "': " + e.Message);
            }
            return !Application.quitRequested;
        }

        /// <summary>
        /// One frame; when it ends in a scene load, the new scene's first frame runs too, as it
        /// would before anything is shown.
        /// </summary>
        private static void frame()
        {
            int scene = Engine.CurrentScene;
            Engine.RunFrame(frameTime);
            if (Engine.CurrentScene != scene)
            {
                Engine.RunFrame(frameTime);
            }
        }

        /// <summary>
        /// An input name may hold spaces ("Mouse ScrollWheel"): the words after the command, less
        /// the last `skipLast`.
        /// </summary>
        private static string name(string[] words, int skipLast)
        {
            return string.Join(" ", words.Skip(1).Take(words.Length - 1 - skipLast));
        }

        private static float number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Moves the mouse over the centre of tile X,Y on the floor (when a grid and a camera are
        /// there), then presses the left button for one frame and releases it in the next.
        /// </summary>
        private void click(string[] words)
        {
            if (words.Length > 2 && FactoryGrid.Instance != null && Camera.main != null)
            {
                Vector3 tile = FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(int.Parse(words[1]), int.Parse(words[2]));
                Input.mousePosition = Camera.main.WorldToScreenPoint(tile);
            }
            Input.SetMouseButton(0, true);
            frame();
            Input.SetMouseButton(0, false);
            frame();
        }

        /// <summary>
        /// What a UI button does: calls public method M (or sets property M) on the component of the
        /// active object O that has it, with the given arguments (ints, texts, enum names; a fresh
        /// event data for an event-data parameter). A call without event data is a click on the UI.
        /// </summary>
        private void press(string objectName, string methodName, string[] args)
        {
            GameObject target = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(g => g.name == objectName || g.name == objectName + "(Clone)");
            if (target == null)
            {
                output.WriteLine("No active object named '" + objectName + "'");
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                MethodInfo[] methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == methodName || m.Name == "set_" + methodName).ToArray();
                MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length || (args.Length == 0 && takesEventData(m)))
                    ?? methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
                if (method != null)
                {
                    string[] given = method.GetParameters().Length == args.Length ? args : new[] { string.Join(" ", args) };
                    object[] values = method.GetParameters().Select((p, i) => convert(p.ParameterType, given[i])).ToArray();
                    // A button is clicked with the pointer over the UI: the left button goes down
                    // in one frame, and the button acts as it comes up in the next.
                    bool click = !takesEventData(method), overUI = EventSystem.pointerOverUI;
                    if (click)
                    {
                        EventSystem.pointerOverUI = true;
                        Input.SetMouseButton(0, true);
                        frame();
                        Input.SetMouseButton(0, false);
                    }
                    try
                    {
                        method.Invoke(component, values);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    frame();
                    if (click)
                    {
                        EventSystem.pointerOverUI = overUI;
                    }
                    return;
                }
            }
            output.WriteLine("No method '" + methodName + "' on '" + objectName + "'");
        }

        private static bool takesEventData(MethodInfo method)
        {
            ParameterInfo[] parameters = method.GetParameters();
            return parameters.Length == 1 && typeof(BaseEventData).IsAssignableFrom(parameters[0].ParameterType);
        }

        private static object convert(Type type, string argument)
        {
            if (typeof(BaseEventData).IsAssignableFrom(type))
            {
                return Activator.CreateInstance(type, new object[] { EventSystem.current });
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, argument, true);
            }
            return Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One line per active text: its object's name and its text (line breaks as " | "), with
        /// the alpha when the text is not fully opaque.
        /// </summary>
        private void show()
        {
            foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            {
                string shown = string.Join(" | ", (text.text ?? "").Split('\n').Where(s => s.Trim().Length > 0));
                string alpha = text.color.a < 1f ? " [alpha " + text.color.a.ToString("0.00", CultureInfo.InvariantCulture) + "]" : "";
                output.WriteLine(text.gameObject.name + ": " + shown + alpha);
            }
        }
    }
}
