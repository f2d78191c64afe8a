/*
 * Shows a two-page help screen. The first page holds the title image and eight lines of gameplay
 * tips, and pressing A on any joined player's controller replaces them with a single example
 * image. A second A press returns nextState and leaves the screen. Until then, control falls
 * through to MenuScreen.Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
    class InfoScreen : MenuScreen
    {
        /// <summary>
        /// False on the tips page and true once the example image is shown, so the next A press
        /// exits.
        /// </summary>
        bool nextPage = false;

        public InfoScreen(Game game, GameStateEnum nextState) :
            base(game, "", 0, nextState)
        {
            nonMenuItems.Add(new MenuItem(game,
                MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\Title"),
                new Vector2(640, 125),
                .75f,
                -1));

            nonMenuItems.Add(new MenuItem(game, "Info:", new Vector2(130, 170), .6f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "1. 'W' Weapon power-up gives your lasers a spreadshot ability.",
                new Vector2(130, 260), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "2. 'E' Energy power-up reverses the polarity of your magnetic field.",
                new Vector2(130, 300), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "3. If either power-up comes in contact with a missile's shield, \n   it will completely recharge the shield.",
                new Vector2(130, 340), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "4. Power-ups are also effected by your magnetic field.",
                new Vector2(130, 420), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "5. When you kill an enemy, the added score is multiplied by current multiplier.",
                new Vector2(130, 460), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "6. If you kill an enemy with one of their own mines, your multiplier is increased!",
                new Vector2(130, 500), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "7. If you lose a missile, the mutliplier will reset to the number of missiles.",
                new Vector2(130, 540), .5f, -1, false));

            nonMenuItems.Add(new MenuItem(game, "8. The triggers are analog.  You can use them to control the strength \n   of your magnetic field.",
                new Vector2(130, 580), .5f, -1, false));
        }

        public override GameStateEnum  Update(TimeSpan time, TimeSpan localTime)
        {
            // Players without a controller index are skipped. The first pad found pressing A
            // handles the page turn, and the break stops other pads from acting in the same frame.
            foreach (Player pl in MineSlayer.Players)
            {
                if (!pl.playerIndex.HasValue)
                    continue;

                if (XInputHelper.GamePads[pl.playerIndex.Value].APressed)
                {
                    if (nextPage)
                        return nextState;

                    // Clearing drops the title and all tip lines, so page two holds only the
                    // example image centred at (640, 360).
                    nonMenuItems.Clear();

                    nonMenuItems.Add(new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\example"), new Vector2(640, 360), .8f, -1));

                    nextPage = true;

                    break;
                }

            }
         

            return base.Update(time, localTime);
        }
    }
}
