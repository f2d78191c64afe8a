/*
 * Base screen for menus. It holds selectable items and decorative items, moves a selection index
 * up and down from gamepad input, and draws everything over an optional background texture or a
 * black clear. It can also act as a timed screen that returns a preset next state once a set
 * number of seconds has passed since its first Update. Subclasses add items and act on
 * selectedIndex.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
    class MenuScreen : GameState
    {
        protected List<MenuItem> menuItems;
        protected List<MenuItem> nonMenuItems;

        private string bg;
        private double durationTime = 0;
        private double endTime = -1;
        protected GameStateEnum nextState = GameStateEnum.None;

        protected int selectedIndex = 0;
        /// <summary>
        /// Per-pad thumbstick latches: a pushed stick moves the selection once, and the stick must
        /// come back past the threshold before it can move it again.
        /// </summary>
        protected bool[] upReady = new bool[] { true, true, true, true };
        protected bool[] downReady = new bool[] { true, true, true, true };
        protected bool checkAllControllers = false;

        protected MenuScreen(Game game, string textureName)
            : base(game)
        {
            this.bg = textureName;
            menuItems = new List<MenuItem>();
            nonMenuItems = new List<MenuItem>();
        }

        protected MenuScreen(Game game)
            : base(game)
        {
            this.bg = "";
            menuItems = new List<MenuItem>();
            nonMenuItems = new List<MenuItem>();
        }

        protected MenuScreen(Game game, string textureName, double durationTime, GameStateEnum nextState)
            : base(game)
        {
            this.bg = textureName;
            this.durationTime = durationTime;
            this.nextState = nextState;
            menuItems = new List<MenuItem>();
            nonMenuItems = new List<MenuItem>();
        }

        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerIndex index = (PlayerIndex)i;
                // Example: with player one on pad Two and no second player, pads One, Three and
                // Four are skipped. With a second player on pad Three, only Two and Three are
                // read.
                if (!checkAllControllers && MineSlayer.Players[0].playerIndex != null)
                {
                    if (MineSlayer.Players[1].playerIndex == null && index != MineSlayer.Players[0].playerIndex) continue;
                    if (MineSlayer.Players[1].playerIndex != null && index != MineSlayer.Players[1].playerIndex && index != MineSlayer.Players[0].playerIndex) continue;
                }

                // A D-pad press always moves the selection, but the stick moves it only while its
                // latch is set. Holding the stick at 0.9 for many frames moves once, and letting
                // it drop below 0.8 re-arms the latch.
                if (XInputHelper.GamePads[index].UpPressed || (XInputHelper.GamePads[index].ThumbStickLeftY >= .8f && upReady[i]))
                {
                    upReady[i] = false;
                    // Both directions clamp the selection to 0..Count-1 and play the sound only
                    // when it actually moves.
                    if (selectedIndex > 0)
                    {
                        Sound.Play("change");
                        --selectedIndex;
                    }
                }
                if (XInputHelper.GamePads[index].DownPressed || (XInputHelper.GamePads[index].ThumbStickLeftY <= -.8f && downReady[i]))
                {
                    downReady[i] = false;
                    if (selectedIndex < menuItems.Count - 1)
                    {
                        ++selectedIndex;
                        Sound.Play("change");
                    }
                }
                if (XInputHelper.GamePads[index].ThumbStickLeftY < .8f)
                {
                    upReady[i] = true;
                }
                if (XInputHelper.GamePads[index].ThumbStickLeftY > -.8f)
                {
                    downReady[i] = true;
                }
            }

            // endTime starts at -1, so it is fixed on the first Update: a first call at 10 s with
            // durationTime 3 gives 13 s.
            if(endTime < 0)
                endTime = time.TotalSeconds + durationTime;

            // Screens built without both a duration and a next state never leave this way and
            // return the base result.
            if ((nextState != GameStateEnum.None && durationTime != 0) && (time.TotalSeconds > endTime))
                return nextState;

            return base.Update(time, localTime);
        }

        public override void Render()
        {
            if (bg != "")
            {
                batch.Begin();
                // Depth writes are switched off while the backdrop is drawn, and they stay off
                // afterwards.
                device.RenderState.DepthBufferWriteEnable = false;
                batch.Draw(MineSlayer.ContentManager.Load<Texture2D>("content/" + bg), Vector2.Zero, Color.White);
                batch.End();
            }
            else
                device.Clear(Color.Black);

            foreach (MenuItem item in nonMenuItems)
            {
                item.Draw();
            }

            foreach (MenuItem item in menuItems)
            {
                // Highlighting compares each item's Index with selectedIndex, not its position in
                // the list.
                if (item.Index == selectedIndex)
                    item.DrawSelected();
                else
                    item.Draw();
            }

            base.Render();
        }

        public override void Exit()
        {
            // Each item's own SpriteBatch is released before the base releases the screen's batch.
            foreach (MenuItem item in nonMenuItems)
            {
                item.Exit();
            }

            foreach (MenuItem item in menuItems)
            {
                item.Exit();
            }
            base.Exit();
        }
    }
}
