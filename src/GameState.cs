/*
 * Base class for game screens. The constructor takes the graphics device from the game's services
 * and builds a SpriteBatch that subclasses draw with, and Exit releases that batch. Subclasses
 * override Update, Render and Exit, and MenuScreen calls back into these base versions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    public abstract class GameState
    {
        protected GameManager m_stateManager = null;
        protected GraphicsDevice device = null;
        protected SpriteBatch batch = null;

        public Game GameInstance
        {
            get { return game; }
        }
        protected Game game = null;

        public GameState(Game game)
        {
            this.game = game;
            // With a null game, batch and device both stay null.
            if (game != null)
            {
                IGraphicsDeviceService graphics =
                (IGraphicsDeviceService)game.Services.
                GetService(typeof(IGraphicsDeviceService));
                batch = new SpriteBatch(graphics.GraphicsDevice);
                device = graphics.GraphicsDevice;
            }
        }

        public virtual GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            return GameStateEnum.None;
        }

        public virtual void Render()
        {
        }

        public virtual void Exit()
        {
            // Nulling the batch lets Exit run again without disposing it twice.
            if (batch != null)
            {
                batch.Dispose();
                batch = null;
            }
        }
    }
}
