using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MissileDefender;

namespace OSKB
{
    /// <summary>
    /// Name entry on a grid of letters and digits, steered by Player's pad: the pad moves the
    /// cursor, A adds the letter under it, B takes the last one off and Start ends the entry,
    /// which hides and disables the keyboard. Each entry starts empty.
    /// </summary>
    public class OnscreenKeyboard : DrawableGameComponent
    {
        static readonly string[] grid = new string[] { "ABCDEFGHI", "JKLMNOPQR", "STUVWXYZ0", "123456789" };

        SpriteBatch batch;
        SpriteFont font;
        int row = 0, column = 0;
        bool entering = false;

        public int MaxLength = 8;
        public PlayerIndex Player = PlayerIndex.One;
        public string Text = "";
        /// <summary>
        /// Set when the keyboard is opened by the A press of the same frame, so that press is not
        /// taken as a letter.
        /// </summary>
        public bool spacebarBug = false;

        public OnscreenKeyboard(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            batch = new SpriteBatch(GraphicsDevice);
            font = MineSlayer.ContentManager.Load<SpriteFont>(@"Content\MainFont");
        }

        public override void Update(GameTime gameTime)
        {
            GamePadHelper pad = XInputHelper.GamePads[Player];

            if (!entering)
            {
                entering = true;
                Text = "";
                row = 0;
                column = 0;
            }

            if (spacebarBug)
            {
                spacebarBug = false;
                if (pad.APressed)
                    return;
            }

            if (pad.UpPressed) row = (row + grid.Length - 1) % grid.Length;
            if (pad.DownPressed) row = (row + 1) % grid.Length;
            if (pad.LeftPressed) column = (column + grid[row].Length - 1) % grid[row].Length;
            if (pad.RightPressed) column = (column + 1) % grid[row].Length;

            if (pad.APressed && Text.Length < MaxLength)
                Text += grid[row][column];
            if (pad.BPressed && Text.Length > 0)
                Text = Text.Substring(0, Text.Length - 1);

            if (pad.StartPressed)
            {
                entering = false;
                Visible = false;
                Enabled = false;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            batch.Begin();
            batch.DrawString(font, "Enter your name: " + Text + "_", new Vector2(400, 200), Color.White);
            for (int r = 0; r < grid.Length; r++)
            {
                string line = "";
                for (int c = 0; c < grid[r].Length; c++)
                    line += r == row && c == column ? "[" + grid[r][c] + "]" : " " + grid[r][c] + " ";
                batch.DrawString(font, line, new Vector2(400, 300 + r * 50), Color.LightGreen);
            }
            batch.DrawString(font, "A: add   B: delete   Start: done", new Vector2(400, 550), Color.White);
            batch.End();
        }
    }
}
