/*
 * Spawns enemy mines in bursts. After each pause of interval ms, it lays minesPerSub mines spaced
 * subInterval ms apart. layMines gives each mine a horizontal speed made of a per-burst sweep plus
 * a per-mine sweep, and each sweep bounces between its min and max. layAimedMines keeps the same
 * timing but aims each mine at a living missile or player ship, using CalculateXVelocity to solve
 * the fall time. Settings come from the constructor arguments, a fresh MineLayerSettings, or
 * loadSettings. The TimeSpan passed in is compared with stored lay times in milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    class MineLayer
    {
        IGraphicsDeviceService graphics;

        Vector3 position;
        Color col;
        Vector3 scale;
        Game game;


        /// <summary>
        /// Set only by loadSettings. Below 4 it selects missile targeting in layAimedMines and also
        /// offsets which missile is chosen; otherwise player ships are targeted.
        /// </summary>
        int initialTarget;
        int interval;
        int subInterval;     //ms between each mine
        int minesPerSub;    //how many mines layed before taking a break
        int minesLayed;      //how many mines layed in current interval
        float ySpeed;        //speed at which mines come down
        float minXSpeed;     //minimum sideways speed to drop mines at
        float maxXSpeed;     //maximum
        float subMinXSpeed;
        float subMaxXSpeed;

        /// <summary>
        /// Both offsets are stored negated. The speeds start at their minimums, so the first bounce
        /// check flips the sign and the first step goes upward. With min 0, max 2 and offset 1,
        /// successive values are 1, 2, 1, 0, 1.
        /// </summary>
        float xOffset;
        float subXOffset;   //how much each time the minelayer moves accross with each mine

        /// <summary>
        /// Both times are in milliseconds of the time passed to the lay methods. lastLay marks the
        /// end of the last burst, and lastSubLay the last single mine.
        /// </summary>
        double lastLay;   //time since last dropped mine
        double lastSubLay;

        float currentXSpeed;
        float currentSubXSpeed;

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Color Color
        {
            get { return col; }
            set { col = value; }
        }

        /// <summary>
        /// Position starts at the origin and is set afterward through the Position property.
        /// </summary>
        public MineLayer(Game g, int layInterval, int subLayInterval, int mps, float speed,
                        float minX, float maxX, float minSX, float maxSX, float offset, float subOffset, Vector3 s)
        {
            graphics = (IGraphicsDeviceService)g.Services.GetService(typeof(IGraphicsDeviceService));

            position = Vector3.Zero;

            game = g;

            interval = layInterval;
            subInterval = subLayInterval;
            minesPerSub = mps;
            ySpeed = speed;
            minXSpeed = minX;
            maxXSpeed = maxX;
            subMinXSpeed = minSX;
            subMaxXSpeed = maxSX;

            xOffset = -offset;
            subXOffset = -subOffset;
            scale = s;
            minesLayed = 0;
            lastLay = 0.0f;
            lastSubLay = 0.0f;
            currentXSpeed = minXSpeed;
            currentSubXSpeed = subMinXSpeed;
           

        }

        public MineLayer(Game g)
        {

            MineLayerSettings settings = new MineLayerSettings();

            graphics = (IGraphicsDeviceService)g.Services.GetService(typeof(IGraphicsDeviceService));

            position = Vector3.Zero;

            game = g;

            interval = settings.interval;
            subInterval = settings.subInterval;
            minesPerSub = settings.minesPerSub;
            ySpeed = settings.ySpeed;
            minXSpeed = settings.minXSpeed;
            maxXSpeed = settings.maxXSpeed;
            subMinXSpeed = settings.subMinXSpeed;
            subMaxXSpeed = settings.subMaxXSpeed;

            xOffset = -settings.xOffset;
            subXOffset = -settings.subXOffset;
            scale = settings.scale;
            minesLayed = 0;
            lastLay = 0.0f;
            lastSubLay = 0.0f;
            currentXSpeed = minXSpeed;
            currentSubXSpeed = subMinXSpeed;
           
        }

        /// <summary>
        /// Resets the burst counters and timers as well as loading new values, so a burst in
        /// progress is dropped. Leaving lastLay at 0 also restarts the aimed mode's short first
        /// delay.
        /// </summary>
        public void loadSettings(MineLayerSettings settings, int initialTarget)
        {
            this.initialTarget = initialTarget;
            interval = settings.interval;
            subInterval = settings.subInterval;
            minesPerSub = settings.minesPerSub;
            ySpeed = settings.ySpeed;
            minXSpeed = settings.minXSpeed;
            maxXSpeed = settings.maxXSpeed;
            subMinXSpeed = settings.subMinXSpeed;
            subMaxXSpeed = settings.subMaxXSpeed;

            xOffset = -settings.xOffset;
            subXOffset = -settings.subXOffset;
            scale = settings.scale;
            minesLayed = 0;
            lastLay = 0.0f;
            lastSubLay = 0.0f;
            currentXSpeed = minXSpeed;
            currentSubXSpeed = subMinXSpeed;
        }

        /// <summary>
        /// lastLay is only updated when a burst completes, so during a burst the outer check stays
        /// true and only subInterval spaces the mines. The first burst starts once time passes
        /// interval ms.
        /// </summary>
        public void layMines(MineList enemyMines, TimeSpan time)
        {
            List<EnemyMine> em = enemyMines.enemyMines;

            if (time.TotalMilliseconds > lastLay + interval)
            {
                if (time.TotalMilliseconds > lastSubLay + subInterval)
                {
                    if (minesLayed < minesPerSub)
                    {
                        EnemyMine mineToAdd = enemyMines.CreateMine();

                        // When CreateMine yields nothing, the method returns before any counter or
                        // timer changes, so the same mine is tried again on the next call.
                        if (mineToAdd != null)
                            mineToAdd.Create(scale, position, new Vector3((currentXSpeed + currentSubXSpeed), -ySpeed, 0));
                        else
                            return;

                        mineToAdd.Color = Color.Red;
                        em.Add(mineToAdd);

                        Sound.Play("laser2");

                        lastSubLay = time.TotalMilliseconds;

                        // The bound is checked before stepping, so the speed can pass a bound by
                        // up to one offset before it turns back.
                        if (currentSubXSpeed >= subMaxXSpeed || currentSubXSpeed <= subMinXSpeed)
                            subXOffset = -subXOffset;

                        currentSubXSpeed += subXOffset;

                        minesLayed++;

                        // At the end of a burst, the per-mine sweep restarts at its minimum and
                        // the burst sweep takes one step.
                        if (minesLayed == minesPerSub)
                        {
                            currentSubXSpeed = subMinXSpeed;
                            minesLayed = 0;
                            lastLay = time.TotalMilliseconds;

                            if (currentXSpeed >= maxXSpeed || currentXSpeed <= minXSpeed)
                                xOffset = -xOffset;

                            currentXSpeed += xOffset;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Timing, the two sweeps and the early return are the same as in layMines. Here the sweeps
        /// only steer target selection, and the launch velocity is computed per mine.
        /// </summary>
        public void layAimedMines(MineList enemyMines, TimeSpan time, Dictionary<int, PlayerShip> playerShips)
        {
            List<EnemyMine> em = enemyMines.enemyMines;
            float xVel = 0;

            // The first call sets the first burst about 800 ms away instead of a full interval.
            // With interval 3000 at time 10000, lastLay becomes 7800 and the burst starts after
            // 10800.
            if (lastLay == 0)
                lastLay = time.TotalMilliseconds - interval + 800;

            if (time.TotalMilliseconds > lastLay + interval)
            {
                if (time.TotalMilliseconds > lastSubLay + subInterval)
                {
                    if (minesLayed < minesPerSub)
                    {
                        List<int> aliveIndices = new List<int>();

                        //add all the living missiles to a list
                        int count = 0;
                        // aliveIndices maps the n-th living missile to its slot in MissileArray.
                        foreach (Missile m in MineSlayer.MissileTracker.MissileArray)
                        {
                            if(m.Alive)
                                aliveIndices.Add(count);

                            count++;
                        }

                        // For example, sweeps 1.5 and 2 with initialTarget 1 give (int)4.5 = 4;
                        // with SurvivorCount 3, index 1 picks the second living missile.
                        // SurvivorCount must be non-zero and no more than the living count, or the
                        // modulo or the list lookup throws.
                        if (initialTarget < 4)    
                        {
                            //target missiles
                            int index = System.Math.Abs((int)(currentSubXSpeed + currentXSpeed + initialTarget) % MineSlayer.MissileTracker.SurvivorCount);

                            xVel = CalculateXVelocity(MineSlayer.MissileTracker.MissileArray[aliveIndices[index]].Position);

                        }
                        else
                        {
                            PlayerShip targetedPlayer;
                            // With one ship that ship is the target; with two, whichever living ship
                            // in play is nearer the layer is, and ties go to player one.
                            if (playerShips.Count == 1)
                            {
                                // The one ship may be player two's, once player one is out of lives.
                                targetedPlayer = playerShips.Values.First();
                            }
                            else
                            {
                                // playerShips is keyed by each player's playerIndex cast to int,
                                // so both players' entries must be present when there are two
                                // ships.
                                targetedPlayer = playerShips[(int)MineSlayer.Players[0].playerIndex];
                                PlayerShip secondPlayer = playerShips[(int)MineSlayer.Players[1].playerIndex];
                                if (secondPlayer.Alive && secondPlayer.InPlay &&
                                    (!(targetedPlayer.Alive && targetedPlayer.InPlay) ||
                                     Vector3.Distance(position, secondPlayer.Position) < Vector3.Distance(position, targetedPlayer.Position)))
                                    targetedPlayer = secondPlayer;
                            }

                            if (targetedPlayer.Alive && targetedPlayer.InPlay)
                                xVel = CalculateXVelocity(targetedPlayer.Position);
                            else
                                xVel = CalculateXVelocity(position - Vector3.Up);     //if no playerShips are alive to target, just shoot down.
                         
                        }

                        EnemyMine mineToAdd = enemyMines.CreateMine();

                        if (mineToAdd != null)
                            mineToAdd.Create(scale, position, new Vector3((xVel), -ySpeed, 0));
                        else
                            return;

                        mineToAdd.Color = Color.Red;
                        em.Add(mineToAdd);

                        Sound.Play("laser2");

                        lastSubLay = time.TotalMilliseconds;

                        if (currentSubXSpeed >= subMaxXSpeed || currentSubXSpeed <= subMinXSpeed)
                            subXOffset = -subXOffset;

                        currentSubXSpeed += subXOffset;

                        minesLayed++;

                        if (minesLayed == minesPerSub)
                        {
                            currentSubXSpeed = subMinXSpeed;
                            minesLayed = 0;
                            lastLay = time.TotalMilliseconds;

                            if (currentXSpeed >= maxXSpeed || currentXSpeed <= minXSpeed)
                                xOffset = -xOffset;

                            currentXSpeed += xOffset;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns the horizontal speed that makes a mine reach the target's X by the time it has
        /// covered the vertical gap. It solves dist = yVel * t + acc * t² / 2 for t. For example,
        /// yVel 2, acc 0.5 and dist 100 give t = (-2 + sqrt(104)) / 0.5 ≈ 16.4, so a 100-unit
        /// horizontal gap needs about 6.1.
        /// </summary>
        public float CalculateXVelocity(Vector3 missilePos)
        {
            float dist = System.Math.Abs(missilePos.Y - position.Y);
            float acc = System.Math.Abs(MineSlayer.Settings.MineAccel);
            float yVel = System.Math.Abs(ySpeed);

            float theta;
            if (acc != 0)
                theta = (-yVel + (float)System.Math.Sqrt(yVel * yVel + 2 * acc * dist)) / acc;
            else
                theta = dist / yVel;

            float xSpeed = (missilePos.X - position.X) / theta;


            // Clamps the magnitude to 20 while keeping the sign: -35 becomes -20.
            if (System.Math.Abs(xSpeed) > 20.0f)
                xSpeed = (xSpeed * 20.0f / (System.Math.Abs(xSpeed)));

            return xSpeed;
        }


    }
}
