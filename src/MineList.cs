using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
    /// <summary>
    /// Fixed pool of 100 mines plus a list of those in play. ActiveBools marks which pool slots are
    /// taken.
    /// </summary>
    class MineList
    {
        public List<EnemyMine> enemyMines;
        Game game;

        public EnemyMine[] ActiveMines = new EnemyMine[100]; // This is the maximum number of mines or missiles we can have in the game.
        public Boolean[] ActiveBools = new Boolean[100];

        public MineList(Game g)
        {
            game = g;
            enemyMines = new List<EnemyMine>();

            // All mines are created up front, so CreateMine never allocates during play.
            for (int iii = 0; iii < ActiveMines.Length; iii++)
            {
                ActiveMines[iii] = new EnemyMine(g);
            }
        }

        /// <summary>
        /// Finds the next available mine, marks it as active
        /// and returns it to the one who called this function.
        /// </summary>
        /// <returns>The newly activated mine, or null if none is available.</returns>
        public EnemyMine CreateMine()
        {
            for (int iii = 0; iii < ActiveMines.Length; iii++)
            {
                if (ActiveBools[iii] == false)
                {
                    ActiveBools[iii] = true;
                    return ActiveMines[iii];
                }
            }

            return null;
        }

        public void UpdateMines()
        {
            for (int iii = 0; iii < ActiveMines.Length; iii++)
            {
                // Slots are freed once their mine leaves play, so a mine is reused only after
                // InPlay becomes false.
                if (ActiveBools[iii] == true && ActiveMines[iii].InPlay == false)
                {
                    ActiveBools[iii] = false;
                }
            }
        }


        /// <summary>
        /// Updates all mines in the manager.
        /// </summary>
        /// <param name="time">TotalGameTime</param>
        /// <param name="elapsedTime">ElapsedGameTime</param>
        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Slots are freed before this frame's updates, so a mine that leaves play here keeps
            // its slot until the next call.
            UpdateMines();

            for (int iii = 0; iii < enemyMines.Count; iii++)
            {
                enemyMines[iii].Update(time, elapsedTime);

                if (enemyMines[iii].InPlay == false)
                {
                    enemyMines[iii].DistortType = 0;
                    enemyMines[iii].Reset();

                    // The index is stepped back after removal so the element shifted into this
                    // position is not skipped.
                    enemyMines.RemoveAt(iii);
                    iii--;
                }
            }
        }

        /// <summary>
        /// Renders all EnemyMines in the manager.
        /// </summary>
        public void Render()
        {
            foreach (EnemyMine enemyMine in enemyMines)
            {
                if (enemyMine.InPlay)
                    enemyMine.Draw();
            }
        }


        /// <summary>
        /// True when the list is empty or none of its mines is in play.
        /// </summary>
        public bool Empty()
        {
            foreach (EnemyMine em in enemyMines)
            {
                if (em.InPlay)
                    return false;
            }

            return true;
        }
    }
}
