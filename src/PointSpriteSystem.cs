/*
 * Holds an array of point-sprite vertices and a clock, and draws them with an effect set by a
 * subclass, translated to the origin and seen through the shared camera's view and projection. A
 * subclass sets textureName and psEffect and fills the vertex array, then calls Initialize to load
 * the texture. The two-argument Update restarts the clock at a new origin; the one-argument form
 * only advances it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    /// <summary>
    /// A set of point sprites around an origin, drawn as a point list. Subclasses fill
    /// pointSprites, set the texture name and effect, then call Initialize.
    /// </summary>
    class PointSpriteSystem
    {
        protected IGraphicsDeviceService graphics;
        protected string textureName;
        protected Texture2D texture;
        protected Effect psEffect;
        protected int totalPointSprites;
        protected psVertex[] pointSprites;
        protected Vector3 origin;

        /// <summary>
        /// Seconds since the burst began.
        /// </summary>
        public float currentTime = 0;

        public PointSpriteSystem(Game game)
        {
            graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
        }

        public void Initialize()
        {
            // Loads by textureName, so that must be set before this call.
            texture = MineSlayer.ContentManager.Load<Texture2D>(textureName);
            currentTime = 0;
        }

        /// <summary>
        /// Starts the burst at the given position.
        /// </summary>
        public void Update(TimeSpan elapsedTime, Vector3 position)
        {
            origin = position;
            // Resetting before advancing means the clock reads just this frame's elapsed time
            // after the call.
            currentTime = 0;
            Update(elapsedTime);
        }

        public void Update(TimeSpan elapsedTime)
        {
            currentTime += (float)elapsedTime.TotalSeconds;
        }

        public void Draw()
        {
            GraphicsDevice device = graphics.GraphicsDevice;

            psEffect.Parameters["World"].SetValue(Matrix.CreateTranslation(origin));
            psEffect.Parameters["View"].SetValue(MineSlayer.Camera.View);
            psEffect.Parameters["Projection"].SetValue(MineSlayer.Camera.Projection);
            psEffect.Parameters["CurrentTime"].SetValue(currentTime);
            psEffect.Parameters["Texture"].SetValue(texture);

            // Saves the device's point-sprite flag so it can be restored after drawing, leaving
            // later draws as they were.
            bool pointSpriteEnable = device.RenderState.PointSpriteEnable;
            device.RenderState.PointSpriteEnable = true;
            device.VertexDeclaration = MineSlayer.psDec;

            psEffect.Begin();
            foreach (EffectPass pass in psEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Draws the first totalPointSprites entries of the array.
                device.DrawUserPrimitives(PrimitiveType.PointList, pointSprites, 0, totalPointSprites);
                pass.End();
            }
            psEffect.End();

            device.RenderState.PointSpriteEnable = pointSpriteEnable;
        }
    }
}
