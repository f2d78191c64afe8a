using System;

namespace MineSlayerContentLibrary
{
    /// <summary>
    /// The settings of one particle system, loaded from Content/ParticleSystems.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName = null;
        public int MaxParticles = 100;
        /// <summary>
        /// How long each particle lives.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// How much of the emitter's own velocity a particle keeps.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;
    }
}
