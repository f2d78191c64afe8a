/*
 * Shows the end-of-stage screen: a background, the stage number, the first player's score, and a
 * remark picked by how many missiles survived. On its first call, Update appends a continue
 * prompt, then checks each joined player's input for continue or purchase and swaps the prompt for
 * a "Loading..." item. Once Render has drawn that item, Update leaves: to Title when in trial mode
 * after the first level, otherwise to Gameplay. In that trial case Render also draws a purchase
 * prompt, or a sign-in notice while the failedPurchase millisecond countdown shared with Update is
 * above zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace MissileDefender
{
    class CompleteScreen : MenuScreen
    {
        /// <summary>
        /// Set once the continue prompt items have been appended, so Update adds them a single
        /// time.
        /// </summary>
        bool ready = false;
        bool loading = false;
        bool loadingDrawn = false;
        /// <summary>
        /// Index of the prompt text in nonMenuItems; the button icon is appended right after it at
        /// aIndex + 1, and both are removed by these positions.
        /// </summary>
        int aIndex = 0;
        /// <summary>
        /// Milliseconds left to show the sign-in notice: set to 1000 after a refused purchase,
        /// counted down in Update, and read by Render while above zero.
        /// </summary>
        int failedPurchase = 0;
        public CompleteScreen(Game game)
            : base(game, "")
        {
            nonMenuItems.Add(new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\background"), new Vector2(640, 360), 1.0f));            
            // Level is zero-based, so level 0 is shown as "Stage 1".
            nonMenuItems.Add(new MenuItem(game, String.Format("Stage {0} Completed!", MineSlayer.Level + 1), new Vector2(640, 185), 1.0f));            
            nonMenuItems.Add(new MenuItem(game, String.Format("Your Current Score: {0}",MineSlayer.Players[0].ScoreCount), new Vector2(640, 285), 0.6f));                       
            // Only survivor counts 1 to 4 add a remark, and any other count adds none; count 1
            // also splits on whether this was the first level.
            if (MineSlayer.MissileTracker.SurvivorCount == 4)
                nonMenuItems.Add(new MenuItem(game, String.Format("You have {0} missiles remaining!  Keep it up!", MineSlayer.MissileTracker.SurvivorCount), new Vector2(640, 400), 0.6f));
            if (MineSlayer.MissileTracker.SurvivorCount == 3)
                nonMenuItems.Add(new MenuItem(game, String.Format("You have {0} missiles remaining!  Nice job, but try not to lose any more!", MineSlayer.MissileTracker.SurvivorCount), new Vector2(640, 400), 0.6f));
            if (MineSlayer.MissileTracker.SurvivorCount == 2)
                nonMenuItems.Add(new MenuItem(game, String.Format("Only {0} missiles remaining!  Things aren't looking good, my friend!", MineSlayer.MissileTracker.SurvivorCount), new Vector2(640, 400), 0.6f));
            if (MineSlayer.MissileTracker.SurvivorCount == 1 && MineSlayer.Level > 0)
                nonMenuItems.Add(new MenuItem(game, "You have one missile left to defend!  You're really in trouble now!", new Vector2(640, 400), 0.6f));
            if (MineSlayer.MissileTracker.SurvivorCount == 1 && MineSlayer.Level == 0)
                nonMenuItems.Add(new MenuItem(game, "Only one missile left on level 1?  You must be new, very new.", new Vector2(640, 400), 0.6f));
        }
        /// <summary>
        /// Returns true only when the slot has a signed-in gamer who is on Live and whose
        /// privileges allow buying content; any other case returns false, which Update turns into
        /// the one-second sign-in notice.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {            
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            if (gamer == null)
                return false;

            if (!gamer.IsSignedInToLive)
                return false;

            return gamer.Privileges.AllowPurchaseContent;
        }
        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            // With 16 ms frames, 1000 drops to zero or below after about 63 frames; the guard
            // stops the countdown once it is negative, so it can end below zero, which Render
            // treats the same as zero.
            if (failedPurchase >=0)
                failedPurchase -= (int)localTime.TotalMilliseconds;
            // Both flags are needed so that the "Loading..." text set with loading is drawn
            // once (Render sets loadingDrawn) before the state changes.
            if (loading && loadingDrawn)
            {
                // Trial mode after the first level sends the player back to the title instead of
                // the next stage.
                if (MineSlayer.isTrialMode && MineSlayer.Level >= 1)
                {
                    return GameStateEnum.Title;
                }
                else
                    return GameStateEnum.Gameplay;
            }
            else
            {
                if (!ready)
                {
                    // The prompt goes after every item the constructor added, so its recorded
                    // index stays valid until it is removed.
                    aIndex = nonMenuItems.Count;
                    nonMenuItems.Add(new MenuItem(game, @"Press      to continue", new Vector2(640, 640), 0.6f));                    
                    // The button icon is placed over the gap left in the prompt text.
                    nonMenuItems.Add(new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Buttons\xboxControllerButtonA"), new Vector2(592, 619), 0.5f));
                    ready = true;
                }
                foreach (Player p in MineSlayer.Players)
                {
                    // Slots without a controller index are not joined and get no input checks.
                    if (!p.playerIndex.HasValue)
                        continue;
                    // Same condition Render uses to show the purchase prompt, so X works only
                    // while that prompt is visible.
                    if (XInputHelper.GamePads[p.playerIndex.Value].XPressed && MineSlayer.isTrialMode && MineSlayer.Level >= 1)
                    {
                        if (CanPlayerBuyGame(p.playerIndex.Value))
                            Guide.ShowMarketplace(p.playerIndex.Value);
                        else
                            failedPurchase = 1000;
                    }
                    // Any keyboard key counts as continue, whatever the selected index; !loading
                    // keeps the prompt from being removed twice.
                    if (((selectedIndex == 0 && XInputHelper.GamePads[p.playerIndex.Value].APressed)
                        || (Keyboard.GetState().GetPressedKeys().Length > 0)) && ready && !loading)
                    {
                        // The icon at the higher index is removed first so that aIndex still
                        // points at the prompt text.
                        nonMenuItems.RemoveAt(aIndex + 1);
                        nonMenuItems.RemoveAt(aIndex);
                        nonMenuItems.Add(new MenuItem(game, "Loading...", new Vector2(640, 640), 0.6f));
                        loading = true;
                    }
                }
                // Until the loading text has been drawn, the base menu's result is returned.
                return base.Update(time, localTime);
            }
        }
        public override void Render()
        {
            base.Render();
            // Same trial condition as in Update; these items are built and drawn on each frame
            // rather than kept in nonMenuItems.
            if (MineSlayer.isTrialMode && MineSlayer.Level >= 1)
            {
                if (failedPurchase > 0)
                {
                    MenuItem mi2 = new MenuItem(game, "Must be signed in to purchase!", new Vector2(960, 650), 0.4f);
                    mi2.Draw();
                }
                else
                {
                    MenuItem mi = new MenuItem(game, "Press     to purchase!", new Vector2(1000, 650), 0.5f);
                    MenuItem mi2 = new MenuItem(game, MineSlayer.ContentManager.Load<Texture2D>(@"Content\Buttons\xboxControllerButtonX"), new Vector2(960, 630), 0.4f);
                    mi.Draw();
                    mi2.Draw();
                }
                MenuItem mi3 = new MenuItem(game, "You have completed the trial mode.  Please purchase the game to access all the levels.", new Vector2(640, 500), 0.5f);
                mi3.Draw();
            }
            // Marks that the "Loading..." frame has reached the screen, which lets the next Update
            // change state.
            if (loading)
                loadingDrawn = true;
        }
    }
}
