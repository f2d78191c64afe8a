using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    /// <summary>
    /// The ring of points that shows a ship's magnetic field: they run outwards for the push
    /// field and inwards for the pull field, faster the harder the trigger is held.
    /// </summary>
    class EnergyPointSpriteSystem : PointSpriteSystem
    {
        float radius;
        float speed;
        bool outwards;

        public EnergyPointSpriteSystem(Game game)
            : base(game)
        {
            textureName = "Content\\Textures\\explosion";
            Effect effect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\explosion");
            psEffect = effect.Clone(graphics.GraphicsDevice);
        }

        /// <summary>
        /// Builds count points evenly round a circle of the given radius; velocity One sends them
        /// outwards and -One inwards, at speed radii per second.
        /// </summary>
        public void Create(float size, Color pColor, Vector3 velocity, int count, float radius, float speed)
        {
            this.radius = radius;
            this.speed = speed;
            outwards = velocity.X > 0;
            totalPointSprites = count;
            pointSprites = new psVertex[count];

            for (int i = 0; i < count; i++)
            {
                float angle = MathHelper.TwoPi * i / count;
                Vector3 direction = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0);
                // Outward points start at the centre and inward ones at the rim.
                pointSprites[i].position = direction * (outwards ? 0 : radius);
                pointSprites[i].velocity = direction * velocity.X;
                pointSprites[i].color = pColor;
                pointSprites[i].size = size;
            }
            Initialize();
        }

        /// <summary>
        /// Moves the points along their directions around the ship's centre; a point that leaves
        /// the ring comes back in at its other edge.
        /// </summary>
        public void efUpdate(TimeSpan elapsedTime, Vector3 center, float strength)
        {
            origin = center;
            Update(elapsedTime);
            float step = speed * radius * strength * (float)elapsedTime.TotalSeconds;
            // Distances are measured along each point's velocity: 0 to radius outwards, -radius
            // to 0 inwards.
            float end = outwards ? radius : 0;
            for (int i = 0; i < totalPointSprites; i++)
            {
                Vector3 velocity = pointSprites[i].velocity;
                float distance = Vector3.Dot(pointSprites[i].position, velocity) + step;
                if (distance > end)
                    distance -= radius;
                pointSprites[i].position = velocity * distance;
            }
        }
    }
}
