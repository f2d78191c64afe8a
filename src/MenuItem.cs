/*
 * Draws one menu entry, either a text string in the main font or a texture, through a SpriteBatch
 * the entry creates for itself. Each draw call begins and ends that batch. A menu screen calls
 * Draw for ordinary entries and DrawSelected for the highlighted one, matching entries by Index,
 * and Exit disposes the batch.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace MissileDefender
{
    class MenuItem
    {
        Vector2 position;
        float rotation;
        float scale;
        SpriteFont font;
        Texture2D texture;

        string text;

        /// <summary>
        /// Place in the selectable list; the default of -1 never equals a selection index, so such
        /// entries are never highlighted.
        /// </summary>
        int index;
        /// <summary>
        /// When false, text is drawn from its top-left corner instead of being centred horizontally
        /// on position.
        /// </summary>
        bool centered;

        SpriteBatch batch = null;
        IGraphicsDeviceService graphics = null;

        public int Index
        {
            get { return this.index; }
        }

        public MenuItem(Game g, string text, Vector2 pos, float scale, int index = -1)
        {
            graphics = (IGraphicsDeviceService)g.Services.GetService(typeof(IGraphicsDeviceService));
            font = MineSlayer.ContentManager.Load<SpriteFont>(@"Content\MainFont");
            batch = new SpriteBatch(graphics.GraphicsDevice);

            this.text = text;
            this.index = index;
            this.position = pos;
            this.rotation = 0;
            this.scale = scale;
            centered = true;
        }

        public MenuItem(Game g, string text, Vector2 pos, float scale, int index, bool centered)
        {
            graphics = (IGraphicsDeviceService)g.Services.GetService(typeof(IGraphicsDeviceService));
            font = MineSlayer.ContentManager.Load<SpriteFont>(@"Content\MainFont");
            batch = new SpriteBatch(graphics.GraphicsDevice);

            this.text = text;
            this.index = index;
            this.position = pos;
            this.rotation = 0;
            this.scale = scale;
            this.centered = centered;
        }

        public MenuItem(Game g, Texture2D texture, Vector2 pos, float scale, int index = -1)
        {
            graphics = (IGraphicsDeviceService)g.Services.GetService(typeof(IGraphicsDeviceService));
            font = MineSlayer.ContentManager.Load<SpriteFont>(@"Content\MainFont");
            batch = new SpriteBatch(graphics.GraphicsDevice);

            this.texture = texture;
            this.index = index;
            this.position = pos;
            this.rotation = 0;
            this.scale = scale;
            centered = true;
        }

        public void Draw()
        {
            batch.Begin();

            if (texture != null)
            {
                // The origin is the texture centre, so position places the image's midpoint; a
                // 200x100 texture gets origin (100, 50).
                Vector2 origin = new Vector2(texture.Width/2, texture.Height/2);
                Rectangle source = new Rectangle(0, 0, texture.Width, texture.Height);
                batch.Draw(texture, position, source, Color.White, 0, origin, scale, SpriteEffects.None, 0);
            }
            else
            {
                Vector2 origin;
                // MeasureString gives the full width and height, and only X is halved below. A
                // 200x40 string therefore gets origin (100, 40): it is centred horizontally with
                // its bottom edge on position.
                if (centered) origin = font.MeasureString(text);
                else origin = new Vector2(0, 0);

                // In the uncentred case the origin is already zero, so halving it changes nothing.
                origin.X /= 2;
                batch.DrawString(font, text, position, new Color(99, 206, 99), rotation, origin, scale, SpriteEffects.None, .5f);
                
            }

            batch.End();
        }

        public void DrawSelected()
        {
            // Uses the same bottom-centre origin as a centred Draw whatever the centered flag
            // says, and draws the text in white at 1.1 times the scale.
            Vector2 origin = font.MeasureString(text);
            origin.X /= 2;
            batch.Begin();
            batch.DrawString(font, text, position, Color.White, rotation, origin, scale * 1.1f, SpriteEffects.None, .5f);
            batch.End();
        }

        public virtual void Exit()
        {
            if (batch != null)
            {
                batch.Dispose();
                batch = null;
            }
        }
    }
}
