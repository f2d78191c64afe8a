/*
 * Checks all four pad indices each frame. Player one's pad can start gameplay, any other pad can
 * take the empty second-player slot, and the pad holding that slot can give it up. Render draws
 * the base items, then builds and draws status lines that depend on whether player two has a pad.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    /// <summary>
    /// Between the title and play: another pad may join as player two with A and leave with B;
    /// player one's A starts the game.
    /// </summary>
    class SelectionScreen : MenuScreen
    {
        public SelectionScreen(Game game)
            : base(game, "")
        {
            nonMenuItems.Add(new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\background"), new Vector2(640, 360), 1f));
            nonMenuItems.Add(new MenuItem(game, "Player 1 is ready", new Vector2(640, 300), 0.6f));
        }

        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerIndex index = (PlayerIndex)i;

                // Player one's A returns at once, so later pads are not checked that frame.
                if (index == MineSlayer.Players[0].playerIndex)
                {
                    if (XInputHelper.GamePads[index].APressed)
                    {
                        Sound.Play("select");
                        return GameStateEnum.Gameplay;
                    }
                }
                else if (MineSlayer.Players[1].playerIndex == null)
                {
                    // Once a pad takes the slot, later indices in the same loop fall to the third
                    // branch, so only the lowest-numbered pad pressing A joins.
                    if (XInputHelper.GamePads[index].APressed)
                    {
                        Sound.Play("select");
                        MineSlayer.Players[1].playerIndex = index;
                    }
                }
                else if (index == MineSlayer.Players[1].playerIndex && XInputHelper.GamePads[index].BPressed)
                {
                    Sound.Play("change");
                    // Clearing the index reopens the slot to another pad's A, either later in this
                    // loop or from the next frame.
                    MineSlayer.Players[1].playerIndex = null;
                }
            }

            return base.Update(time, localTime);
        }

        public override void Render()
        {
            base.Render();

            // These items are created anew on each render and released with Exit after drawing.
            MenuItem player2;
            if (MineSlayer.Players[1].playerIndex.HasValue)
                player2 = new MenuItem(game, "Player 2 is ready  (B to leave)", new Vector2(640, 360), 0.6f);
            else
                player2 = new MenuItem(game, "Player 2: press A on another controller to join", new Vector2(640, 360), 0.5f);
            MenuItem start = new MenuItem(game, "Player 1: press A to start", new Vector2(640, 600), 0.6f);
            player2.Draw();
            start.Draw();
            player2.Exit();
            start.Exit();
        }
    }
}
