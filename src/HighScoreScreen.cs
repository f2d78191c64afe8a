/*
 * Builds a fixed screen of saved high scores. The constructor reads one of two score files, chosen
 * by whether two players played, adds a background and title, then adds one row of rank, name and
 * score for each saved score, each row 30 pixels below the last. Update leaves for the title
 * screen when A is pressed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MissileDefender
{
    /// <summary>
    /// Loads the high score list and displays the ranked names and scores.
    /// </summary>
    internal class HighScoreScreen : MenuScreen
    {
        public HighScoreScreen(Game game, bool twoPlayers)
            : base(game, "")
        {
            HighScoreList hs;


            if(twoPlayers)
                hs= HighScoreList.Load("HighScores2.xml");
            else
                hs= HighScoreList.Load("HighScores.xml");

            // Add the screen's background image
            nonMenuItems.Add(new MenuItem(game,
                MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\background"),
                new Vector2(640, 360), 1.0f, -1));

            // Add the screen's title
            nonMenuItems.Add(new MenuItem(game, "Top 10 Magnetic Defenders",
                new Vector2(640, 190), 0.8f, -1));

            // Equal scores share a rank. For scores 500, 500, 300 the ranks are 1, 1, 2, and the
            // next score after those would be ranked 3.
            int rank = 0, currentPosition = 0, lastScore = 0, index = 0;
            foreach (int score in hs.HighScores)
            {
                int jump= 30;

                // The rank == 0 test makes the first row count as rank 1 even when its score
                // equals the starting lastScore of 0.
                if (score != lastScore || rank == 0)
                    rank++;

                // Names is read at the same index as the score, so it needs at least as many
                // entries as HighScores.
                nonMenuItems.Add(new MenuItem(game, hs.Names[index],
                    new Vector2(600, 300 + currentPosition), 0.6f, -1));
                
                nonMenuItems.Add(new MenuItem(game, score.ToString(),
                    new Vector2(800, 300 + currentPosition), 0.6f, -1));
                
                nonMenuItems.Add(new MenuItem(game, rank.ToString() + ".  ",
                    new Vector2(480, 300 + currentPosition), 0.6f, -1));

                currentPosition += jump;
                index++;
                lastScore = score;
                
            }
        }

        /// <summary>
        /// Respond to user input, returning to the title screen when A is pressed.
        /// </summary>
        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            // Every one of the four PlayerIndex pads is checked, and the first one that pressed A
            // ends the screen.
            for (int i = 0; i < 4; i++)
            {
                if (XInputHelper.GamePads[(PlayerIndex)i].APressed)
                {
                    return GameStateEnum.Title;
                }
            }

            return base.Update(time, localTime);
        }
    }
}
