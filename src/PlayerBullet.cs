/*
 * A player projectile that is reused rather than recreated. It is built out of play with zero
 * velocity, and shoot places it, gives it a velocity (and optionally a Z spin angle) and marks it
 * in play. Update moves it by its full velocity on each call, with no time scaling, keeps a
 * radius-2 bounding sphere on it, and takes it out of play once it passes Y 1500. Draw renders the
 * half-sphere mesh built in the constructor with a caller-supplied effect, which must expose
 * WorldViewProj and time parameters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MissileDefender
{
    class PlayerBullet : SphereItem
    {
        public BoundingSphere bSphere;
        /// <summary>
        /// dec must describe VertexPositionColor data, because Draw binds the vertex buffers with
        /// that stride.
        /// </summary>
        public PlayerBullet(Game game, Vector3 s, Vector3 pos, Vector3 vel, VertexDeclaration dec)
            : base(game, s, pos, vel)
        {
            scale = s;
            inPlay = false;

            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            graphics = graphicsDeviceService.GraphicsDevice;

            CreateHalfSphere();

            velocity = Vector3.Zero;
            declaration = dec;

        }

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            position += velocity;

            gameTime = time;

            bSphere.Center = position;
            // The collision radius is fixed at 2 whatever the scale.
            bSphere.Radius = 2.0f;

            //reset bullet once it flies past screen
            if (position.Y > 1500)
                inPlay = false;
        }

        public void shoot(Vector3 vel, Vector3 pos)
        {
            inPlay = true;
            position = pos;
            velocity = vel;
        }

        public void shoot(Vector3 vel, Vector3 pos, float angle)
        {
            inPlay = true;
            position = pos;
            velocity = vel;
            rotation.Z = angle;
        }

        public void Draw(Effect inEffect)
        {

            // Order matters: scale first, then a 90-degree X turn to stand the half sphere up,
            // then the shot's Z angle, and finally the move to its position.
            Matrix worldMatrix = Matrix.CreateScale(scale)
                               * Matrix.CreateRotationX(MathHelper.PiOver2)
                               * Matrix.CreateRotationZ(rotation.Z)
                               * Matrix.CreateTranslation(position);

            Matrix modelMatrix = worldMatrix * MineSlayer.Camera.View
                            * MineSlayer.Camera.Projection;

            inEffect.Parameters["WorldViewProj"].SetValue(modelMatrix);
            inEffect.Parameters["time"].SetValue((float)gameTime.TotalMilliseconds);

            // For each pass, the side strip is drawn as 54 triangles and the cap as a 6-triangle
            // fan, both read from the buffers filled by CreateHalfSphere.
            for (int i = 0; i < inEffect.CurrentTechnique.Passes.Count; i++)
            {

                inEffect.CurrentTechnique.Passes[i].Begin();

                graphics.VertexDeclaration = declaration;
                graphics.Vertices[0].SetSource(sphereMid, 0, VertexPositionColor.SizeInBytes);
                graphics.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 54);
                graphics.Vertices[0].SetSource(sphereTop, 0, VertexPositionColor.SizeInBytes);
                graphics.DrawPrimitives(PrimitiveType.TriangleFan, 0, 6);

                inEffect.CurrentTechnique.Passes[i].End();
            }

        }

       
    }
}
