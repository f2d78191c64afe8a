/*
 * Checks gameplay rules on the game's own objects: ships, mines, mine layers, the high score
 * table, the bullet shooter, the missile tracker and the level reader. Each test builds objects on
 * a started game and steps them with Update at a fixed sixtieth-of-a-second frame, then asserts on
 * the state that results. The tests read and write static state on MineSlayer, such as Players,
 * MissileTracker, Settings and Level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace MissileDefender.Tests
{
    /// <summary>
    /// The rules the jobs rest on, on the game's own objects, in a game started for one frame.
    /// </summary>
    public class RuleTests : GameRun
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets the game that Started
        /// returns.
        /// </summary>
        MineSlayer game = Started();
        /// <summary>
        /// 10,000,000 ticks divided by 60 truncates to 166,666 ticks, about 16.67 ms, so loop
        /// counts below read as frames at 60 per second.
        /// </summary>
        static readonly TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        [Fact]
        public void MagneticFieldMovesMinesThatHitShipsAndEnemiesAndPowerUpsChangeTheShip()
        {
            PlayerShip ship = new PlayerShip(game, "Content\\Models\\fighter9");
            ship.Create(Vector3.Zero, Vector3.Zero, Vector3.One * 0.5f, 8, 10, 77f, 0);
            ship.InPlay = true;
            ship.Position = Vector3.Zero;
            MineList mines = new MineList(game);

            // A layer that targets ships aims its mine onto the ship, and the mine costs one point.
            MineSlayer.Players[0].playerIndex = PlayerIndex.One;
            MineLayer layer = new MineLayer(game);
            layer.loadSettings(new MineLayerSettings(), 4);
            layer.Position = new Vector3(300, 600, 0);
            Dictionary<int, PlayerShip> ships = new Dictionary<int, PlayerShip> { { 0, ship } };
            // The second call, one second later, adds no mine, so the list holds exactly one.
            layer.layAimedMines(mines, TimeSpan.FromSeconds(10), ships);
            layer.layAimedMines(mines, TimeSpan.FromSeconds(11), ships);
            Assert.Single(mines.enemyMines);
            // The loop ends as soon as the mine leaves the list, and 400 frames caps it. The
            // shield ends at 9, so the hit takes one point.
            for (int i = 0; i < 400 && mines.enemyMines.Count > 0; i++)
            {
                mines.Update(TimeSpan.Zero, frame);
                ship.recieveDamage(mines.enemyMines, 1);
            }
            Assert.Equal(9, ship.shield.Strength);

            // The pull field draws a mine towards the ship and the push field drives it away.
            EnemyMine mine = mines.CreateMine();
            // The mine sits at (100,100) and the ship at the origin, so a pull shows as negative X
            // and Y acceleration and a push as positive.
            mine.Create(Vector3.One, new Vector3(100, 100, 0), Vector3.Zero);
            List<EnemyMine> near = new List<EnemyMine> { mine };
            ship.attractMines(near, 1f, new List<PowerUp>());
            Assert.True(mine.Acceleration.X < 0 && mine.Acceleration.Y < 0 && mine.isMagnetized);
            ship.resistMines(near, 1f, new List<PowerUp>());
            Assert.True(mine.Acceleration.X > 0 && mine.Acceleration.Y > 0);

            // An enemy killed by a magnetized, armed mine raises the multiplier.
            EnemyShip enemy = new EnemyShip(game, new Random(1));
            enemy.Create(new Vector3(0, 500, 0), Vector3.Zero, .5f, 19000, new enemySettings { shieldStrength = 5 }, new MineLayerSettings(), 0, 0);
            enemy.InPlay = true;
            enemy.Position = new Vector3(0, 500, 0);
            // Moves the shield to the enemy's position before the mine is placed on it.
            enemy.shield.Update(TimeSpan.Zero, enemy.Position);
            mine.Create(Vector3.One, enemy.Position, Vector3.Zero);
            // Forty frames, about two thirds of a second, let the mine reach the armed state the
            // heading names before it strikes.
            for (int i = 0; i < 40; i++)
                mine.Update(TimeSpan.Zero, frame);
            // Sets the flag directly rather than running the field again.
            mine.wasMagnetized = true;
            enemy.recieveDamage(near, 5);
            // Damage 5 against shield strength 5 leaves 0, and the kill takes the multiplier to 5.
            Assert.Equal(0, enemy.shield.Strength);
            Assert.Equal(5, MineSlayer.MissileTracker.Multiplier);

            // A weapon power-up raises the weapon; an energy one reverses the field.
            ship.recievePowerUp(new List<PowerUp> { new PowerUp(game, Vector3.One, ship.Position, Vector3.Zero, true) });
            ship.recievePowerUp(new List<PowerUp> { new PowerUp(game, Vector3.One, ship.Position, Vector3.Zero, false) });
            Assert.Equal(1, MineSlayer.Players[0].WeaponLevel);
            Assert.True(MineSlayer.Players[0].FieldPolarity);
        }

        [Fact]
        public void HighScoreListPlacesTiesAboveKeepsBlankNamesAsNamelessAndCountsTheBottom()
        {
            HighScoreList hs = new HighScoreList();
            // The bottom score of 10 still qualifies, and 9 does not.
            Assert.True(hs.IsHighScore(10));
            Assert.False(hs.IsHighScore(9));

            // The new 70 goes in above the existing 70. The blank name is stored as "nameless",
            // the old entry moves to index 4, and the table stays ten long, so 10 drops off.
            hs.PlaceHighScore(70, "");
            Assert.Equal(new[] { 100, 90, 80, 70, 70, 60, 50, 40, 30, 20 }, hs.HighScores);
            Assert.Equal("nameless", hs.Names[3]);
            Assert.Equal("Ninjaz0r ", hs.Names[4]);

            // A score of 5 is below the bottom entry and is not placed.
            hs.PlaceHighScore(5, "Low");
            Assert.DoesNotContain("Low", hs.Names);
        }

        [Fact]
        public void HighScoreListReadsAnEmptyOrMissingFileAsTheDefaultTable()
        {
            Directory.CreateDirectory(SavedScores);
            // SavedScores is joined to the file name directly, so it must end in a separator.
            File.WriteAllText(SavedScores + "Empty.xml", "");

            Assert.Equal(new HighScoreList().HighScores, HighScoreList.Load("Empty.xml").HighScores);
            Assert.Equal(new HighScoreList().Names, HighScoreList.Load("Missing.xml").Names);
            // Loading a missing file also creates it.
            Assert.True(File.Exists(SavedScores + "Missing.xml"));
        }

        [Fact]
        public void MineLayerAimsByTheFallTimeAndClampsTheSidewaysSpeed()
        {
            MineLayer layer = new MineLayer(game);
            layer.loadSettings(new MineLayerSettings { ySpeed = 2 }, 0);
            layer.Position = new Vector3(0, 100, 0);

            float acc = Math.Abs(MineSlayer.Settings.MineAccel);
            // Solves 100 = 2t + acc·t²/2 for the positive root, t = (−2 + √(4 + 2·acc·100)) / acc,
            // the time to fall from y 100 to 0 at start speed 2.
            float fallTime = (-2 + (float)Math.Sqrt(4 + 2 * acc * 100)) / acc;
            // The expected X speed is 100 divided by that time, checked to 3 decimal places.
            Assert.Equal(100 / fallTime, layer.CalculateXVelocity(new Vector3(100, 0, 0)), 3);
            // A target 5000 to the left would need a far higher speed, so the result is held at
            // −20.
            Assert.Equal(-20f, layer.CalculateXVelocity(new Vector3(-5000, 0, 0)));
        }

        [Fact]
        public void BulletShooterWaitsOutItsCooldownAndRefusesWhenItsPoolIsFull()
        {
            BulletShooter gun = new BulletShooter(game, Vector3.Zero, new Vector3(4, 4, 22), 250f);

            // A shot exactly 250 ms after the last one is refused, so the wait must be longer than
            // 250 ms.
            Assert.True(gun.shoot(Vector3.Up, Vector3.Zero, TimeSpan.FromMilliseconds(1000)));
            Assert.False(gun.shoot(Vector3.Up, Vector3.Zero, TimeSpan.FromMilliseconds(1250)));
            // Shots 251 ms apart all succeed, 64 in total, the last at 16,813 ms.
            for (int i = 1; i < 64; i++)
                Assert.True(gun.shoot(Vector3.Up, Vector3.Zero, TimeSpan.FromMilliseconds(1000 + 251 * i)));
            // At 100 s the cooldown has long passed, so the refusal comes from the 64 shots still
            // held.
            Assert.False(gun.shoot(Vector3.Up, Vector3.Zero, TimeSpan.FromSeconds(100)));
        }

        [Fact]
        public void MultiplierCountsMissilesAndMineKillsAndALostMissileResetsIt()
        {
            MissileTracker tracker = MineSlayer.MissileTracker;
            tracker.MineKills = 2;
            // With MineKills set to 2 the multiplier reads 6.
            Assert.Equal(6, tracker.Multiplier);

            MissileModel missile = new MissileModel(game);
            missile.Create(tracker.MissileArray[0].Position, Vector3.Zero, Vector3.One * 3, 8, 14, 12f, 0);
            missile.shield.Strength = 0;
            missile.Update(TimeSpan.Zero, frame);
            // The test model is not one of the tracker's own missiles, so its Alive state is
            // copied into entry 0 by hand.
            tracker.MissileArray[0].Alive = missile.Alive;

            // Losing that one missile drops the multiplier from 6 to 3.
            Assert.Equal(3, tracker.Multiplier);
        }

        [Fact]
        public void ADestroyedMissileExplodesAndLeavesPlayAboutASecondLater()
        {
            MissileModel missile = new MissileModel(game);
            missile.Create(Vector3.Zero, Vector3.Zero, Vector3.One * 3, 8, 14, 12f, 0);
            missile.InPlay = true;
            missile.shield.Strength = 0;

            int frames = 0;
            do
            {
                missile.Update(TimeSpan.Zero, frame);
                frames++;
            } while (missile.InPlay && frames < 600);

            Assert.False(missile.Alive);
            // 55 to 70 frames is about 0.92 to 1.17 s.
            Assert.InRange(frames, 55, 70);
        }

        [Fact]
        public void EnemyLevelReadsTheLevelFilesInNameOrder()
        {
            GameScreen screen = new GameScreen(game);
            EnemyLevel level = new EnemyLevel(game, screen);

            // The first stage has 7 enemies and no power-ups, and the second has 4 enemies and a
            // weapon power-up. A third call returns false.
            Assert.True(level.NextStage());
            Assert.Equal(7, level.EnemyCount);
            Assert.Empty(level.powerUps);
            Assert.True(level.NextStage());
            Assert.Equal(4, level.EnemyCount);
            Assert.True(level.powerUps[0].PowerUpType);
            Assert.False(level.NextStage());

            // At level 4, the third stage has at least one created enemy that never leaves.
            MineSlayer.Level = 4;
            level = new EnemyLevel(game, screen);
            level.NextStage();
            level.NextStage();
            level.NextStage();
            Assert.Contains(level.enemyArray, e => e.Created && e.NeverLeaves);
        }
    }
}
