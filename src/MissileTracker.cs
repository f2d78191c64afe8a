using Microsoft.Xna.Framework;

namespace MissileDefender
{
    /// <summary>
    /// One of the four missiles the player defends; it stays dead for the rest of the game.
    /// </summary>
    public class Missile
    {
        public bool Alive = true;
        public Vector3 Position;
        public int Hitpoints;
    }

    /// <summary>
    /// Keeps the missiles across stages and levels, and the score multiplier built from them.
    /// </summary>
    public class MissileTracker
    {
        public Missile[] MissileArray = new Missile[4];

        /// <summary>
        /// Enemies killed by their own magnetized mines since the last missile was lost.
        /// </summary>
        public int MineKills = 0;

        public MissileTracker()
        {
            Reset();
        }

        /// <summary>
        /// Four live missiles spread along the bottom of the play area with full shields.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < MissileArray.Length; i++)
            {
                MissileArray[i] = new Missile();
                MissileArray[i].Position = new Vector3((i - 1.5f) * MineSlayer.Settings.GameplayWidth / 2, -MineSlayer.Settings.GameplayHeight + 150, 0);
                MissileArray[i].Hitpoints = MineSlayer.Settings.MissileShields;
            }
            MineKills = 0;
        }

        public int SurvivorCount
        {
            get
            {
                int count = 0;
                foreach (Missile m in MissileArray)
                {
                    if (m.Alive)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Starts at the number of missiles left and rises by one for each mine kill.
        /// </summary>
        public int Multiplier
        {
            get { return SurvivorCount + MineKills; }
        }
    }
}
