/*
 * Builds a point-sprite explosion. The constructor picks the explosion texture and gives the
 * instance its own clone of the loaded explosion effect. Create then fills a fresh vertex array
 * before calling the base Initialize.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    class explosionPointSpriteSystem : PointSpriteSystem
    {
        public explosionPointSpriteSystem(Game game) : base(game)
        {
            textureName = "Content\\Textures\\explosion";
            Effect effect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\explosion");
            psEffect = effect.Clone(graphics.GraphicsDevice);
        }
        public void Create(int num, Color pColor, Vector3 vel, float size, float radius)
        {
            Random random = new Random();
            totalPointSprites = num;
            pointSprites = new psVertex[totalPointSprites];

            float da = 360f / totalPointSprites;
            for (int i = 0; i < totalPointSprites; i++)
            {
                // Each sprite starts at a random point in a cube of half-width radius: with u =
                // 0.25 and radius 10, 2 * u * radius - radius gives -5.
                pointSprites[i].position = new Vector3(2 * (float)random.NextDouble() * radius - radius,
                                                       2 * (float)random.NextDouble() * radius - radius,
                                                       2 * (float)random.NextDouble() * radius - radius);

                // Only vel.X is used; the Y component spreads evenly from 0 toward Pi by sprite
                // index, so num 4 gives 0, Pi/4, Pi/2 and 3Pi/4.
                pointSprites[i].velocity = new Vector3(vel.X, MathHelper.Pi/totalPointSprites * i, 0);
                pointSprites[i].color = pColor;
                pointSprites[i].size = size;
            }
            Initialize();
        }
    }
}
