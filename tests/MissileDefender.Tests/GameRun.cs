using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.GamerServices;
using MissileDefender;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MissileDefender.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does, with an input script on standard input, and returns the
    /// screen log it writes to standard output. Each test starts from no saved high scores and the
    /// trial copy.
    /// </summary>
    public class GameRun
    {
        public const string ToTitle = "400\n";
        public const string StartGame = "400\n1 Space\n1\n1 Space\n";
        public const string SavedScores = "SavedGames/MissileDefender/";

        public GameRun()
        {
            if (Directory.Exists("SavedGames"))
                Directory.Delete("SavedGames", true);
            Guide.SimulateTrialMode = true;
        }

        public static string Play(string script)
        {
            string unread;
            return Play(script, out unread);
        }

        public static string Play(string script, out string unread)
        {
            StringReader input = new StringReader(script);
            StringWriter output = new StringWriter();
            Start(input, output).Dispose();
            unread = input.ReadToEnd();
            return output.ToString();
        }

        /// <summary>Runs one frame, leaving the game and its shared state set up for rule tests.</summary>
        public static MineSlayer Started()
        {
            return Start(new StringReader("1\n"), new StringWriter());
        }

        static MineSlayer Start(TextReader input, TextWriter output)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            Console.SetIn(input);
            Console.SetOut(output);
            try
            {
                MineSlayer game = new MineSlayer();
                game.Run();
                return game;
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
        }

        /// <summary>Presses a key for one frame and lets go for one, count times.</summary>
        public static string Press(string key, int count)
        {
            return string.Concat(Enumerable.Repeat("1 " + key + "\n1\n", count));
        }

        /// <summary>Holds two inputs in turn for the given frames each, count times.</summary>
        public static string Alternate(string first, string second, int frames, int count)
        {
            StringBuilder script = new StringBuilder();
            for (int i = 0; i < count; i++)
                script.Append(frames + " " + first + "\n" + frames + " " + second + "\n");
            return script.ToString();
        }

        /// <summary>Fires and pulls with the field while sweeping left and right.</summary>
        public static string Sweep(int count)
        {
            return Alternate("C Z Left", "C Z Right", 150, count);
        }

        /// <summary>Types a name on the on-screen keyboard: A, then C, then Start.</summary>
        public const string TypeAC = "1 Space\n1\n1 Right\n1\n1 Right\n1\n1 Space\n1\n1 Enter\n10\n";

        /// <summary>Asserts that lines holding each part follow one another in the log.</summary>
        public static void InOrder(string log, params string[] parts)
        {
            string[] lines = log.Split('\n');
            int at = 0;
            foreach (string part in parts)
            {
                while (at < lines.Length && !lines[at].Contains(part)) at++;
                Assert.True(at < lines.Length, "no line with \"" + part + "\" in order in:\n" + log);
                at++;
            }
        }
    }
}
