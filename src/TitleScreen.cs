/*
 * Title menu with five text entries over a background and title image, and a player ship that
 * bounces in with its engines drawn. Each frame, Update scans all four pads for demo, quit,
 * purchase and select presses and picks the next state from the current selection. It then
 * animates the ship and lets the base screen move the selection. In trial mode a purchase prompt
 * is drawn, replaced for a short time by a sign-in warning after a failed purchase attempt.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace MissileDefender
{
    class TitleScreen : MenuScreen
    {
        int playSelected = 0;
        bool startSound = false;
        bool demoMode = false;
        bool credit = false;
        /// <summary>
        /// Milliseconds left to show the sign-in warning; Update counts it down.
        /// </summary>
        int failedPurchase = 0;

        PlayerShip ship1;

        MenuScreen demoModeScreen;

        /// <summary>
        /// Accumulates while playSelected is 0 and is reset by select presses and by leaving demo
        /// mode.
        /// </summary>
        TimeSpan timeOut;

        Effect engineEffect;

        public TitleScreen(Game game)
            : base(game, "")
        {
            engineEffect = MineSlayer.ContentManager.Load<Effect>(@"Content\Effects\Engines");

            // menu items
            menuItems.Add(new MenuItem(game, "Play", new Vector2(640, 480), 0.6f, menuItems.Count));
            // Each entry's index is the list count when it is added, so the indices run 0 to 4 in
            // list order and match the selectedIndex values tested in Update.
            menuItems.Add(new MenuItem(game, "1P High Scores", new Vector2(640, 522), 0.6f, menuItems.Count));
            menuItems.Add(new MenuItem(game, "2P High Scores", new Vector2(640, 564), 0.6f, menuItems.Count));
            menuItems.Add(new MenuItem(game, "Credits", new Vector2(640, 606), 0.6f, menuItems.Count));
            menuItems.Add(new MenuItem(game, "Quit", new Vector2(640, 648), 0.6f, menuItems.Count));
            

            nonMenuItems.Add(new MenuItem(game,MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\background"), new Vector2(640, 360), 1f, -1));
            nonMenuItems.Add(new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\Title"), new Vector2(640, 125), 0.75f, -1));
            
            // Title Screen doesn't like the PlayScreen's camera view... fix it here
            MineSlayer.Camera.ViewPosition = new Vector3(0, 0, 300f);
            
            ship1 = new PlayerShip(game, "Content\\Models\\fighter9");
            ship1.Create(new Vector3(0, 20, 0),
                                        new Vector3(MathHelper.PiOver2, 0, -MathHelper.PiOver2),
                                        Vector3.One * 0.5f,
                                        8,
                                        MineSlayer.Players[0].Hitpoints, 77, 500);

            ship1.SetColors(new Vector3(1, 0, 0), Color.Red, Color.Red, Color.Red);

            // Lets all four pads steer the menu, whichever pads the players already hold.
            checkAllControllers = true;
        }

        /// <summary>
        /// Needs a gamer signed in on that pad, signed in to Live and allowed to buy content; if
        /// any of these fails, it returns false.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            if (gamer == null) return false;

            if(!gamer.IsSignedInToLive) return false;

            return gamer.Privileges.AllowPurchaseContent;
        }

        public override void Render()
        {
            if (demoMode) demoModeScreen.Render();
            else
            {
                base.Render();

                // base.Render draws with SpriteBatch; depth testing and writing are switched on
                // before the 3D ship is drawn.
                device.RenderState.DepthBufferEnable = true;
                device.RenderState.DepthBufferWriteEnable = true;
                if (playSelected == 0)
                {
                    ship1.Render();

                    engineEffect.Begin();
                    ship1.DrawEngines(engineEffect);
                    engineEffect.End();

                }
            }

            if(MineSlayer.isTrialMode)
            {
                MenuItem demo;
                // A failed purchase sets failedPurchase to 1000, so the warning replaces the
                // prompt until Update counts it back below 1.
                if (failedPurchase > 0)
                {
                    demo = new MenuItem(game, "Must be signed in to purchase!", new Vector2(960, 650), .4f, -1);
                    demo.Draw();
                }
                else
                {
                    demo = new MenuItem(game, "Press     to purchase!", new Vector2(1000, 650), .5f, -1);
                    MenuItem button = new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Buttons\xboxControllerButtonX"), new Vector2(960, 630), .4f, -1);
                    demo.Draw();
                    button.Draw();
                }
            }
        }

        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            if(playSelected == 0) timeOut += localTime;
            // Counts down by frame time: at about 16 ms per frame, 1000 ms lasts about 63 frames.
            // The >= 0 test lets the count go one step below zero and then stop.
            if (failedPurchase >= 0) failedPurchase -= (int)localTime.TotalMilliseconds;

            for (int i = 0; i < 4; i++)
            {
                //Demomode off
                if (demoMode)
                {
                    // In demo mode, A, X or Start on any pad ends the demo and resets the timeout.
                    // The continue skips all other handling for that pad this frame.
                    if (XInputHelper.GamePads[(PlayerIndex)i].APressed || XInputHelper.GamePads[(PlayerIndex)i].XPressed || XInputHelper.GamePads[(PlayerIndex)i].StartPressed)
                    {
                        timeOut = new TimeSpan();
                        demoMode = false;
                    }

                    continue;
                }

                //quit
                if (selectedIndex == 4 && XInputHelper.GamePads[(PlayerIndex)i].APressed)
                {
                    // The loop keeps running after this call, so the select branch below still
                    // plays its sound for the same press.
                    game.Exit();
                }

                //buy
                if (XInputHelper.GamePads[(PlayerIndex)i].XPressed && MineSlayer.isTrialMode)
                {
                    // Only the pad that pressed X is checked for purchase rights and shown the
                    // marketplace.
                    if(CanPlayerBuyGame((PlayerIndex)i)) Guide.ShowMarketplace((PlayerIndex)i);
                    else failedPurchase = 1000;
                }

                
                //select
                if (XInputHelper.GamePads[(PlayerIndex)i].APressed)
                {
                    Sound.Play("select");
                    
                    timeOut = new TimeSpan();
                    
                    // selectedIndex still holds last frame's value here, because base.Update moves
                    // it only after this loop.
                    if (selectedIndex == 0)//selection
                    {
                        // The pressing pad becomes player one's pad and the on-screen keyboard's
                        // owner, and player two is left without a pad. The return below stops
                        // later pads from being read this frame.
                        MineSlayer.Players[0].playerIndex = (PlayerIndex)i;
                        MineSlayer.OSKB.Player = (PlayerIndex)i;

                        foreach (Player p in MineSlayer.Players)
                        {
                            MineSlayer.Players[1].playerIndex = null;
                        }

                        return GameStateEnum.Selection;
                    }
                    if (selectedIndex == 1)
                    {
                        return GameStateEnum.HighScores;
                    }
                    if (selectedIndex == 2)
                    {
                        return GameStateEnum.HighScores2;
                    }
                    if (selectedIndex == 3)
                    {
                        return GameStateEnum.Credits;
                    }
                }
            }
            
            if (demoMode)
            {
                demoModeScreen.Update(time, localTime);
            }

            // The finished flag is ignored; once the curve has ended, each call only keeps the
            // shield in play.
            ship1.bounceToPos(time, 1f);
            ship1.MenuUpdate(time, localTime);

            // Navigation runs last, and the base loop reads all four pads because
            // checkAllControllers is set.
            return base.Update(time, localTime);
        }

        public override void Exit()
        {
            base.Exit();
        }
    }
}
