/*
 * An enemy ship is built once with its models, loaded motion curves, four engines, a shield and a
 * mine layer, and Create sets it up again from an enemySettings record each time it appears. Each
 * Update tints the model red after shield damage, carries the engines, shield and mine layer along
 * with the ship, and steers it by one of two schemes. Original ships slide sideways or circle and
 * climb away once out of bounds, and new ships follow position and rotation curves offset by their
 * spawn point. Both schemes lay aimed mines while in play, and a shield at zero kills the ship and
 * scores for the first player. rollToPos plays the original entry curves and Render draws the
 * tinted, fogged model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MissileDefender
{
    class EnemyShip : ModelItem
    {
        // Announce Enemy Type
        public EnemyType EType
        {
            get { return eType; }
            set { eType = value; }
        }
        private EnemyType eType = EnemyType.Original;

        #region Original Enemy Type Variables
        /// <summary>
        /// Lays aimed mines; Update keeps it a fixed distance below the ship, and Create reloads
        /// its settings for each appearance.
        /// </summary>
        MineLayer missileKiller = null;

        /// <summary>
        /// Overwritten by Create from the enemy settings; multiplied by the missile tracker's
        /// multiplier when the ship is destroyed.
        /// </summary>
        public int scorePoints = 1;

        /// <summary>
        /// EnteredScene latches true the first frame inPlay rises, using previousInPlay as last
        /// frame's value; LeavingScene makes an original ship climb away.
        /// </summary>
        public bool Created = false, LeavingScene = false, EnteredScene = false, previousInPlay = false;

        /// <summary>
        /// Random phase in [0, 1) from the constructor, so ships bob and circle out of step with
        /// one another.
        /// </summary>
        double offset;

        List<Engine> engines = new List<Engine>();
        /// <summary>
        /// Offsets of the engines in the ship's model space, scaled by scale times 200 when passed
        /// to each engine; cleared and refilled on every Create.
        /// </summary>
        List<Vector3> engineOffsets = new List<Vector3>();
        
        /// <summary>
        /// Divisor of elapsed milliseconds in MoveCircle, set to 400 by Create, so one loop takes
        /// about 2π × 400 ≈ 2513 ms.
        /// </summary>
        int circleInterval;

        #region New Enemy Type Variables
        bool finishedCurveMovement = false;
        /// <summary>
        /// When set, an original ship circles in place instead of sliding left or right.
        /// </summary>
        public bool NeverLeaves = false;
        /// <summary>
        /// Spawn X and Y added to the new-type X and Y curve values; Z curves are used without an
        /// offset.
        /// </summary>
        Vector2 curveOffset = new Vector2();
        /// <summary>
        /// Multiplier on elapsed curve time: 2 plays a path twice as fast, 0.5 at half speed.
        /// </summary>
        float curveSpeed = 1;
        #endregion
        
        #region Curve Types
        Curve yEntry;
        Curve zEntry;
        Curve rollEntry;
        #endregion

        #region New Enemy Curves
        /// <summary>
        /// Curves active for the current new-type ship, pointing at one of the shared sets below; a
        /// null curve leaves that axis to its fallback in Update.
        /// </summary>
        Curve xPosCurve;
        Curve yPosCurve;
        Curve zPosCurve;
        Curve xRotCurve;
        Curve yRotCurve;
        Curve zRotCurve;
        #endregion
        #endregion

        /// <summary>
        /// Indexed by EnemyModelType; Create picks the model for each appearance from this array.
        /// </summary>
        Model[] models = new Model[6];
        int initialTarget;

        GraphicsDevice graphics;

        int previousShieldStrength;

        /// <summary>
        /// Milliseconds since the shield last dropped; the large start value keeps a fresh ship
        /// from flashing.
        /// </summary>
        int timeSinceLastDamage = 99999999;
        /// <summary>
        /// Length in milliseconds of the red tint after damage.
        /// </summary>
        int damageDisplayTime = 250;
        double currentTime = 0;
        /// <summary>
        /// Colour used for emissive, diffuse and specular lighting in Render, blended from red back
        /// to modelColor after a hit.
        /// </summary>
        Vector3 drawColor;

        #region Original Curve Positions
        /// <summary>
        /// Entry keys are placed in milliseconds: the ship rises from 6 gameplay heights below to
        /// -100 by 4000 ms and to 0 at 6000 ms. rollToPos adds initialYPos to these values.
        /// </summary>
        CurveKey yEntry1 = new CurveKey(0, -6 * MineSlayer.Settings.GameplayHeight);
        CurveKey yEntry2 = new CurveKey(4000, -100);
        CurveKey yEntry3 = new CurveKey(6000, 0);

        /// <summary>
        /// Depth runs from -2000 to -1000 and then to 0 over the same 6000 ms.
        /// </summary>
        CurveKey zEntry1 = new CurveKey(0, -2000);
        CurveKey zEntry2 = new CurveKey(4000, -1000);
        CurveKey zEntry3 = new CurveKey(6000, 0);

        CurveKey rollEntry1 = new CurveKey(0, 0);
        CurveKey rollEntry2 = new CurveKey(4000, 0);
        /// <summary>
        /// The rotation stays flat until 4000 ms, then turns through 6π, three full turns, by 6000
        /// ms.
        /// </summary>
        CurveKey rollEntry3 = new CurveKey(6000, (float)Math.PI * 6);

        #endregion

        // New enemy type curves loaded from XNB files

        #region New Enemy Curves
        private Curve xPosCurveFlip;
        private Curve yPosCurveFlip;
        private Curve zPosCurveFlip;
        private Curve yRotCurveFlip;

        private Curve xPosCurveUTurnRight;
        private Curve yPosCurveUTurnRight;
        private Curve zRotCurveUTurnRight;

        private Curve xPosCurveUTurnLeft;
        private Curve yPosCurveUTurnLeft;
        private Curve zRotCurveUTurnLeft;
        #endregion

        public EnemyShip(Game g, Random rand)
            : base(g)
        {

            models[(int)EnemyModelType.Fighter] = MineSlayer.ContentManager.Load<Model>(@"Content\Models\FighterM2");
            models[(int)EnemyModelType.Cruiser] = MineSlayer.ContentManager.Load<Model>(@"Content\Models\GShip3");
            // Cruiser and GFighter1 share the same mesh and differ only in their engine layout in
            // Create.
            models[(int)EnemyModelType.GFighter1] = MineSlayer.ContentManager.Load<Model>(@"Content\Models\GShip3");
            models[(int)EnemyModelType.Enemy] = MineSlayer.ContentManager.Load<Model>(@"Content\Models\enemy");
            models[(int)EnemyModelType.Boss] = MineSlayer.ContentManager.Load<Model>(@"Content\Models\FighterM5");
            models[(int)EnemyModelType.NewBoss] = MineSlayer.ContentManager.Load<Model>(@"Content\Models\FinalBoss");

            // New Enemy Types XNB Files Loaded HERE
            xPosCurveFlip = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\xCurveflip");
            // ContentManager hands back the same instance for a given asset, so every ship shares
            // these curve objects; they are only read through Evaluate and Keys.
            yPosCurveFlip = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\yCurveflip");
            zPosCurveFlip = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\zCurveflip");
            yRotCurveFlip = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\yRotCurveflip");

            xPosCurveUTurnRight = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\xCurveuright");
            yPosCurveUTurnRight = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\yCurveuright");
            zRotCurveUTurnRight = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\zRotCurveuright");

            xPosCurveUTurnLeft = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\xCurveuleft");
            yPosCurveUTurnLeft = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\yCurveuleft");
            zRotCurveUTurnLeft = MineSlayer.ContentManager.Load<Curve>(@"Content\Curves\zRotCurveuleft");

            missileKiller = new MineLayer(g);

            #region original enemy types
            // Start out empty; Create refills them for original-type ships.
            yEntry = new Curve();
            zEntry = new Curve();
            rollEntry = new Curve();
            #endregion

            shield = new Shield(game);
            // A ship only gets real strength from Create, so an uncreated ship starts at zero.
            shield.Strength = 0;
            
            offset = rand.NextDouble();
            IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
            graphics = graphicsService.GraphicsDevice;

            // Four engines cover the largest layout, the Fighter's; other models put only the
            // first two, three or one of them into use.
            engines.Add(new Engine(game));
            engines.Add(new Engine(game));
            engines.Add(new Engine(game));
            engines.Add(new Engine(game));
        }

        public void Create(Vector3 pos, Vector3 rotation, float moveSpeed, float shieldSize, enemySettings enemyType, MineLayerSettings mineLayerType, double dT, float curveSpeed)
        {
            // Uniform scale from the settings; engine sizes below are this times 200 times a
            // per-model shape, so a size of 0.01 gives a Fighter engine of 1.6 × 20 × 1.6.
            Vector3 size = Vector3.One * enemyType.size;
            scorePoints = enemyType.scorePoints;
            initialTarget = enemyType.initialTarget;
            
            initialYPos = pos.Y;
            myModel = models[(int)enemyType.Model];

            // A ship created again starts with no offsets and no engines from its last appearance.
            engineOffsets.Clear();
            // All engines are taken out of play first, so a model with fewer engines does not keep
            // ones left over from an earlier appearance.
            foreach (Engine e in engines)
                e.InPlay = false;

            // Each model block adds its offsets in the same order as it creates engines, so
            // engines[i] pairs with engineOffsets[i]. Models not listed here get no engines.
            if (enemyType.Model == EnemyModelType.Cruiser)
            {
                engineOffsets.Add(new Vector3(19.5f, -85, 12.5f));
                engineOffsets.Add(new Vector3(-19.5f, -85, 12.5f));

                engines[0].Create(new Vector3(1, 8, 1) * size * 200, initialPosition + engineOffsets[0]);
                engines[1].Create(new Vector3(1, 8, 1) * size * 200, initialPosition + engineOffsets[1]);

            }

            if (enemyType.Model == EnemyModelType.GFighter1 || enemyType.Model == EnemyModelType.GFighter2)
            {
                engineOffsets.Add(new Vector3(0, -85, 0));

                engines[0].Create(new Vector3(3, 14, 3) * size * 200, initialPosition + engineOffsets[0]);
            }

            if (enemyType.Model == EnemyModelType.Fighter)
            {
                engineOffsets.Add(new Vector3(24.5f, -25, 12));
                engineOffsets.Add(new Vector3(-1.5f, -25, 12));
                engineOffsets.Add(new Vector3(32.5f, -45, 14));
                engineOffsets.Add(new Vector3(-9.5f, -45, 14));

                engines[0].Create(new Vector3(.8f, 10, .8f) * size * 200, initialPosition + engineOffsets[0]);
                engines[1].Create(new Vector3(.8f, 10, .8f) * size * 200, initialPosition + engineOffsets[1]);
                engines[2].Create(new Vector3(.8f, 8, .8f) * size * 200, initialPosition + engineOffsets[2]);
                engines[3].Create(new Vector3(.8f, 8, .8f) * size * 200, initialPosition + engineOffsets[3]);

            }

            if (enemyType.Model == EnemyModelType.Boss)
            {
                engineOffsets.Add(new Vector3(42, -215, -52));
                engineOffsets.Add(new Vector3(-41, -215, -52));
                engineOffsets.Add(new Vector3(0, -215, -15));

                engines[0].Create(new Vector3(3.5f, 12, 3.5f) * size * 200, initialPosition + engineOffsets[0]);
                engines[1].Create(new Vector3(3.5f, 12, 3.5f) * size * 200, initialPosition + engineOffsets[1]);
                engines[2].Create(new Vector3(1.8f, 16f, 1.8f) * size * 200, initialPosition + engineOffsets[2]);

            }

            foreach (Engine e in engines)
            {
                // Every engine gets the same parent position, including ones left out of play this
                // time.
                e.parentPosition = new Vector3(-999999, 0, 0);
            }

            eType = enemyType.EnemyType;

            // New-type ships take their motion from curves; any other type gets the original entry
            // curves.
            if (eType == EnemyType.New)
            {
                // Create Enemy Depending On its Motion Type
                xPosCurve = yPosCurve = zPosCurve = xRotCurve = yRotCurve = zRotCurve = null;
                // Each motion type fills only the axes it drives: Flip sets X, Y and Z position
                // and Y rotation, while the U-turns set X and Y position and Z rotation. X
                // rotation stays null, so pitch comes from the direction of motion.
                if (enemyType.MotionType == EnemyMotionType.Flip)
                {
                    xPosCurve = xPosCurveFlip;
                    yPosCurve = yPosCurveFlip;
                    zPosCurve = zPosCurveFlip;
                    yRotCurve = yRotCurveFlip;

                }
                if (enemyType.MotionType == EnemyMotionType.UTurnRight)
                {
                    xPosCurve = xPosCurveUTurnRight;
                    yPosCurve = yPosCurveUTurnRight;
                    zRotCurve = zRotCurveUTurnRight;

                }
                if (enemyType.MotionType == EnemyMotionType.UTurnLeft)
                {
                    xPosCurve = xPosCurveUTurnLeft;
                    yPosCurve = yPosCurveUTurnLeft;
                    zRotCurve = zRotCurveUTurnLeft;
                }

                // The spawn point goes into curveOffset, so the starting position here is not the
                // spawn point.
                initialPosition = new Vector3(-100000000, 0, 0);

                curveOffset.X = pos.X;
                curveOffset.Y = pos.Y;

                this.curveSpeed = curveSpeed; // Store the curve speed

            }
            else
            {
                // The entry curves are made afresh, so a ship created again holds three keys each.
                yEntry = new Curve();
                zEntry = new Curve();
                rollEntry = new Curve();
                yEntry.Keys.Add(yEntry1);
                yEntry.Keys.Add(yEntry2);
                yEntry.Keys.Add(yEntry3);

                zEntry.Keys.Add(zEntry1);
                zEntry.Keys.Add(zEntry2);
                zEntry.Keys.Add(zEntry3);

                rollEntry.Keys.Add(rollEntry1);
                rollEntry.Keys.Add(rollEntry2);
                rollEntry.Keys.Add(rollEntry3);

                // Starts the ship where the entry curves begin: Y at spawn Y minus 6 gameplay
                // heights and Z at -2000, the values of the first keys plus initialYPos.
                initialPosition = new Vector3(pos.X, pos.Y - 6 * MineSlayer.Settings.GameplayHeight, -2000);
            }

            Create(initialPosition, rotation, size, moveSpeed, enemyType.shieldStrength, shieldSize);

            // A model with a very thin Z extent gets a shield at twice the relative size, 1.2
            // rather than 0.6 of the ship's size.
            if(size.Z > 0.01f)
                shield.Create(size * .6f, initialPosition, shieldSize);
            else
                shield.Create(size * 1.2f, initialPosition, shieldSize);

            shield.Strength = enemyType.shieldStrength;
            shield.MaxStrength = enemyType.shieldStrength;

            // Matching the previous strength to the full strength means the first Update sees no
            // drop and does not flash.
            previousShieldStrength = shield.Strength;

            delayTime = dT;
            circleInterval = 400;

            // The mine layer is reconfigured for each appearance with the settings' initial
            // target.
            missileKiller.loadSettings(mineLayerType, initialTarget);

            Created = true;

        }

        public void setColors(Vector3 mColor, Color sColor, Color eColor, Color wColor)
        {
            // The weapon colour goes to the mine layer, and one engine colour goes to all four
            // engines.
            missileKiller.Color = wColor;
            foreach (Engine e in engines)
            {
                e.Color = eColor;
            }
            base.setColors(mColor, sColor);
        }


        public void Update(TimeSpan time, TimeSpan elapsedTime, MineList enemyMines, Dictionary<int, PlayerShip> playerShips)
        {
            // Rising-edge detection: previousInPlay holds last frame's value, and EnteredScene
            // stays true once set, which arms the off-screen check further down.
            if (inPlay && !previousInPlay)
                EnteredScene = true;

            previousInPlay = inPlay;


            // Damage is spotted by comparing against the previous frame's strength; hits applied
            // by recieveDamage at the end of this Update are seen on the next one.
            if (shield.Strength < previousShieldStrength)
            {
                timeSinceLastDamage = 0;
            }

            if (timeSinceLastDamage < damageDisplayTime)
            {
                // The blend amount is elapsed / 250 + 0.1, so at 0 ms the colour is 90% red, at
                // 125 ms it is 60% model colour, and past 225 ms the amount goes beyond 1.
                drawColor = Vector3.Lerp(Vector3.Right, modelColor,((float)timeSinceLastDamage / damageDisplayTime + .1f));
                timeSinceLastDamage += (int)elapsedTime.TotalMilliseconds;
            }
            else
            {
                drawColor = modelColor;
            }

            previousShieldStrength = shield.Strength;

            if (alive)
            {
                int count = 0;
                // count advances only for engines in play, so the Nth engine in play gets the Nth
                // offset.
                foreach (Engine e in engines)
                {
                    if (e.InPlay)
                    {
                        e.Update(time, position, engineOffsets[count] * scale * 200, rotation);
                        count++;
                    }

                }

                shield.Update(elapsedTime, position);
                // Hangs the mine layer below the ship in proportion to its Y scale: at scale.Y
                // 0.02 it sits 250 units lower.
                missileKiller.Position = position - new Vector3(0, scale.Y * 12500, 0);

                if (eType == EnemyType.Original)
                {
                    if (inPlay)
                    {
                        if (NeverLeaves == true)
                            MoveCircle(time);
                        else
                        {
                            // A ship on the right half keeps heading right and one on the left
                            // heads left, so each flies out the nearer side.
                            if (position.X > 0)
                                MoveRight(time);
                            else
                                MoveLeft(time);
                        }

                        // Cease missile launching if there are no surviving Missiles on the battlefield
                        if (MineSlayer.MissileTracker.SurvivorCount > 0)
                            // ENEMY MINES LAYED HERE!
                            missileKiller.layAimedMines(enemyMines, time, playerShips);
                    }
                    else if (LeavingScene)
                    {
                        ExitSceneGracefully(time);
                    }
                }

                else if (eType == EnemyType.New)
                {
                    // A zero startTime means the curve has not started yet; the first frame sets
                    // it to now plus the delay. Example: delay 2000 at 10000 ms gives 12000, and
                    // at 13000 ms with curveSpeed 1.5 currentTime is 1500.
                    if (startTime == 0)
                        startTime = time.TotalMilliseconds + delayTime;
                    
                    currentTime = time.TotalMilliseconds - startTime;
                    currentTime *= curveSpeed; // speed up / slow down of enemy ship flight 

                    // During the delay currentTime is negative and the ship is not moved; Render
                    // also hides it then.
                    if (currentTime > 0)
                    {
                        float oldZPosition = position.Z; // set temp var to position.Z before changed below
                        float oldYPosition = position.Y; // // set temp var to position.Y before changed below

                        if(xPosCurve != null)
                            position.X = xPosCurve.Evaluate((float)currentTime) + curveOffset.X;
                        if(yPosCurve != null)
                            position.Y = yPosCurve.Evaluate((float)currentTime) + curveOffset.Y;
                        if (zPosCurve != null)
                            position.Z = zPosCurve.Evaluate((float)currentTime);
                        else
                            position.Z = 0;

                        // The rotation curves hold degrees and are converted to radians before
                        // clamping.
                        if (zRotCurve != null)
                            rotation.Z = (float)AngleHelper.ClampAngle(zRotCurve.Evaluate((float)currentTime) * (float)Math.PI / 180);

                        if (xRotCurve != null)
                            rotation.X = (float)AngleHelper.ClampAngle(xRotCurve.Evaluate((float)currentTime) * (float)Math.PI / 180);
                        else{
                            // yDiff holds this frame's change in Z and zDiff the change in Y;
                            // pitch follows the direction the ship is moving in the Y-Z plane.
                            float yDiff = position.Z - oldZPosition;
                            float zDiff = position.Y - oldYPosition;

                            if(yDiff == 0) // don't divide by 0
                                rotation.X = 0;
                            else
                            {
                                rotation.X = (float)-AngleHelper.GetAngle(new Vector2(zDiff, yDiff));
                            }

                        }
                        if (yRotCurve != null)
                            rotation.Y = (float)AngleHelper.ClampAngle(yRotCurve.Evaluate((float)currentTime) * (float)Math.PI / 180);
                    }

                    // The path ends at the last X key, so the ship dies when currentTime passes
                    // that key's position.
                    if ((float)currentTime > xPosCurve.Keys[xPosCurve.Keys.Count - 1].Position)
                    {
                        alive = false;
                    }

                    // Added enemy removal from screen since behind camera too.
                    inPlay = !(position.Y < -MineSlayer.Settings.GameplayHeight) &&
                             !(position.Y > MineSlayer.Settings.GameplayHeight + 800) &&
                             !(position.X < -MineSlayer.Settings.GameplayWidth - 200) &&
                             !(position.X > MineSlayer.Settings.GameplayWidth + 200) &&
                             !(position.Z > 125) && !(position.Z < -125);

                    // Cease missile launching if there are no surviving Missiles on the battlefield
                    if (inPlay && MineSlayer.MissileTracker.SurvivorCount > 0)
                        // ENEMY MINES LAYED HERE!
                        missileKiller.layAimedMines(enemyMines, time, playerShips);
                }
                
                // If shield is down, Enemy Death; Plus Score Multiplier
                if (shield.Strength <= 0)
                {
                    // Setting alive false keeps this block from running again, so the sound and
                    // score happen once; for example 3 points at a multiplier of 2 adds 6.
                    alive = false;
                    Sound.Play("explosion");
                    MineSlayer.Players[0].ScoreCount += scorePoints * MineSlayer.MissileTracker.Multiplier;
                }

                // Remove Enemy Ship Wayyyyyyyyyyyyyyyyyyyyyyyyyyy Off Screen
                if ((EnteredScene == true) &&
                    (position.Y < -MineSlayer.Settings.GameplayHeight ||
                     position.Y > MineSlayer.Settings.GameplayHeight + 800 ||
                     position.X < -MineSlayer.Settings.GameplayWidth - 200 ||
                     position.X > MineSlayer.Settings.GameplayWidth + 200))
                {
                    inPlay = false;
                    // For original ships this switches Update to ExitSceneGracefully on the
                    // following frames.
                    LeavingScene = true;
                }

            }

            // These run even for dead ships; recieveDamage returns at once for them, while Explode
            // keeps running.
            recieveDamage(enemyMines.enemyMines, 5);
            Explode(elapsedTime);
        }

        public override void recieveDamage(List<EnemyMine> mineList, int damage)
        {
            // Only a live ship in play can be hurt, and only by magnetized, armed mines in play
            // inside its shield volume.
            if (!alive || !inPlay)
                return;

            foreach (EnemyMine m in mineList)
            {
                // Magnetized Mines damage the Enemy Ship's shield
                if (m.wasMagnetized && inPlay && alive && m.InPlay && m.IsArmed &&
                    shield.info.Contains(m.Position) == ContainmentType.Contains)
                {
                    shield.PreviousStrength = shield.Strength;
                    shield.Strength -= damage;
                    // A mine kill is counted once, when this mine takes the shield to zero or below.
                    if (shield.Strength <= 0 && shield.PreviousStrength > 0)
                        MineSlayer.MissileTracker.MineKills += 1; // HERE: Mine bumps into shield and kills it!

                    // Each mine is spent on the hit, so it can damage only one ship.
                    m.InPlay = false;
                    Sound.Play("softShield");
                }
            }
        }

        // Render Enemy Ships in Battle
        public void Render()
        {
            // The model is skipped during a new ship's start delay, when dead or uncreated, or
            // when far outside a fixed box; in that case an explosion still draws while it plays
            // and the ship is in play.
            if ((eType == EnemyType.New && currentTime <= 0) || !alive || !Created ||
                position.Y < -1500 || position.Y > 3200 || position.X > 1100 || position.X < -1100 || position.Z > 500 || position.Z < -2000)
            {
                if(inPlay && exploding)
                    explosion.Draw();
                return;
            }

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                // The loop casts each effect to BasicEffect, so the models must use BasicEffect.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    // Using drawColor for all three terms lets the red damage tint show through
                    // the lighting.
                    effect.EmissiveColor = drawColor;
                    effect.DiffuseColor = drawColor;
                    effect.SpecularColor = drawColor;
                    effect.SpecularPower = 16;

                    effect.AmbientLightColor = new Vector3(1, 1, 1);
                    effect.FogEnabled = true;
                    effect.FogColor = new Vector3(0.45f, 0.45f, 0.65f);
                    effect.FogStart = 100;
                    effect.FogEnd = 4200;

                    // Yaw comes from rotation.Y, pitch from X and roll from Z.
                    Quaternion rotQuat = Quaternion.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z);

                        // Order matters: scale, then the model's fixed initial rotation, then the
                        // live rotation, then the move to position.
                        effect.World =
                            Matrix.CreateScale(scale) *
                            Matrix.CreateRotationX(initialRotation.X) *
                            Matrix.CreateRotationY(initialRotation.Y) *
                            Matrix.CreateRotationZ(initialRotation.Z) *
                            Matrix.CreateFromQuaternion(rotQuat) *
                            Matrix.CreateTranslation(position);
                        effect.View = MineSlayer.Camera.View;
                        effect.Projection = MineSlayer.Camera.Projection;
                    

                }
                mesh.Draw();

                
            }
        }

        public override void DrawEngines(Effect inEffect)
        {
            foreach (Engine e in engines)
            {
                // All four engines are passed the effect, including ones not created for this
                // model.
                e.Draw(inEffect);
            }
            base.DrawEngines(inEffect);
        }

        public override void DrawShields(Effect inEffect)
        {
            base.DrawShields(inEffect);
            shield.Draw(inEffect);
        }

        ///////////////////////////////////////////////////////
        #region Original Enemy Movements
        public void MoveRight(TimeSpan time)
        {
            if (inPlay)
            {
                // Each call turns yaw 0.05 toward π/6 and roll 0.02 toward -π/12, then moves 3
                // units right.
                float clampRight = (float)(Math.PI / 6);
                float rotateRight = .05f;

                float yAngle = (float)AngleHelper.ClampAngle(rotation.Y);
                if (yAngle < clampRight)
                    rotation.Y += rotateRight;

                if (yAngle > rotation.Y)
                    rotation.Y = clampRight;

                float zAngle = (float)AngleHelper.ClampAngle(rotation.Z);
                float clampZ = (float)-(Math.PI / 12);
                float rotateZ = -.02f;

                if (zAngle > clampZ)
                    rotation.Z += rotateZ;

                if (zAngle < rotation.Z)
                    rotation.Z = clampZ;


                position.X += 3;
                // Adds a depth bob that repeats about every 2π × 200 ≈ 1257 ms, with up to 0.25
                // units per call, phased by offset.
                position.Z += (float)Math.Sin((time.TotalMilliseconds / 200) + offset * 2 * Math.PI) / 4;
            }

        }

        public void MoveLeft(TimeSpan time)
        {
            if (inPlay)
            {
                // Mirror of MoveRight: yaw heads toward -π/6, roll toward +π/12, and the ship
                // moves 3 units left.
                float clampLeft = -(float)(Math.PI / 6);
                float rotateLeft = -.05f;

                float yAngle = (float)AngleHelper.ClampAngle(rotation.Y);
                if (yAngle > clampLeft)
                    rotation.Y += rotateLeft;

                if (yAngle < rotation.Y)
                    rotation.Y = clampLeft;


                float zAngle = (float)AngleHelper.ClampAngle(rotation.Z);
                float clampZ = (float)(Math.PI / 12);
                float rotateZ = .02f;

                if (zAngle < clampZ)
                    rotation.Z += rotateZ;

                if (zAngle > rotation.Z)
                    rotation.Z = clampZ;


                position.X -= 3;
                position.Z += (float)Math.Sin((time.TotalMilliseconds / 200) + offset * 2 * Math.PI) / 4;
            }

        }

        public void ExitSceneGracefully(TimeSpan time)
        {
            // Dividing by 1.1 each call eases yaw and roll back toward level, for example 0.5 to
            // 0.455 to 0.413.
            rotation.Y = (float)AngleHelper.ClampAngle(rotation.Y) / 1.1f;
            rotation.Z = (float)AngleHelper.ClampAngle(rotation.Z) / 1.1f;

            // Climbs 20 units per call until past ±2500 on X or Y or above 2500 on Z, and then
            // dies.
            position.Y += 20;

            if (position.Z > 2500 || position.Y > 2500 || position.Y < -2500 || position.X > 2500 || position.X < -2500)
                alive = false;
        }

        public void MoveCircle(TimeSpan time)
        {
            // move forward in a circle

            position.X += (float)Math.Sin((time.TotalMilliseconds / circleInterval) + offset * Math.PI) * moveSpeed * 1.2f;
            position.Y += (float)Math.Cos((time.TotalMilliseconds / circleInterval) + offset * 2 * Math.PI) * moveSpeed / 2;

            position.Z += (float)Math.Sin((time.TotalMilliseconds / 200) + offset * 2 * Math.PI) / 4;

        }
        #endregion

        /// <summary>
        /// Plays the original entry for up to 6000 ms after the delay and returns true once past
        /// the last Y key. Before the first key the curves hold their first values, so a waiting
        /// ship stays at its start.
        /// </summary>
        public bool rollToPos(TimeSpan time)
        {
            if (startTime == 0)
                startTime = time.TotalMilliseconds + delayTime;

            // This local shadows the currentTime field, which is left untouched for original
            // ships.
            double currentTime =  time.TotalMilliseconds - startTime;

            if ((float)currentTime > yEntry.Keys[yEntry.Keys.Count - 1].Position)
                return true;
            else
            {
                position.Y = yEntry.Evaluate((float)currentTime) + initialYPos;
                position.Z = zEntry.Evaluate((float)currentTime);
                // The roll curve is applied to rotation.Y.
                rotation.Y = rollEntry.Evaluate((float)currentTime);
                return false;
            }
        }

    }
}
