using Microsoft.Xna.Framework;

namespace MissileDefender.ParticleSystem
{
    /// <summary>
    /// Leaves particles along the path of something that moves, at a steady rate per second.
    /// </summary>
    class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            timeBetweenParticles = 1.0f / particlesPerSecond;
            previousPosition = initialPosition;
        }

        public void Update(float elapsedMilliseconds, Vector3 newPosition)
        {
            float elapsedTime = elapsedMilliseconds / 1000f;

            if (elapsedTime > 0)
            {
                Vector3 velocity = (newPosition - previousPosition) / elapsedTime;

                // Time carried over from the last frame counts towards the first particle, and
                // each particle is placed where the emitter was at its moment.
                float timeToSpend = timeLeftOver + elapsedTime;
                float currentTime = -timeLeftOver;

                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;
                    Vector3 position = Vector3.Lerp(previousPosition, newPosition, currentTime / elapsedTime);
                    particleSystem.AddParticle(position, velocity);
                }

                timeLeftOver = timeToSpend;
            }

            previousPosition = newPosition;
        }
    }
}
