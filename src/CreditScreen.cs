/*
 * Shows the credits screen over its base background image. Each update checks four gamepads: A or
 * B returns to the title state, and X switches an overlay with the terms image on or off.
 * Rendering draws the overlay and a prompt naming the page that X leads to.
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
    class CreditScreen : MenuScreen
    {
        MenuItem tandc;
        /// <summary>
        /// True while the terms overlay is shown, flipped by each X press; it starts false, so the
        /// credits show first.
        /// </summary>
        bool toggleScreen = false;
        public CreditScreen(Game game)
            : base(game, @"Textures\credits")
        {
            tandc = new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\tandc"), new Vector2(MineSlayer.Settings.ScreenWidth / 2, MineSlayer.Settings.ScreenHeight / 2), 1, -1);
        }

        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            // The first pad found with A or B ends the scan, so an X pressed on a later pad in
            // that frame is not applied.
            for (int i = 0; i < 4; i++)
            {
                if (XInputHelper.GamePads[(PlayerIndex)i].APressed || XInputHelper.GamePads[(PlayerIndex)i].BPressed)
                {
                    return GameStateEnum.Title;
                }
                if (XInputHelper.GamePads[(PlayerIndex)i].XPressed)
                {
                    // Two pads pressing X in the same frame toggle twice and cancel out.
                    toggleScreen = !toggleScreen;
                }
            }
            return base.Update(time, localTime);
        }

        public override void Render()
        {
            base.Render();
            if (toggleScreen)
            {
                tandc.Draw();
                // While the overlay is up, the prompt offers the way back to the credits.
                var tctext = new MenuItem(game, "Credits", new Vector2(1000, 650), .4f, -1);
                var xButton = new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Buttons\xboxControllerButtonX"), new Vector2(945, 636), .4f, -1);
                tctext.Draw();
                xButton.Draw();
            }
            else
            {
                // The label is wider than the credits one, so the label and button start further
                // left at 930 and 810 rather than 1000 and 945.
                var tctext = new MenuItem(game, "Terms & Conditions", new Vector2(930, 650), .4f, -1);
                var xButton = new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Buttons\xboxControllerButtonX"), new Vector2(810, 636), .4f, -1);
                tctext.Draw();
                xButton.Draw();
            }
        }    
    }
}
