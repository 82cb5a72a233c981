// The host's input: runs the scene's frames and turns the example's commands into what Unity would
// deliver to the game: frames of game time, a finger on the screen, UI events, inspector-like looks
// and host messages. No game rule lives here.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class Commands
    {
        public const float FrameTime = 1f / 60f;

        const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Starts the game as a launch would: a fresh engine, PlayerPrefs kept in the given file, and
        /// the scene built and activated.
        /// </summary>
        public static void Launch(string prefsPath)
        {
            Host.Reset();
            PlayerPrefs.FilePath = prefsPath;
            Scene.Build(Path.Combine(AppContext.BaseDirectory, "data"));
        }

        /// <summary>
        /// Runs one command line and answers with what it shows: the looked-at value for show, else
        /// the screen's status line.
        /// </summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "hold":
                    Hold(Number(words[1]));
                    break;
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "set":
                    Set(words[1], words[2]);
                    break;
                case "show":
                    return words[1] + " = " + Show(words[1]);
                case "pause":
                    Host.Send("OnApplicationPause", words[1] == "on");
                    break;
                case "key":
                    Input.SetKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Host.Frame(FrameTime);
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
            return Status();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Host.Frame(FrameTime);
            }
        }

        /// <summary>A finger down in the middle of the screen for that long, then up.</summary>
        public static void Hold(float seconds)
        {
            Vector3 middle = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Input.SetMouse(true, middle);
            Wait(seconds);
            Input.SetMouse(false, middle);
            Host.Frame(FrameTime);
        }

        /// <summary>What a button or toggle event does: calls the public method on the scene's component.</summary>
        public static object Click(string target, string argument = null)
        {
            int dot = target.LastIndexOf('.');
            object owner = Resolve(target.Substring(0, dot), out Type type);
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == target.Substring(dot + 1))
                .First(m => m.GetParameters().Count(p => !p.IsOptional) <= (argument == null ? 0 : 1)
                    && m.GetParameters().Length >= (argument == null ? 0 : 1));
            object[] arguments = method.GetParameters()
                .Select((p, i) => i == 0 && argument != null ? Convert(argument, p.ParameterType) : p.DefaultValue).ToArray();
            return method.Invoke(owner, arguments);
        }

        /// <summary>What a person changes on a control (or a remote value) before its event fires.</summary>
        public static void Set(string path, string value)
        {
            int dot = path.LastIndexOf('.');
            object owner = Walk(path.Substring(0, dot), out Type type);
            string name = path.Substring(dot + 1);
            FieldInfo field = type.GetField(name, AnyMember);
            if (field != null)
            {
                field.SetValue(owner, Convert(value, field.FieldType));
            }
            else
            {
                PropertyInfo property = type.GetProperty(name, AnyMember);
                property.SetValue(owner, Convert(value, property.PropertyType));
            }
        }

        /// <summary>A look at the screen or the inspector.</summary>
        public static string Show(string path)
        {
            object value = Walk(path, out Type type);
            if (value is UnityEngine.Object unityObject)
            {
                return unityObject == null ? "destroyed" : unityObject.name;
            }
            if (value is float number)
            {
                return number.ToString("0.###", CultureInfo.InvariantCulture);
            }
            return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>One line of what the screen shows.</summary>
        public static string Status()
        {
            GameManager game = GameManager.instance;
            UiManager ui = UiManager.instance;
            LevelInfo level = game.getCurrentLevelInfo();
            string stage = game.isInBonusMode() ? "bonus" : level == null ? "-"
                : Math.Min(game.currentStage + 1, level.stages.Count) + "/" + level.stages.Count;
            string open = string.Join(",", new[] {
                ui.startPanel.activeSelf ? "start" : null,
                ui.gamePanel.activeSelf ? "game" : null,
                ui.levelCompletedPanel.activeSelf ? "levelCompleted" : null,
                ui.gameOverPanel.activeSelf ? (ui.secondChanceButton.activeSelf ? "gameOver+secondChance" : "gameOver") : null,
                ui.bonusCompletedPanel.activeSelf ? "bonusCompleted" : null,
                RateUsManager.instance.androidPopUp.activeSelf ? "rateUs" : null,
                SettingsManager.instance.settingsCanvas.activeSelf ? "settings" : null,
                Scene.Components.OfType<LoadingPanel>().Any(p => p != null) ? "loading" : null }.Where(p => p != null));
            return string.Format(CultureInfo.InvariantCulture, "[{0,7:0.00}s] {1} | stage {2} | {3} | score {4} best {5} | coins {6} | open: {7}",
                Time.time, game.levelText.text, stage, game.gameState, game.score, game.BEST_SCORE,
                MarketManager.instance.userCoinCount, open.Length == 0 ? "-" : open);
        }

        /// <summary>
        /// "Type" or "Type#n" (n counts from 0 in scene order): the scene's component of that type, or
        /// null with the type for its static members. Only the global namespace's types are looked up,
        /// where the game's own classes are; the stand-ins' namespaces stay out of reach.
        /// </summary>
        static object Resolve(string spec, out Type type)
        {
            string[] parts = spec.Split('#');
            type = typeof(GameManager).Assembly.GetTypes().Where(t => t.Name == parts[0] && t.Namespace == null).First();
            Type wanted = type;
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            return Scene.Components.Where(c => c != null && wanted.IsInstanceOfType(c)).ElementAtOrDefault(index);
        }

        /// <summary>Follows "Type[#n].member.member..." to its value.</summary>
        static object Walk(string path, out Type type)
        {
            string[] names = path.Split('.');
            object value = Resolve(names[0], out type);
            for (int i = 1; i < names.Length; i++)
            {
                FieldInfo field = type.GetField(names[i], AnyMember);
                value = field != null ? field.GetValue(value) : type.GetProperty(names[i], AnyMember).GetValue(value);
                type = value == null ? typeof(object) : value.GetType();
            }
            return value;
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Color))
            {
                float[] c = text.Split(',').Select(Number).ToArray();
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
