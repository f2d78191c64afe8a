/*
 * Plays whole runs of MineSlayer from scripted input and checks the screen log, the saved
 * high-score files and the game's static state after each run. Each test builds its script from
 * GameRun's pieces. ToTitle idles to the title menu, Press taps a key, Alternate holds two inputs
 * in turn, and InOrder asserts that log lines come in sequence. xUnit builds a new JobTests for
 * every test, so GameRun's constructor deletes SavedGames and turns trial mode on before each one.
 * The one test that turns trial mode off restores it in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static MissileDefender.Tests.GameRun;

namespace MissileDefender.Tests
{
    /// <summary>
    /// One test for each job of the game, played through MineSlayer as Program starts it.
    /// </summary>
    public class JobTests : GameRun
    {
        [Fact]
        public void StartPassesTheSplashScreensToTheTitleMenuAndItsMusic()
        {
            string log = Play("600\n");

            InOrder(log, "music Content/theme", "Play | 1P High Scores | 2P High Scores | Credits | Quit");
        }

        [Fact]
        public void TitleMenuMovesWithDownAndUpAndQuitEndsTheRun()
        {
            // Four Downs from Play reach Quit, one Up goes back to Credits, and Space there opens
            // the page whose terms line is checked.
            string log = Play(ToTitle + Press("Down", 4) + Press("Up", 1) + "1 Space\n10\n");
            Assert.Contains("Terms & Conditions", log);

            string unread;
            // With Quit selected, Space ends the run, so the last 1000-frame line of the script is
            // never read.
            Play(ToTitle + Press("Down", 4) + "1 Space\n1000\n", out unread);
            Assert.Equal("1000\n", unread);
        }

        [Fact]
        public void HighScoreTablesShowTheDefaultTenAndReturnToTheTitle()
        {
            string table = "Top 10 Magnetic Defenders | Skelet0r | 100 | 1.   | Cornflake | 90 | 2.";
            // The constructor deleted SavedGames, so both files asserted below must have been
            // written during this run.
            string log = Play(ToTitle + Press("Down", 1) + "1 Space\n5\n1 Space\n5\n" + Press("Down", 2) + "1 Space\n5\n1 Space\n5\n");

            InOrder(log, "Play | 1P", table, "Play | 1P", table, "Play | 1P");
            Assert.True(File.Exists(SavedScores + "HighScores.xml"));
            Assert.True(File.Exists(SavedScores + "HighScores2.xml"));
        }

        [Fact]
        public void CreditsSwitchToTheTermsWithXAndBackAndLeaveWithAOrB()
        {
            string credits = ToTitle + Press("Down", 3) + "1 Space\n5\n";
            // The expected order suggests that each page's line names the other page as its X
            // choice. In that case ": Terms & Conditions" marks the credits page and ": Credits"
            // marks the terms page.
            string log = Play(credits + "1 X\n5\n1 X\n5\n1 Back\n5\n" + credits + "1 Space\n5\n");

            InOrder(log, ": Terms & Conditions", ": Credits", ": Terms & Conditions", "Play | 1P", ": Terms & Conditions", "Play | 1P");
        }

        [Fact]
        public void TrialCopyCannotBePurchasedWithoutASignedInPlayer()
        {
            // X on the title asks to purchase, and with no gamer signed in the prompt turns into
            // the sign-in message.
            string log = Play(ToTitle + "1 X\n5\n");

            InOrder(log, "Quit | Press     to purchase!", "Quit | Must be signed in to purchase!");
            Assert.True(Guide.IsTrialMode);
            Assert.True(MineSlayer.isTrialMode);
        }

        [Fact]
        public void PlayStartsLevelOneAndDestroyedEnemiesRaiseTheScore()
        {
            // After StartGame and 200 idle frames, C is held while the ship goes left, then right,
            // for 300 frames each, twice.
            string log = Play(StartGame + "200\n" + Alternate("C Left", "C Right", 300, 2));

            InOrder(log, "Player 1 is ready", "music Content/gameplay2", ": 0 |  x 4 | Level 1");
            // The highest score on any Level 1 status line must be above zero and equal player
            // one's final count.
            int best = Regex.Matches(log, @": (\d+) \|  x \d \| Level 1").Select(m => int.Parse(m.Groups[1].Value)).Max();
            Assert.True(best > 0);
            Assert.Equal(best, MineSlayer.Players[0].ScoreCount);
        }

        [Fact]
        public void PauseResumesShowsTheHintsAndQuitsToTheTitle()
        {
            // Enter pauses and Space on Resume returns to play. The second pause moves Down to
            // Hints, and after the hint pages two Downs and Space pick Quit.
            string log = Play(StartGame + "100\n1 Enter\n3\n1 Space\n30\n1 Enter\n3\n" + Press("Down", 1) + "1 Space\n3\n1 Space\n3\n1 Space\n3\n" + Press("Down", 2) + "1 Space\n10\n");

            // A on the hints shows the example page, and A again goes back to the pause menu.
            InOrder(log, "Paused | Resume | Hints | Quit", "|  x 4 | Level 1", "Paused", "Info: | 1. 'W' Weapon", "Paused", "Play | 1P High Scores");
        }

        [Fact]
        public void ClearingALevelLeadsToTheNextAndTheTrialEndsAfterTheSecond()
        {
            // Twenty sweeps make 6000 frames of firing and pulling, enough in this run for two
            // stages.
            string log = Play(StartGame + "200\n" + Sweep(20));

            InOrder(log, "Stage 1 Completed!", "music Content/gameplay3", "|  x 4 | Level 2",
                    "Stage 2 Completed!", "You have completed the trial mode.", "music Content/theme", "Play | 1P High Scores");
            // The trial copy stops after stage two, so the third level never starts.
            Assert.DoesNotContain("Level 3", log);

            // Player one on the second pad: the stage end keeps the ship's shield in player one's slot.
            string padTwo = "Two.RightTrigger=1 Two.LeftTrigger=1 Two.LeftStickX=";
            // Two.A is pressed twice so that pad two starts the game, then the triggers and stick
            // swing the ship for eight sweeps.
            log = Play(ToTitle + "1 Two.A\n1\n1 Two.A\n200\n" + Alternate(padTwo + "-1", padTwo + "1", 150, 8));
            InOrder(log, "Stage 1 Completed!");
            Assert.True(MineSlayer.Players[0].Hitpoints < MineSlayer.Settings.PlayerShields);
            Assert.Equal(MineSlayer.Settings.PlayerShields, MineSlayer.Players[1].Hitpoints);
        }

        [Fact]
        public void LosingWithATopTenScoreTakesTheNameOnTheKeyboardAndSavesIt()
        {
            // A damaged table reads as the default one and is written over with the new name.
            Directory.CreateDirectory(SavedScores);
            File.WriteAllText(SavedScores + "HighScores.xml", "<HighScoreList><HighScores>");
            // One round of firing, then Up held for 3600 frames until the loss, then Space opens
            // the name entry and TypeAC types AC.
            string log = Play(StartGame + "200\n" + Alternate("C Left", "C Right", 300, 1) + "3600 Up\n1 Space\n1\n" + TypeAC);

            InOrder(log, "music Content/lose", "Press A to enter your name.",
                    "Enter your name: _", "Enter your name: AC_", "Top 10 Magnetic Defenders | AC | ");
            Assert.Contains("<string>AC</string>", File.ReadAllText(SavedScores + "HighScores.xml"));

            // With a final score of 0 the lose screen offers Main Menu and Quit instead of a name
            // prompt, and Space returns to the title.
            log = Play(StartGame + "4400 Up\n1 Space\n5\n");
            InOrder(log, "You lose! | Your Final Score: 0 | Main Menu | Quit", "Play | 1P High Scores");
        }

        [Fact]
        public void ClearingTheLastLevelWinsAndSavesTheName()
        {
            try
            {
                // Turning trial mode off lets play go on past stage two, and the finally block
                // sets it back even if an assert fails.
                Guide.SimulateTrialMode = false;
                // Fifty sweeps are 15000 frames, enough here to reach Level 5 and win.
                string log = Play(StartGame + "200\n" + Sweep(50) + "1 Space\n1\n" + TypeAC);

                InOrder(log, "Level 5", "music Content/victory", "Press A or Spacebar to enter your name.",
                        "Enter your name: AC_", "Top 10 Magnetic Defenders | AC | ");
                Assert.Contains("<string>AC</string>", File.ReadAllText(SavedScores + "HighScores.xml"));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void ASecondPadJoinsAndTheTwoPlayerGameKeepsItsOwnTable()
        {
            // Pad two joins with Two.A before Space starts the game, and its stick is held up
            // along with Up during the 3600-frame loss.
            string log = Play(ToTitle + "1 Space\n1\n1 Two.A\n1\n1 Space\n200\n" + Alternate("C Left", "C Right", 300, 1)
                              + "3600 Up Two.LeftStickY=1\n1 Space\n1\n" + TypeAC);

            InOrder(log, "Player 2 is ready", "music Content/gameplay2", "You lose!", "Top 10 Magnetic Defenders | AC | ");
            Assert.Contains("<string>AC</string>", File.ReadAllText(SavedScores + "HighScores2.xml"));
            // Only the two-player table is written, and the one-player file stays absent because
            // SavedGames was cleared.
            Assert.False(File.Exists(SavedScores + "HighScores.xml"));
        }
    }
}
