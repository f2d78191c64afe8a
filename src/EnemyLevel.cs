/*
 * Builds and runs one level of enemies from content files. The constructor reads mine-layer and
 * enemy settings into name-keyed dictionaries, then parses the chosen level XML into per-stage
 * wave lists, 36-cell grids and one power-up name per stage. Each NextStage call turns the next
 * stage into ships by configuring entries of a fixed pool of 256 EnemyShip objects, and may add a
 * power-up. Update and Render drive the pool and the power-ups each frame, and defeated reports
 * when no created ship is still alive or in play. The pool index only advances, so ships from
 * earlier stages keep their pool entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework;

namespace MissileDefender
{
    class EnemyLevel
    {
        /// <summary>
        /// Grid cells per stage: 9 columns (colXPositions) by 4 rows (rowYPositions), addressed row
        /// by row as cell index / 9 and cell index % 9.
        /// </summary>
        const int EnemiesPerStage = 36; //9 x 4
        /// <summary>
        /// Size of the ship pool. Every wave ship and grid ship of every stage takes its own entry,
        /// because currentEnemyIndex is never rewound, so a level that needs more than 256 ships
        /// throws IndexOutOfRangeException.
        /// </summary>
        const int MaxEnemiesPerLevel = 256;
        /// <summary>
        /// Also caps the stages in a level file, since powerUpList holds one entry per stage; an
        /// eleventh stage throws in the constructor.
        /// </summary>
        const int MaxPowerUpsPerLevel = 10;

        /// <summary>
        /// Fractions of GameplayHeight for the four grid rows, top row first; NextStage scales them
        /// and adds 500.
        /// </summary>
        static float[] rowYPositions = new float[] { .95f, .55f, .30f, .0f };
        /// <summary>
        /// Fractions of GameplayWidth for the nine grid columns, from -1 to 1; NextStage scales
        /// them and subtracts 100.
        /// </summary>
        static float[] colXPositions = new float[] { -1.0f, -.75f, -.50f, -.25f, .00f, .25f, .50f, .75f, 1.0f };

        /// <summary>
        /// One grid cell: the enemy settings name, where "0" or empty means no ship, and the start
        /// delay passed to Create.
        /// </summary>
        struct enemySlot
        {
            public string name;
            public int delay;
        }

        /// <summary>
        /// One wave from the level file: numShips ships of one type that share a start offset,
        /// motion type and speed, staggered by subDelay.
        /// </summary>
        struct enemyWave
        {
            public string name;
            public int numShips;
            public int motion;
            public int delay;
            public int subDelay;
            public Vector2 offset;
            public float speed;
        }

        class EnemyWaveList : List<enemyWave>
        {

        }

        System.Random rand;

        Dictionary<string, MineLayerSettings> mineLayerList;
        Dictionary<string, enemySettings> enemyList;
        Game game;

        public int currentStage;
        int numStages;

        /// <summary>
        /// One 36-cell grid per stage, filled by the constructor and consumed in order by
        /// NextStage.
        /// </summary>
        enemySlot[][] stageList = new enemySlot[EnemiesPerStage][];

        List<EnemyWaveList> enemyWaves = new List<EnemyWaveList>();

        string[] powerUpList = new string[MaxPowerUpsPerLevel];
        public List<PowerUp> powerUps;

        /// <summary>
        /// Reusable ship pool created once in the constructor; Update only touches entries whose
        /// Created flag is set.
        /// </summary>
        public EnemyShip[] enemyArray = new EnemyShip[MaxEnemiesPerLevel];

        /// <summary>
        /// Counts only the occupied grid cells of the latest stage, not wave ships; NextStage
        /// zeroes it first.
        /// </summary>
        int enemyCount = 0;
        public int EnemyCount { get { return enemyCount; } }

        int currentEnemyIndex = 0;
        
        public EnemyLevel(Game g, GameScreen gs)
        {
            rand = new System.Random();

            // All pool ships are built up front, share one Random, and report explosions through
            // the screen's AddShipExplosion.
            for (int i = 0; i < MaxEnemiesPerLevel; i++)
            {
                enemyArray[i] = new EnemyShip(g, rand);
                enemyArray[i].ExplosionCallBack = gs.AddShipExplosion;
                
            }

            mineLayerList = new Dictionary<string, MineLayerSettings>();
            enemyList = new Dictionary<string, enemySettings>();
            powerUps = new List<PowerUp>();

            string[] mineFiles = Directory.GetFiles("Content/Mines");
            string[] enemyFiles = Directory.GetFiles("Content/Enemies");
            string[] levelFiles;
            // A second player with an assigned controller switches loading to the Levels2 folder.
            if (MineSlayer.Players[1].playerIndex.HasValue)
                levelFiles = Directory.GetFiles("Content/Levels2");
            else
                levelFiles = Directory.GetFiles("Content/Levels");

            // Names must be unique across files, because Dictionary.Add throws ArgumentException
            // on a repeated Name.
            foreach(string file in mineFiles)
            {
                MineLayerSettings ms = MineLayerSettings.Load(file);
                mineLayerList.Add(ms.Name, ms);
                
            }


            foreach (string file in enemyFiles)
            {
                enemySettings es = enemySettings.Load(file);
                enemyList.Add(es.Name, es);

                
            }

            
            
            XmlDocument doc = new XmlDocument();
            // MineSlayer.Level indexes the level files sorted by name.
            Array.Sort(levelFiles, StringComparer.Ordinal);
            // MineSlayer.Level must be a valid index into the sorted list, or
            // IndexOutOfRangeException is thrown.
            doc.Load(levelFiles[MineSlayer.Level]);

            XmlNodeList stages = doc.GetElementsByTagName("stage" );

            
            
            int stageIndex = 0;   
            foreach(XmlNode stage in stages) 
            {
                // GetElementsByTagName searches all descendants, so the number of EnemyWave
                // elements sets how many waves are read.
                XmlNodeList wave = ((XmlElement)stage).GetElementsByTagName("EnemyWave");

                EnemyWaveList enemyWave = new EnemyWaveList();

                int waveIndex = 0;
                foreach (XmlNode shipWave in wave)
                {

                    enemyWave es = new enemyWave();

                    // Each wave field is read by its position waveIndex among all tags of that name
                    // in the stage, so every EnemyWave needs each tag once and in the same order.
                    es.name = ((XmlElement)stage).GetElementsByTagName("ShipType")[waveIndex].InnerText;
                    // A missing tag makes the XmlNodeList indexer return null, and the InnerText
                    // access then throws. Convert throws FormatException on non-numeric text.
                    es.motion = Convert.ToInt32(((XmlElement)stage).GetElementsByTagName("Motion")[waveIndex].InnerText);
                    es.numShips = Convert.ToInt32(((XmlElement)stage).GetElementsByTagName("NumShips")[waveIndex].InnerText);
                    es.delay = Convert.ToInt32(((XmlElement)stage).GetElementsByTagName("WaveDelay")[waveIndex].InnerText);
                    es.subDelay = Convert.ToInt32(((XmlElement)stage).GetElementsByTagName("SubDelay")[waveIndex].InnerText);
                    es.offset = new Vector2();
                    // Floats are parsed with the invariant culture, so a decimal point reads the
                    // same under any system locale.
                    es.offset.X = Convert.ToSingle(((XmlElement)stage).GetElementsByTagName("OffsetX")[waveIndex].InnerText,
                        System.Globalization.CultureInfo.InvariantCulture);
                    es.offset.Y = Convert.ToSingle(((XmlElement)stage).GetElementsByTagName("OffsetY")[waveIndex].InnerText,
                        System.Globalization.CultureInfo.InvariantCulture);
                    es.speed = Convert.ToSingle(((XmlElement)stage).GetElementsByTagName("Speed")[waveIndex].InnerText,
                        System.Globalization.CultureInfo.InvariantCulture);

                    enemyWave.Add(es);

                    waveIndex++;
                }

                enemyWaves.Add(enemyWave);

                stageList[stageIndex] = new enemySlot[EnemiesPerStage];

                XmlElement newStage = (XmlElement)stage;

                // Only the first PowerUp tag in a stage counts, and a stage with none throws.
                powerUpList[stageIndex] = newStage.GetElementsByTagName("PowerUp")[0].InnerText;

                // The stage must contain at least 36 Col and 36 Delay tags; the i-th tag of each
                // kind fills cell i.
                for (int i = 0; i < EnemiesPerStage; i++)
                {
                    stageList[stageIndex][i].name = newStage.GetElementsByTagName("Col")[i].InnerText;
                    stageList[stageIndex][i].delay = Convert.ToInt32(newStage.GetElementsByTagName("Delay")[i].InnerText);
                }
                

                stageIndex++;
            }

            numStages = stageIndex;
            currentStage = 0;

            game = g;
        }

        /// <summary>
        /// Spawns the next stage and advances currentStage. Once every stage has been used, it
        /// returns false without spawning anything and leaves enemyCount at 0.
        /// </summary>
        public bool NextStage()
        {
            int index = 0;

            enemyCount = 0;

            if (currentStage < numStages)
            {
                //create power ups
                if (powerUpList[currentStage] != "" && powerUpList[currentStage] != null && powerUpList[currentStage] != "0")
                {
                    if (powerUpList[currentStage] == "Weapon")
                        powerUps.Add(new PowerUp(game, Vector3.One * 2.5f, new Vector3(0, 1200, 0), Vector3.Down * 3, true));
                    else
                        powerUps.Add(new PowerUp(game, Vector3.One * 2.5f, new Vector3(0, 1200, 0), Vector3.Down * 3, false));
                }

                foreach (enemyWave wave in enemyWaves[currentStage])
                {
                    // Ships in a wave start staggered: with WaveDelay 100 and SubDelay 20, ship i
                    // = 2 gets a delay of 100 + 20 * 2 = 140.
                    for (int i = 0; i < wave.numShips; i++)
                    {
                        // An unknown ship type or mine layer name throws KeyNotFoundException.
                        // EnemyType and MotionType are set on the fetched settings before each
                        // Create.
                        enemySettings es = enemyList[wave.name];
                        es.EnemyType = EnemyType.New;
                        es.MotionType = (EnemyMotionType)wave.motion;

                        enemyArray[currentEnemyIndex].Create(new Vector3(wave.offset.X, wave.offset.Y, 0),
                                                             new Vector3(MathHelper.PiOver2, 0, MathHelper.Pi),
                                                             .5f,
                                                             1900 * 10,
                                                             es,
                                                             mineLayerList[es.mineLayerType],
                                                             wave.delay + (wave.subDelay * i),
                                                             wave.speed);
                        // Wave ships get a fixed green shield colour; the grid ships below take
                        // shieldColor from their settings.
                        enemyArray[currentEnemyIndex].setColors(es.modelColor, Color.Green,
                                                                new Color(es.engineColor), new Color(es.mineColor));

                        currentEnemyIndex++;
                    }
                }

                foreach (enemySlot slot in stageList[currentStage])
                {
                    // Cells named "0" or empty spawn nothing, but index still advances past them.
                    if (slot.name != "0" && slot.name != "")
                    {
                        enemyCount++;

                       

                        enemySettings es = enemyList[slot.name];
                        es.EnemyType = EnemyType.Original;

                        // Because index counts every cell, each ship keeps its grid place: index
                        // 20 gives column 20 % 9 = 2 (x -0.5) and row 20 / 9 = 2 (y 0.30).
                        enemyArray[currentEnemyIndex].Create(new Vector3(colXPositions[index % 9] * MineSlayer.Settings.GameplayWidth - 100,
                                                                        rowYPositions[index / 9] * MineSlayer.Settings.GameplayHeight + 500, 0),
                                                             new Vector3(MathHelper.PiOver2, 0, MathHelper.Pi),
                                                             .5f,
                                                             1900 * 10,
                                                             es,
                                                             mineLayerList[es.mineLayerType],
                                                             slot.delay,
                                                             0);


                        enemyArray[currentEnemyIndex].setColors(es.modelColor, new Color(es.shieldColor),
                                                                new Color(es.engineColor), new Color(es.mineColor));
                        // Names containing "Boss" or "FatYellow" get NeverLeaves set.
                        if (slot.name == "BigBoss" || slot.name.Contains("FatYellow") || slot.name.Contains("Boss"))
                            enemyArray[currentEnemyIndex].NeverLeaves = true;

                        currentEnemyIndex++;
                    }

                    index++;
                }

                

                currentStage++;
                return true;
            }



            return false;
        }

        /// <summary>
        /// Resets every pool ship; currentStage, currentEnemyIndex and powerUps keep their values.
        /// </summary>
        public void  reset()
        {
            foreach (EnemyShip e in enemyArray)
            {
                e.reset();
            }
        }

        public void Update(TimeSpan time, TimeSpan elapsedTime, MineList enemyMines, Dictionary<int, PlayerShip> playerShips)
        {
            foreach (EnemyShip e in enemyArray)
            {
                if (e.Created)
                    e.Update(time, elapsedTime, enemyMines, playerShips);
            }

            // Power-ups that leave play are removed right after their update; i-- keeps the one
            // that moves into the freed slot from being skipped.
            for (int i = 0; i < powerUps.Count; i++)
            {
                powerUps[i].Update(time, elapsedTime);

                if (!powerUps[i].InPlay)
                    powerUps.RemoveAt(i--);
            }
        }

        public void Render()
        {
            // Render is called on all 256 pool entries whether or not Created is set, unlike
            // Update.
            foreach (EnemyShip e in enemyArray)
            {
                e.Render();
            }

            foreach (PowerUp pu in powerUps)
            {
                pu.Draw();
            }
        }

        /// <summary>
        /// True when no created ship is Alive or InPlay, which includes the case where no ship has
        /// been created yet; power-ups are not checked.
        /// </summary>
        public bool defeated()
        {
            foreach (EnemyShip e in enemyArray)
            {
                if (e.Created)
                {
                    if (e.Alive || e.InPlay)
                        return false;
                }
            }

            return true;
        }


    }
}
