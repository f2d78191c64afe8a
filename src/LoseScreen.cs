using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MissileDefender
{
    /// <summary>
    /// Screen shown when the game is lost, with the final score and either a
    /// prompt to enter a high score name or options to return to the menu or quit.
    /// </summary>
    internal class LoseScreen : MenuScreen
    {
        HighScoreList hs;
        bool nameEntered = false;
        bool madeHighScore = false;

        public LoseScreen(Game game)
            : base(game, "")
        {

            // The save at the end of Update uses the same path, so the new entry goes back into
            // the table it came from.
            hs = HighScoreList.Load(MineSlayer.HighScoreString);

            // Add the screen's background image
            nonMenuItems.Add(new MenuItem(game,
                MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\background"),
                new Vector2(640, 360), 1.0f, -1));

            // Add the screen's title
            nonMenuItems.Add(new MenuItem(game, "You lose!", new Vector2(640, 190), 1.0f, -1));

            

            // Only the first player's score is shown and checked, even in a two-player game.
            nonMenuItems.Add(new MenuItem(game, 
                string.Format("Your Final Score: {0}",MineSlayer.Players[0].ScoreCount), 
                new Vector2(640, 250), 0.5f, -1));

            // If the score qualifies for the high score list, the screen
            // prompts the user to enter their name.
            // Otherwise, it offers to return to the main menu or quit.
            if (hs.IsHighScore(MineSlayer.Players[0].ScoreCount))
            {
                nonMenuItems.Add(new MenuItem(game,
                    "Congratulations!  Even though you failed us all, you are still one of the " +
                    "top 10 missile defenders!", new Vector2(640, 300), 0.4f, -1));
                nonMenuItems.Add(new MenuItem(game,
                    "Press A to enter your name.", new Vector2(640, 650), 0.4f, -1));
                // This is fixed for the life of the screen and picks which branch Update takes.
                madeHighScore = true;
            }
            else
            {
                // Setting this true means the keyboard branch never opens. The madeHighScore test
                // in Update keeps this score out of the list.
                nameEntered = true;
                // Passing menuItems.Count gives indices 0 and 1. Update treats selectedIndex 0 as
                // Main Menu and 1 as Quit.
                menuItems.Add(new MenuItem(game, "Main Menu", new Vector2(640, 550), 0.6f, menuItems.Count));
                menuItems.Add(new MenuItem(game, "Quit", new Vector2(640, 610), 0.6f, menuItems.Count));
            }
        }

        /// <summary>
        /// Respond to user input, changing menu selection as necessary.
        /// </summary>
        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            foreach (Player p in MineSlayer.Players)
            {
                // Polling stops at the first player with no pad, so players after that one are
                // never read.
                if (!p.playerIndex.HasValue)
                    break;
                if (!madeHighScore)
                {
                    // If the user did not make a high score, let them exit.
                    if (selectedIndex == 1 && (XInputHelper.GamePads[p.playerIndex.Value].APressed ||
                        XInputHelper.GamePads[p.playerIndex.Value].XPressed))
                    {
                        game.Exit();
                    }

                    if (selectedIndex == 0 && (XInputHelper.GamePads[p.playerIndex.Value].APressed ||
                       XInputHelper.GamePads[p.playerIndex.Value].XPressed))
                    {
                        return GameStateEnum.Title;
                    }
                }
                else
                {
                    // Wait for the user to press A or X.
                    if (XInputHelper.GamePads[p.playerIndex.Value].APressed ||
                        XInputHelper.GamePads[p.playerIndex.Value].XPressed)
                    {
                        // If the user is entering their name, show the on-screen
                        // keyboard and clear the screen's items.
                        if (!nameEntered)
                        {
                            // This is set before anything else so that later presses do not reopen
                            // the keyboard or clear the screen again.
                            nameEntered = true;
                            MineSlayer.OSKB.Visible = true;
                            ((GameComponent)MineSlayer.OSKB).Enabled = true;
                            MineSlayer.OSKB.spacebarBug = true;
                            // Emptying both lists leaves only the keyboard on screen; each item
                            // frees its SpriteBatch first.
                            foreach (MenuItem item in menuItems)
                                item.Exit();
                            foreach (MenuItem item in nonMenuItems)
                                item.Exit();
                            menuItems.Clear();
                            nonMenuItems.Clear();
                        }
                    }
                }
            }

            // If the user finishes entering text, save it as a new high score,
            // and show the high score list.
            if (nameEntered && !MineSlayer.OSKB.Visible && madeHighScore)
            {
                hs.PlaceHighScore(MineSlayer.Players[0].ScoreCount, MineSlayer.OSKB.Text);

                hs.Save(MineSlayer.HighScoreString);
                // A second player with a pad means a two-player game, which shows the other table.
                if (!MineSlayer.Players[1].playerIndex.HasValue)
                    return GameStateEnum.HighScores;
                else
                    return GameStateEnum.HighScores2;
                
            }

            return base.Update(time, localTime);
        }
    }
}
