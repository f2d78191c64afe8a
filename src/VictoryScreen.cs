/*
 * Shows the victory screen with the first player's final score; if that score ranks in the stored
 * high score list, the player types a name on MineSlayer.OSKB, and the name and score are placed
 * and saved before moving to a high score state.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MineSlayerContentLibrary;
using Microsoft.Xna.Framework.GamerServices;
#endregion
namespace MissileDefender
{
 class VictoryScreen : MenuScreen
    {
     bool nameEntered = false;
     /// <summary>
     /// Field initializers run before the constructor body, so the list is already loaded when
     /// IsHighScore is checked.
     /// </summary>
     HighScoreList hs = HighScoreList.Load(MineSlayer.HighScoreString);
     bool madeIt = false;

     public VictoryScreen(Game game): base(game, "")
     {
         nameEntered = false;
         madeIt = false;
         nonMenuItems.Add(new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\background"),
             new Vector2(640, 360) , 1.0f, -1));
         nonMenuItems.Add(new MenuItem(game, "Victory!!", new Vector2(640, 190) , 1.0f, -1));
         nonMenuItems.Add(new MenuItem(game, "Your Final Score: " + MineSlayer.Players[0].ScoreCount, new Vector2(640, 300), 0.8f, -1));
         if (hs.IsHighScore(MineSlayer.Players[0].ScoreCount))
         {
             nonMenuItems.Add(new MenuItem(game, "Congratulations!  You are one of the top 10 magnetic defenders!", new Vector2(640, 490) , .4f, -1));
             nonMenuItems.Add(new MenuItem(game, "Press A or Spacebar to enter your name.", new Vector2(640, 650) , .4f, -1));
             madeIt = true;
         }
         else
         {
             nameEntered = false;
         }
         
         
     }
     public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
     {
         foreach (Player play in MineSlayer.Players)
         {
             if (!play.playerIndex.HasValue) continue;
             PlayerIndex index = play.playerIndex.Value;
             // Any player with an assigned pad can confirm, but the score recorded is always that
             // of Players[0].
             if (XInputHelper.GamePads[index].APressed)
             {
                 if (!nameEntered && madeIt)
                 {
                     nameEntered = true;
                     MineSlayer.OSKB.Visible = true;
                     MineSlayer.OSKB.Enabled = true;
                     MineSlayer.OSKB.spacebarBug = true;
                     // The prompt items are exited and removed while the keyboard is shown.
                     foreach (MenuItem item in nonMenuItems)
                         item.Exit();
                     nonMenuItems.Clear();
                 }
                 if (!madeIt) return GameStateEnum.HighScores;
             }
         }
         // The keyboard turning invisible after it was opened marks name entry as finished;
         // OSKB.Text is then placed and saved.
         if (nameEntered && !MineSlayer.OSKB.Visible && madeIt)
         {
             hs.PlaceHighScore(MineSlayer.Players[0].ScoreCount, MineSlayer.OSKB.Text);
             hs.Save(MineSlayer.HighScoreString);

             // Needs at least two entries in Players; a second player with an assigned pad selects
             // HighScores2.
             if (!MineSlayer.Players[1].playerIndex.HasValue) return GameStateEnum.HighScores;
             else return GameStateEnum.HighScores2;
         }

         return base.Update(time, localTime);
     }
    }
}
