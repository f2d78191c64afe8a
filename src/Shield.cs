/*
 * Keeps a shield's collision sphere and its drawn sphere in step. Create sets the bounds from
 * scale and size, makes the VertexPositionColor declaration and then calls the inherited
 * CreateSphere. Update moves the bounds' centre to the owner's position each frame. Draw renders
 * the three sphere buffers scaled by the collision radius, so the drawn size and the collided size
 * stay equal. The game-only constructor leaves all of this to a later Create call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    /// <summary>
    /// The sphere of strength around a ship or missile. Its collision sphere, info, has a radius of
    /// scale.X times size and follows its owner.
    /// </summary>
    class Shield : SphereItem
    {
        /// <summary>
        /// Update moves its centre. The radius set in Create is also Draw's scale factor, so
        /// changing it resizes both the collision and the picture.
        /// </summary>
        public BoundingSphere info;

        float size;

        int strength;
        public int Strength
        {
            get { return strength; }
            set { strength = value; }
        }

        int maxStrength;
        public int MaxStrength
        {
            get { return maxStrength; }
            set { maxStrength = value; }
        }

        int previousStrength;
        public int PreviousStrength
        {
            get { return previousStrength; }
            set { previousStrength = value; }
        }

        public Shield(Game game, Vector3 scale, Vector3 position, float size)
            : base(game)
        {
            Create(scale, position, size);
        }

        /// <summary>
        /// Leaves info, size and the declaration unset until Create is called.
        /// </summary>
        public Shield(Game game)
            : base(game)
        {
        }

        public void Create(Vector3 scale, Vector3 position, float size)
        {
            this.scale = scale;
            this.position = position;
            this.size = size;
            // Only scale.X counts here: scale (2, 5, 5) with size 3 gives radius 6.
            info = new BoundingSphere(position, scale.X * size);
            declaration = new VertexDeclaration(graphics, VertexPositionColor.VertexElements);
            CreateSphere();
        }

        public void Update(TimeSpan elapsedTime, Vector3 position)
        {
            // Only the centre moves; the radius stays as Create set it.
            this.position = position;
            info.Center = position;
        }

        /// <summary>
        /// Draws the sphere in the shield's colour, fading as its strength runs out.
        /// </summary>
        public void Draw(Effect inEffect)
        {
            // Scaled uniformly by the collision radius rather than by scale, so what is drawn
            // matches what collides.
            Matrix world = Matrix.CreateScale(info.Radius) * Matrix.CreateTranslation(position);
            Vector4 color = col.ToVector4();
            // A zero maximum would divide by zero, so alpha is then left unfaded. Otherwise
            // strength 25 of 100 turns alpha 1 into 0.25, and a negative strength gives 0.
            if (maxStrength > 0)
                color.W *= Math.Max(0f, (float)strength / maxStrength);

            inEffect.Parameters["WorldViewProj"].SetValue(world * MineSlayer.Camera.View * MineSlayer.Camera.Projection);
            inEffect.Parameters["colorParam"].SetValue(color);

            foreach (EffectPass pass in inEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                graphics.VertexDeclaration = declaration;
                // Each pass draws the middle as a strip of 110 triangles and the top and bottom as
                // fans of 6 triangles each. These counts must match the buffers set up for
                // sphereMid, sphereTop and sphereBot.
                graphics.Vertices[0].SetSource(sphereMid, 0, VertexPositionColor.SizeInBytes);
                graphics.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 110);
                graphics.Vertices[0].SetSource(sphereTop, 0, VertexPositionColor.SizeInBytes);
                graphics.DrawPrimitives(PrimitiveType.TriangleFan, 0, 6);
                graphics.Vertices[0].SetSource(sphereBot, 0, VertexPositionColor.SizeInBytes);
                graphics.DrawPrimitives(PrimitiveType.TriangleFan, 0, 6);
                pass.End();
            }
        }
    }

    /// <summary>
    /// A missile's shield, sized by the missile's scale alone.
    /// </summary>
    class MissileShield : Shield
    {
        /// <summary>
        /// Size 1 makes the radius equal to scale.X.
        /// </summary>
        public MissileShield(Game game, Vector3 scale, Vector3 position)
            : base(game, scale, position, 1f)
        {
        }
    }
}
