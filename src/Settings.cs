using Microsoft.Xna.Framework;

namespace MissileDefender
{
    /// <summary>
    /// The values the game plays with. The play area runs from -GameplayWidth to GameplayWidth
    /// across and from -GameplayHeight to GameplayHeight up.
    /// </summary>
    public class Settings
    {
        public int PlayerShields = 10;
        public int MissileShields = 14;
        /// <summary>
        /// Five levels, one for each terrain and water colour of the background.
        /// </summary>
        public int LastLevelIndex = 4;

        public float MissileSize = 3f;
        public float EnergyFieldSize = 250f;
        public float GameplayWidth = 800f;
        public float GameplayHeight = 600f;
        /// <summary>
        /// Added to a falling mine's speed each frame, so it is negative.
        /// </summary>
        public float MineAccel = -0.05f;

        public Vector3 lightPosition = new Vector3(0, -1000, 2000);
        public Vector4 lightColor = Vector4.One;

        public int ScreenWidth = 1280;
        public int ScreenHeight = 720;
    }
}
