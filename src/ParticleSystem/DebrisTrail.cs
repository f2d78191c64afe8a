/*
 * Short-lived flying point that leaves smoke and fire particles along its path. A constructor
 * gives it a random velocity and attaches one emitter to each particle system at the start
 * position. Update, called once per frame with that frame's elapsed time, moves the point,
 * advances both emitters to its new position and returns false once the trail has outlived its
 * lifespan so the caller can drop it.
 */
using System;
using System.Linq;

namespace MissileDefender.ParticleSystem
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class DebrisTrail
    {

        /// <summary>
        /// Shared by all trails so trails created in quick succession do not get Random instances
        /// with the same time-based seed.
        /// </summary>
        static Random random = new Random();

        // Range of the random initial velocity of the trail.
        float velocityRange = 3000;

        // Length of the projectile trail, in seconds.
        float projectileLifespan = 0.4f;

        // How many particles the trail leaves per second.
        const float trailParticlesPerSecond = 200;
        ParticleSystem smokeParticles;
        ParticleSystem fireParticles;
        ParticleEmitter smokeTrailEmitter;
        ParticleEmitter fireTrailEmitter;

        const float gravity = 15;

        Vector3 position;
        Vector3 velocity;
        float age;


        // Initializes a new debris trail, specifying where it will
        // come from in 3D space.


        public DebrisTrail(ParticleSystem smokeParticles, ParticleSystem fireParticles, Vector2 position)
        {
            this.smokeParticles = smokeParticles;
            this.fireParticles = fireParticles;

            this.position = new Vector3(position, 0);
            // Each component is uniform in [-range/2, range/2); with the default 3000 that is up
            // to 1500 units a second either way on X and Y, while Z stays 0 so the trail moves in
            // the z = 0 plane.
            velocity.X = (float)(random.NextDouble() - 0.5) * velocityRange;
            velocity.Y = (float)(random.NextDouble() - 0.5) * velocityRange;

            smokeTrailEmitter = new ParticleEmitter(smokeParticles,
                                                    trailParticlesPerSecond,
                                                    this.position);

            fireTrailEmitter = new ParticleEmitter(fireParticles,
                                                     trailParticlesPerSecond,
                                                     this.position);
        }

        /// <summary>
        /// 3D variant: the caller chooses the velocity range and Z gets a random component too; a
        /// range of 100 gives each axis a speed in [-50, 50).
        /// </summary>
        public DebrisTrail(ParticleSystem smokeParticles, ParticleSystem fireParticles, Vector3 position, float _velocityRange)
        {
            this.smokeParticles = smokeParticles;
            this.fireParticles = fireParticles;

            velocityRange = _velocityRange; 

            this.position = position;
            velocity.X = (float)(random.NextDouble() - 0.5) * velocityRange;
            velocity.Y = (float)(random.NextDouble() - 0.5) * velocityRange;
            velocity.Z = (float)(random.NextDouble() - 0.5) * velocityRange;

            smokeTrailEmitter = new ParticleEmitter(smokeParticles,
                                                    trailParticlesPerSecond,
                                                    this.position);

            fireTrailEmitter = new ParticleEmitter(fireParticles,
                                                     trailParticlesPerSecond,
                                                     this.position);
        }

        /// <summary>
        /// gameTime is the time since the previous call, not total game time: it is integrated into
        /// position and added to age.
        /// </summary>
        public bool Update(TimeSpan gameTime)
        {

            float elapsedSeconds = (float)gameTime.TotalSeconds;
            position += velocity * elapsedSeconds;
            age += elapsedSeconds;

            // The emitters receive the Milliseconds component, which equals the whole elapsed time
            // only while the step is under one second.
            fireTrailEmitter.Update(gameTime.Milliseconds, position);
            smokeTrailEmitter.Update(gameTime.Milliseconds, position);

            //Remove when past lifetime
            if (age > projectileLifespan)
            {
                return false;
            }
            else
                return true;
        }
    }
}
