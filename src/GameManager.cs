/*
 * Runs the game's screen flow as a state machine and switches background music along with it. Each
 * Update asks the current screen for its next state. A return of None keeps that screen, while any
 * other value is matched against the current state in ChangeState. There the old screen exits,
 * players and level are reset where the pair calls for it, the song and volume change, and the new
 * screen is built. ResetGame writes shared MineSlayer state: players, level, missile tracker and
 * camera.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace MissileDefender
{
    public class GameManager
    {
        /// <summary>
        /// Stays null until the first Update creates the title screen, which is why Render checks
        /// it.
        /// </summary>
        private GameState currentState;
        private Game  game;
        /// <summary>
        /// Starting at Started makes the first Update skip currentState.Update and go straight to
        /// ChangeState.
        /// </summary>
        private GameStateEnum returnedStateEnum = GameStateEnum.Started;
        private GameStateEnum currentStateEnum = GameStateEnum.Started;
        private AudioManager audioManager;

        /// <summary>
        /// Songs are registered under the names that ChangeState later plays; the 0.75 volume lasts
        /// only until the first transition sets 0.8.
        /// </summary>
        public GameManager(Game game)
        {
            this.game = game;
            this.audioManager = new AudioManager(game);
            
            audioManager.LoadSong("Theme", "Content/theme");
            audioManager.LoadSong("Gameplay", "Content/gameplay");
            audioManager.LoadSong("Gameplay2", "Content/gameplay2");
            audioManager.LoadSong("Gameplay3", "Content/gameplay3");
            audioManager.LoadSong("Gameplay4", "Content/gameplay4");
            audioManager.LoadSong("Gameplay5", "Content/gameplay5");
            audioManager.LoadSong("Lose", "Content/lose");
            audioManager.LoadSong("Victory", "Content/victory");

            audioManager.MusicVolume = 0.75f;
        }

        public void Update(TimeSpan time, TimeSpan localTime)
        {
            // From the first transition on, returnedStateEnum holds the screen's last answer, so
            // the screen is updated every frame unless it ever returns Started.
            if(returnedStateEnum != GameStateEnum.Started)
                returnedStateEnum = currentState.Update(time, localTime);

            // A returned value with no matching pair in ChangeState changes nothing, and the same
            // screen keeps running.
            if (returnedStateEnum != GameStateEnum.None)
                ChangeState();
        }

        /// <summary>
        /// The checks are separate ifs rather than else-ifs, so a state set by one branch is tested
        /// by the later branches in the same call; with the present pairs no transition triggers a
        /// second one, and a new pair must keep it that way.
        /// </summary>
        private void ChangeState()
        {

            // Only reached on the first Update, because currentStateEnum leaves Started here and
            // nothing sets it back.
            if (currentStateEnum == GameStateEnum.Started && returnedStateEnum == GameStateEnum.Started)
            {
                currentState = new TitleScreen(game);
                audioManager.StopSong();
                audioManager.MusicVolume = 0.8f;
                audioManager.PlaySong("Theme", true);
                currentStateEnum = GameStateEnum.Title;
                returnedStateEnum = GameStateEnum.None;
            }

            if (currentStateEnum == GameStateEnum.Title && returnedStateEnum == GameStateEnum.Selection)
            {
                // Players, level, missile tracker and camera are reset on the way into selection,
                // and again when selection hands over to gameplay.
                ResetGame();
                currentState.Exit();
                currentState = new SelectionScreen(game);
                currentStateEnum = GameStateEnum.Selection;
            }

            if (currentStateEnum == GameStateEnum.Selection && returnedStateEnum == GameStateEnum.Gameplay)
            {
                ResetGame();
                currentState.Exit();
                audioManager.StopSong();
                audioManager.MusicVolume = 0.5f;
                // The first level, at Level 0 after ResetGame, plays Gameplay2; later levels pick
                // their song in the LevelComplete branch.
                audioManager.PlaySong("Gameplay2", true);
                currentState = new GameScreen(game);
                currentStateEnum = GameStateEnum.Gameplay;
            }

            if (currentStateEnum == GameStateEnum.Title && returnedStateEnum == GameStateEnum.Credits)
            {
                currentState.Exit();
                currentState = new CreditScreen(game);
                currentStateEnum = GameStateEnum.Credits;
            }

            if (currentStateEnum == GameStateEnum.Credits && returnedStateEnum == GameStateEnum.Title)
            {
                currentState.Exit();
                currentState = new TitleScreen(game);
                currentStateEnum = GameStateEnum.Title;
            }

            if (currentStateEnum == GameStateEnum.Title && returnedStateEnum == GameStateEnum.HighScores)
            {
                currentState.Exit();
                // The flag passed to HighScoreScreen is false for HighScores and true for
                // HighScores2; both record currentStateEnum as HighScores, so either screen
                // returns to the title through the single HighScores-to-Title pair.
                currentState = new HighScoreScreen(game,false);
                currentStateEnum = GameStateEnum.HighScores;
            }

            if (currentStateEnum == GameStateEnum.Title && returnedStateEnum == GameStateEnum.HighScores2)
            {
                currentState.Exit();
                currentState = new HighScoreScreen(game,true);
                currentStateEnum = GameStateEnum.HighScores;
            }

            if (currentStateEnum == GameStateEnum.HighScores && returnedStateEnum == GameStateEnum.Title)
            {
                currentState.Exit();
                currentState = new TitleScreen(game);
                currentStateEnum = GameStateEnum.Title;
            }

            

            if (currentStateEnum == GameStateEnum.Gameplay && returnedStateEnum == GameStateEnum.GameOver)
            {
                currentState.Exit();
                audioManager.StopSong();
                audioManager.MusicVolume = 0.7f;
                audioManager.PlaySong("Lose", true);
                currentState = new LoseScreen(game);
                currentStateEnum = GameStateEnum.GameOver;
            }

            // Leaving gameplay straight for the title resets the game after the screen exits, so
            // an abandoned run keeps no score or level.
            if (currentStateEnum == GameStateEnum.Gameplay && returnedStateEnum == GameStateEnum.Title)
            {
                currentState.Exit();
                ResetGame();
                currentState = new TitleScreen(game);
                currentStateEnum = GameStateEnum.Title;
            }

            if (currentStateEnum == GameStateEnum.Gameplay && returnedStateEnum == GameStateEnum.LevelComplete)
            {
                currentState.Exit();
                audioManager.StopSong();
                audioManager.MusicVolume = 0.7f;
                // The victory song plays once, not looped, both for level completion and for the
                // final victory.
                audioManager.PlaySong("Victory", false);
                currentState = new CompleteScreen(game);
                currentStateEnum = GameStateEnum.LevelComplete;
            }

            if (currentStateEnum == GameStateEnum.LevelComplete && returnedStateEnum == GameStateEnum.Gameplay)
            {
                currentState.Exit();
                // Level is raised before the song is chosen: completing level 0 gives Level 1 and
                // Gameplay3, then Gameplay, Gameplay4 and Gameplay5 for Levels 2 to 4; at any
                // higher level the song is stopped and none is started.
                MineSlayer.Level++;
                audioManager.StopSong();
                audioManager.MusicVolume = 0.5f;
                if (MineSlayer.Level == 1)
                    audioManager.PlaySong("Gameplay3", true);
                if (MineSlayer.Level == 2)
                    audioManager.PlaySong("Gameplay", true);
                if (MineSlayer.Level == 3)
                    audioManager.PlaySong("Gameplay4", true);
                if (MineSlayer.Level == 4)
                    audioManager.PlaySong("Gameplay5", true);
                currentState = new GameScreen(game);
                currentStateEnum = GameStateEnum.Gameplay;
            }

            if (currentStateEnum == GameStateEnum.Gameplay && returnedStateEnum == GameStateEnum.Victory)
            {
                currentState.Exit();
                audioManager.StopSong();
                audioManager.MusicVolume = 0.7f;
                audioManager.PlaySong("Victory", false);
                currentState = new VictoryScreen(game);
                currentStateEnum = GameStateEnum.Victory;
            }
                        
            if (currentStateEnum == GameStateEnum.Victory && returnedStateEnum == GameStateEnum.HighScores)
            {
                currentState.Exit();
                ResetGame();
                currentState = new HighScoreScreen(game, false);
                currentStateEnum = GameStateEnum.HighScores;
            }

            if (currentStateEnum == GameStateEnum.Victory && returnedStateEnum == GameStateEnum.HighScores2)
            {
                currentState.Exit();
                ResetGame();
                currentState = new HighScoreScreen(game, true);
                currentStateEnum = GameStateEnum.HighScores;
            }

            // A retry after losing resets everything, so play restarts from Level 0 with fresh
            // players, and the theme song plays during it rather than a gameplay track.
            if (currentStateEnum == GameStateEnum.GameOver && returnedStateEnum == GameStateEnum.Gameplay)
            {
                currentState.Exit();
                ResetGame();
                MineSlayer.MissileTracker.Reset();
                audioManager.StopSong();
                audioManager.MusicVolume = 0.5f;
                audioManager.PlaySong("Theme", true);
                currentState = new GameScreen(game);
                currentStateEnum = GameStateEnum.Gameplay;
            }

            // Leaving the completion screen for the title also resets the game, ending the run,
            // and sets the title volume of 0.8.
            if (currentStateEnum == GameStateEnum.LevelComplete && returnedStateEnum == GameStateEnum.Title)
            {
                currentState.Exit();
                ResetGame();
                MineSlayer.MissileTracker.Reset();
                audioManager.StopSong();
                audioManager.MusicVolume = 0.8f;
                audioManager.PlaySong("Theme", true);
                currentState = new TitleScreen(game);
                currentStateEnum = GameStateEnum.Title;
            }

            // Both high-score routes from the lose screen reset the game before building the
            // high-score screen.
            if (currentStateEnum == GameStateEnum.GameOver && returnedStateEnum == GameStateEnum.HighScores)
            {
                currentState.Exit();
                ResetGame();
                MineSlayer.MissileTracker.Reset();
                currentState = new HighScoreScreen(game, false);
                currentStateEnum = GameStateEnum.HighScores;
            }

            if (currentStateEnum == GameStateEnum.GameOver && returnedStateEnum == GameStateEnum.HighScores2)
            {
                currentState.Exit();
                ResetGame();
                MineSlayer.MissileTracker.Reset();
                currentState = new HighScoreScreen(game, true);
                currentStateEnum = GameStateEnum.HighScores;
            }

            // No song change happens here, so the lose song keeps playing on the title screen; the
            // high-score exits from the lose screen also leave it playing.
            if (currentStateEnum == GameStateEnum.GameOver && returnedStateEnum == GameStateEnum.Title)
            {
                currentState.Exit();
                ResetGame();
                currentState = new TitleScreen(game);
                currentStateEnum = GameStateEnum.Title;
            }
        }

        /// <summary>
        /// Each player gets 5 lives, shields from MineSlayer.Settings, zero score, weapon level 0
        /// and polarity false; Level goes back to 0, the missile tracker is reset, and the camera
        /// is placed at (0, -1000, 700) looking at the origin.
        /// </summary>
        public void ResetGame()
        {
            foreach(Player player in MineSlayer.Players)
            {
                player.ScoreCount = 0;
                player.IndividualScore = 0;
                player.Lives = 5;
                player.Hitpoints = MineSlayer.Settings.PlayerShields;
                player.FieldPolarity = false;
                player.WeaponLevel = 0;
            }

            MineSlayer.Level = 0;
            MineSlayer.MissileTracker.Reset();
            MineSlayer.Camera.SetLookAt(Vector3.Zero);
            MineSlayer.Camera.ViewPosition = new Vector3(0, -1000, 700);
        }

        public void Render()
        {
            if (currentState != null)
                currentState.Render();
        }



    }
}
