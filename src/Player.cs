/*
 * Holds one player's game state: total and individual score, lives starting at 5, shield
 * hitpoints, weapon level, field polarity and ship model path. A null playerIndex marks a player
 * without a controller; the menus skip such a player, and EnemyLevel uses it to pick the level
 * folder.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    public class Player
    {
        private int scoreCount = 0;
        public int ScoreCount 
        { 
            get { return scoreCount; } 
            set{ scoreCount = value; }
        }

        private int individualScore = 0;
        public int IndividualScore 
        {
            get { return individualScore; }
            set { individualScore = value; }
        }

        private int lives = 5;
        public int Lives 
        {
            get { return lives; }
            set { lives = value; }
        }

        /// <summary>
        /// Read from MineSlayer.Settings when the Player is constructed, so the settings must be
        /// loaded first.
        /// </summary>
        private int hp = MineSlayer.Settings.PlayerShields;
        public int Hitpoints 
        { 
            get { return hp; }
            set { hp = value; }
        }

        public PlayerIndex? playerIndex = null;

        public string ShipModelString = "Content\\Models\\fighter9";

        
        public bool FieldPolarity = false;
        public int WeaponLevel = 0;
    }
}
