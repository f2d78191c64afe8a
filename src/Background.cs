/*
 * Draws the backdrop behind gameplay: a tilted, normal-mapped water quad drawn with a custom
 * effect, then two copies of a level-specific terrain model that scroll along their local Z axis
 * and wrap around so the ground keeps coming. Update only advances three time accumulators, and
 * Render turns them into the water animation time and each terrain copy's position, so nothing
 * moves unless Update runs each frame. The constructor builds the water buffers once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{

    class Background
    {
        /// <summary>
        /// Both arrays are indexed by MineSlayer.Level and hold five entries, so Level must stay
        /// between 0 and 4; the color becomes the water's ambientColor and the path selects the
        /// terrain model.
        /// </summary>
        Color[] waterColors = new Color[] { Color.Blue, Color.Brown, Color.Green, Color.Purple, Color.Black };
        string[] terrainString = new string[] { @"Content//Textures//terrain", @"Content//Textures//terrain4", 
                                @"Content//Textures//terrain3", @"Content//Textures//terrain2", @"Content//Textures//terrain5" };

        /// <summary>
        /// bgTime1 and bgTime2 drive the two terrain copies and are set back to zero when a copy
        /// wraps; waterTime feeds the shader's currentTime.
        /// </summary>
        TimeSpan bgTime1;
        TimeSpan bgTime2;
        TimeSpan waterTime;
        float bgOffset1;
        float bgOffset2;
        Model terrain;
        VertexBuffer waterQuad;
        Texture2D normalMap;
        IndexBuffer waterIndex;
        Effect waterEffect;
        VertexDeclaration declaration;
        GraphicsDevice device = null;

        public Background(Game game)
        {
            terrain = MineSlayer.ContentManager.Load<Model>(terrainString[MineSlayer.Level]);
            // The starting offsets put the copies 12200 units apart (16866 - 4666); both move at
            // 400 units per second and wrap to the same -16400, so that gap is kept through every
            // wrap.
            bgOffset1 = -4666f;
            bgOffset2 = -16866f;

            IGraphicsDeviceService graphicsService =
                (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            this.device = graphicsService.GraphicsDevice;
            declaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            normalMap = MineSlayer.ContentManager.Load<Texture2D>(@"Content\Textures\bumpmap2");
            waterEffect = MineSlayer.ContentManager.Load<Effect>(@"Content\Effects\Water");
            VertexPositionTexture[] verts;
            int[] indices;
            verts = new VertexPositionTexture[4];
            // An 8 by 10 unit quad in the XZ plane; texture coordinates run to 8 and 10, so with
            // wrap addressing the normal map tiles 8 times across and 10 times along it.
            verts[0] = new VertexPositionTexture(new Vector3(-4.0f, 0, -5.0f), new Vector2(0, 0));
            verts[1] = new VertexPositionTexture(new Vector3(4.0f, 0, -5.0f), new Vector2(8, 0));
            verts[2] = new VertexPositionTexture(new Vector3(-4.0f, 0, 5.0f), new Vector2(0, 10));
            verts[3] = new VertexPositionTexture(new Vector3(4.0f, 0, 5.0f), new Vector2(8, 10));
            indices = new int[] { 0, 1, 2, 1, 3, 2 };
            waterQuad = new VertexBuffer(device, typeof(VertexPositionTexture), 4, BufferUsage.WriteOnly);
            waterQuad.SetData(verts, 0, 4);

            waterIndex = new IndexBuffer(device, typeof(int), 6, BufferUsage.WriteOnly);
            waterIndex.SetData(indices, 0, 6);
        }

        public void Update(TimeSpan localTime, bool stopTerrain)
        {
            // With stopTerrain set, both terrain timers freeze and waterTime runs backwards by the
            // same amount, so the water animation reverses instead of pausing.
            if (!stopTerrain)
            {
                bgTime1 += localTime;
                bgTime2 += localTime;
                waterTime += localTime;
            }
            else
            {
                waterTime -= localTime;
            }
        }
        public void Render()
        {
            // The clear color equals the terrain FogColor, so terrain fading into fog merges with
            // the background.
            device.Clear(new Color(new Vector3(0.45f, 0.45f, 0.65f)));
            DrawTerrain(MineSlayer.Camera.View, MineSlayer.Camera.Projection);
        }
        private void DrawTerrain(Matrix view, Matrix projection)
        {
            device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            waterEffect.Parameters["view"].SetValue(MineSlayer.Camera.View);
            waterEffect.Parameters["projection"].SetValue(MineSlayer.Camera.Projection);
            waterEffect.Parameters["lightPosition"].SetValue(MineSlayer.Settings.lightPosition);
            waterEffect.Parameters["lightColor"].SetValue(MineSlayer.Settings.lightColor);
            waterEffect.Parameters["ambientColor"].SetValue(waterColors[MineSlayer.Level].ToVector4());
            waterEffect.Parameters["viewPosition"].SetValue(MineSlayer.Camera.ViewPosition);
            waterEffect.Parameters["currentTime"].SetValue((float)waterTime.TotalSeconds);
            waterEffect.Parameters["normalMap"].SetValue(normalMap);

            device.VertexDeclaration = declaration;
            device.Textures[0] = normalMap;
            device.Vertices[0].SetSource(waterQuad, 0, VertexPositionTexture.SizeInBytes);
            device.Indices = waterIndex;
            // Scaling by 1200 makes the quad 9600 by 12000 units; it is pushed 3000 units along
            // its local Z, tilted 135 degrees about X like the terrain, then moved into place.
            Matrix waterMatrix = Matrix.CreateScale(1200f) *
                Matrix.CreateTranslation(0, 0, -3000) * Matrix.CreateRotationX(MathHelper.PiOver2 + MathHelper.PiOver4)
            * Matrix.CreateTranslation(500, 0, -2270.1f);
            waterEffect.Parameters["world"].SetValue(waterMatrix);
            waterEffect.Begin();
            for (int i = 0; i < waterEffect.CurrentTechnique.Passes.Count; i++)
            {
                waterEffect.CurrentTechnique.Passes[i].Begin();
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
                waterEffect.CurrentTechnique.Passes[i].End();
            }
            waterEffect.End();
            // Example: copy two starts at -16866 and passes 8000 after (8000 + 16866) / 400 =
            // 62.165 seconds, then restarts at -16400, giving a 61 second cycle over 24400 units.
            // The frame that detects the wrap still draws at the old newZ; the reset shows from
            // the next frame.
            float newZ = (float)bgTime2.TotalSeconds * 400.0f + bgOffset2;
            if (newZ > 8000.0f)
            {
                bgOffset2 = -16400f;
                bgTime2 -= bgTime2;
            }
            // Lighting, specular and fog are set only in this first pass; the second pass draws
            // the same model with the same BasicEffect objects, so it inherits these settings and
            // needs this pass to run first.
            foreach (ModelMesh mesh in terrain.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = view;
                    effect.Projection = projection;
                    effect.World = Matrix.CreateScale(12f) *
                    Matrix.CreateTranslation(0, 0, newZ) * Matrix.CreateRotationX(MathHelper.PiOver2 + MathHelper.PiOver4)
                    * Matrix.CreateTranslation(0, 0, -1600);
                    effect.DiffuseColor = new Vector3(0.8f, 0.8f, 0.8f);
                    effect.EnableDefaultLighting();
                    effect.SpecularColor = new Vector3(0.3f, 0.2f, 0.25f);
                    effect.SpecularPower = 12.0f;
                    effect.FogEnabled = true;
                    effect.FogColor = new Vector3(0.45f, 0.45f, 0.65f);
                    effect.FogStart = 100f;
                    effect.FogEnd = 7200f;
                }
                mesh.Draw();
            }

            // Copy one uses the same wrap rule; from -4666 it first wraps after 31.665 seconds.
            newZ = (float)bgTime1.TotalSeconds * 400.0f + bgOffset1;
            if (newZ > 8000.0f)
            {
                bgOffset1 = -16400f;
                bgTime1 -= bgTime1;
            }
            // Render the background terrain
            foreach (ModelMesh mesh in terrain.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = view;
                    effect.Projection = projection;
                    // Differs from the first copy only in newZ and a final translation of -1605.1
                    // instead of -1600.
                    effect.World = Matrix.CreateScale(12f) *
                    Matrix.CreateTranslation(0, 0, newZ) * Matrix.CreateRotationX(MathHelper.PiOver2 + MathHelper.PiOver4)
                    * Matrix.CreateTranslation(0, 0, -1605.1f);
                }
                mesh.Draw();
            }
        }
    }
}
