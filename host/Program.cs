// The start: does what Unity's player would do for this game. It builds the first scene (and
// registers the others), then reads the player's commands, one a line, from standard input or
// from the file named as the argument, and runs the game between them (Commands.cs). It prints
// what Debug.Log prints, the errors the engine logs and what `show` asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// The program in process, for tests: Boot starts a session (anew each time), Run runs one
    /// command line and returns what it printed. One session at a time per process.
    /// </summary>
    public static class Game
    {
        static readonly string default_data_path = Host.DataPath;

        /// <summary>The session ended: the quit command or Application.Quit.</summary>
        public static bool over => Commands.quit || Host.QuitRequested;

        /// <summary>Exceptions from game code since Boot: those the engine caught in its callbacks
        /// and those thrown from a command's clicks.</summary>
        public static IReadOnlyList<Exception> exceptions => Host.Exceptions.Concat(Commands.exceptions).ToList();

        /// <summary>
        /// Starts a session: the engine and the game's static state are reset, the first scene is
        /// built and run until the title screen is up. <paramref name="dataPath"/> is where the
        /// run history goes (Application.persistentDataPath; default ./save). Returns what was printed.
        /// </summary>
        public static string Boot(int seed = 1, string dataPath = null)
        {
            return Capture(() =>
            {
                Host.RandomSeed = seed;
                Host.DataPath = dataPath ?? default_data_path;
                Host.Reset();
                ResetGameStatics();
                Commands.Reset();
                Scenes.Register();
                Host.Start(Scenes.Main);
                // GameManager.Start loads the title screen additively and makes it active a frame later.
                for (int i = 0; i < 3; i++) Host.Step();
            });
        }

        /// <summary>The demo content of this session (units, enemies, items, maps ...).</summary>
        public static Content content => Scenes.content;

        /// <summary>The active object a command would mean by NAME (see Commands.cs), or null.</summary>
        public static GameObject Find(string name) => Commands.Find(name);

        /// <summary>Runs one command line (see Commands.cs) and returns what it printed.</summary>
        public static string Run(string command) => Capture(() => Commands.Run(command, Console.Out));

        /// <summary>Runs command lines until the session ends; returns what they printed.</summary>
        public static string RunAll(IEnumerable<string> commands)
        {
            var text = new System.Text.StringBuilder();
            foreach (string line in commands)
            {
                if (over) break;
                text.Append(Run(line));
            }
            return text.ToString();
        }

        /// <summary>Runs the action with Debug.Log, the engine's errors and the commands' output
        /// going to one text, which it returns.</summary>
        static string Capture(Action action)
        {
            var writer = new StringWriter();
            TextWriter console = Console.Out;
            TextWriter log = Host.LogOutput, errors = Host.ErrorOutput;
            Host.LogOutput = writer;
            Host.ErrorOutput = writer;
            Console.SetOut(writer);
            try { action(); }
            finally
            {
                Console.SetOut(console);
                Host.LogOutput = log;
                Host.ErrorOutput = errors;
            }
            return writer.ToString();
        }

        /// <summary>
        /// The game's own static state outlives an engine reset: its static events (GameManager's
        /// onEncounterBegin, onGameOver ...) and the Singleton instances. Unity starts each launch
        /// with them empty, so a new session does too.
        /// </summary>
        static void ResetGameStatics()
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (FieldInfo field in type.GetFields(statics))
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) field.SetValue(null, null);
                for (Type t = type.BaseType; t != null; t = t.BaseType)
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>))
                        t.GetProperty("instance", statics)?.SetValue(null, null);
                }
            }
        }
    }

    public static class Program
    {
        /// <summary>Reads commands from the file named as the argument, or from standard input.
        /// "--seed N" sets the random seed (default 1), so a run can be repeated or varied.</summary>
        public static int Main(string[] args)
        {
            TextReader input = Console.In;
            string file = null;
            int seed = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out seed)) i++;
                else if (file == null && !args[i].StartsWith("--")) file = args[i];
                else
                {
                    Console.Error.WriteLine("usage: host [COMMAND_FILE] [--seed N]");
                    return 2;
                }
            }
            if (file != null)
            {
                if (!File.Exists(file))
                {
                    Console.Error.WriteLine("No such file: " + file);
                    return 1;
                }
                input = new StreamReader(file);
            }
            Console.Write(Game.Boot(seed));
            string line;
            while (!Game.over && (line = input.ReadLine()) != null)
            {
                if ((file != null || Console.IsInputRedirected) && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line.Trim());
                Console.Write(Game.Run(line));
                Console.Out.Flush();
            }
            return 0;
        }
    }
}
