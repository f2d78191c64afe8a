/*
 * Keeps a fixed-size array of particle vertices for one kind of effect, filled in order of birth
 * so the oldest sit at the front, and draws the live ones with an effect given the current time
 * and duration. LoadContent must run before particles are added or drawn, since it sizes the array
 * from the loaded settings. Update then advances the system clock and drops expired particles from
 * the front. ParticleSystemList only forwards each call to every system it holds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MineSlayerContentLibrary;

namespace MissileDefender.ParticleSystem
{
    /// <summary>
    /// Particles of one kind, kept oldest first. Each keeps its birth time; the effect moves it
    /// from there, and it is retired once it is older than the settings' duration.
    /// </summary>
    class ParticleSystem
    {
        Game game;
        ContentManager content;
        string settingsName;

        ParticleSettings settings;
        Texture2D texture;
        Effect effect;
        VertexDeclaration declaration;

        /// <summary>
        /// The array is empty until LoadContent, so AddParticle before then returns at once because
        /// count equals the length of zero.
        /// </summary>
        ParticleVertex[] particles = new ParticleVertex[0];
        int count = 0;
        /// <summary>
        /// Seconds since the system started, summed in Update; each particle's birth time is read
        /// from it.
        /// </summary>
        float currentTime = 0;
        Random random = new Random();

        Matrix view;
        Matrix projection;

        public ParticleSystem(Game game, ContentManager content, string settingsName)
        {
            this.game = game;
            this.content = content;
            this.settingsName = settingsName;
        }

        public void LoadContent()
        {
            settings = content.Load<ParticleSettings>(settingsName);
            particles = new ParticleVertex[settings.MaxParticles];
            count = 0;
            texture = content.Load<Texture2D>(settings.TextureName);
            // Cloned so that parameters set by this system don't change other users of the same
            // loaded effect.
            effect = content.Load<Effect>("Content\\Effects\\ParticleEffect").Clone(game.GraphicsDevice);
            declaration = new VertexDeclaration(game.GraphicsDevice, ParticleVertex.VertexElements);
        }

        public void UnloadContent()
        {
            particles = new ParticleVertex[0];
            count = 0;
        }

        /// <summary>
        /// Adds a particle unless the system is full.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // When the array is full, a new particle is dropped; old ones are not overwritten.
            if (count >= particles.Length)
                return;

            particles[count].Position = position;
            particles[count].Velocity = velocity * settings.EmitterVelocitySensitivity;
            // Four random bytes per particle, passed to the effect in the colour channel.
            particles[count].Random = new Color(random.Next(256), random.Next(256), random.Next(256), random.Next(256));
            particles[count].Time = currentTime;
            count++;
        }

        public void Update(TimeSpan elapsedTime, Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
            currentTime += (float)elapsedTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;
            int retired = 0;
            // Birth times rise with the index, so expired particles form a prefix; e.g. with
            // duration 1, clock 5.2 and births 4.0, 4.1 and 4.5, retired ends at 2.
            while (retired < count && currentTime - particles[retired].Time > duration)
                retired++;

            if (retired > 0)
            {
                // Shifts the survivors to the front so that live particles stay in slots 0 to
                // count-1.
                Array.Copy(particles, retired, particles, 0, count - retired);
                count -= retired;
            }
        }

        public void Draw()
        {
            if (count == 0)
                return;

            GraphicsDevice device = game.GraphicsDevice;
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["CurrentTime"].SetValue(currentTime);
            effect.Parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            effect.Parameters["Texture"].SetValue(texture);

            device.VertexDeclaration = declaration;
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, count);
                pass.End();
            }
            effect.End();
        }
    }

    /// <summary>
    /// The particle systems of a screen, loaded, updated and drawn together.
    /// </summary>
    class ParticleSystemList : List<ParticleSystem>
    {
        public void LoadContent()
        {
            foreach (ParticleSystem system in this)
                system.LoadContent();
        }

        public void UnloadContent()
        {
            foreach (ParticleSystem system in this)
                system.UnloadContent();
        }

        public void Update(TimeSpan elapsedTime, Matrix view, Matrix projection)
        {
            foreach (ParticleSystem system in this)
                system.Update(elapsedTime, view, projection);
        }

        /// <summary>
        /// The sprite batch goes unused; each system draws with its own effect.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (ParticleSystem system in this)
                system.Draw();
        }
    }
}
