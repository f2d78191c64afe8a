/*
 * Runs one gameplay session. The constructor builds a ship for each player with a pad index and
 * lives left, four missiles from the persistent missile tracker, the level, the mines and the
 * particle systems, then starts the first stage. Each Update reads input, advances particles and
 * debris, drives the camera, services the pause screen, animates models into place and runs the
 * level, ships, missiles and mines. It then chooses between game over, the next stage, level
 * complete after a fly-away, or victory after a final explosion on the last level. Render draws
 * opaque models, then shields and engines with blending under saved and restored render state,
 * then particles and the HUD.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
#endregion

namespace MissileDefender
{
    /// <summary>
    /// game state encapsulating all gameplay activities
    /// </summary>
    class GameScreen : GameState
    {
        /// <summary>
        /// Keyed by the player's PlayerIndex cast to int, not by slot; each ship's PlayerNumber
        /// holds its slot in MineSlayer.Players, which is what lives and hitpoints are read
        /// through.
        /// </summary>
        Dictionary<int, PlayerShip> playerShips = new Dictionary<int, PlayerShip>();
        /// <summary>
        /// Slot i here mirrors slot i of MineSlayer.MissileTracker.MissileArray; deaths are written
        /// back to the tracker on each Update, and shield strength is written back at level end.
        /// </summary>
        MissileModel[] missiles = new MissileModel[4];
        Background bg;
        FrontSprite fg;
        EnemyLevel level;
        MineList mines;

        ParticleSystem.ParticleSystemList particleSystemList = new MissileDefender.ParticleSystem.ParticleSystemList();
        List<ParticleSystem.DebrisTrail> debrisTrails = new List<MissileDefender.ParticleSystem.DebrisTrail>();

        /// <summary>
        /// True while the stage-entry camera move runs; cleared when NewStageMovement returns
        /// false, and set again in Update each time NextStage starts a new stage.
        /// </summary>
        bool cameraMoving = true;
        bool paused = false;
        /// <summary>
        /// Set on the last level once the stage is cleared; from then on the camera walks along its
        /// string toward 0 and ships and missiles fly to their targets.
        /// </summary>
        bool finalExplosion = false;
        /// <summary>
        /// Holds the result of a living missile's flyToTarget; it gates the final explosion model
        /// and, together with endFlyAway, the level-complete return.
        /// </summary>
        bool startExplosion = false;
        bool startFlyAway = false;
        bool endFlyAway = false;
        bool explosionFinished = false;
        /// <summary>
        /// Camera position along its string. HandleInput drifts it when the camera is idle, and a
        /// final explosion lowers it by 5 per frame, net 4 after the drift, until it reaches 0 or
        /// less.
        /// </summary>
        int cameraStringPos = 1000;
        bool endGameInitiated = false;
        /// <summary>
        /// Milliseconds of local time accumulated since the end of the game was triggered; GameOver
        /// is returned once it passes endGameDelay, so the last explosions play for about 1.5 s.
        /// </summary>
        int currentEndGameTime = 0;
        private const int endGameDelay = 1500;
        FinalExplosion finalExplosionModel;

        /// <summary>
        /// Sum of local time since this screen was created, not reset per stage; frames that stay
        /// paused return before it is advanced.
        /// </summary>
        TimeSpan levelTime;
        GameStateEnum pauseState = GameStateEnum.None;

        GraphicsDevice graphics;

        Effect engineEffect;
        Effect shieldEffect;
        Effect missileShieldEffect;

        SpriteBatch spriteBatch;

        MissileDefender.ParticleSystem.ParticleSystem smokeParticles;
        MissileDefender.ParticleSystem.ParticleSystem fireParticles;
        MissileDefender.ParticleSystem.ParticleSystem energyParticles;

        /// <summary>
        /// Starts as a PauseScreen and may be swapped for an InfoScreen while paused; each Start
        /// press in HandleInput replaces it with a fresh PauseScreen.
        /// </summary>
        GameState pauseScreen;

        public GameScreen(Game game) : base(game)
        {
            // The final explosion model is built up front at a fixed position and only updated and
            // drawn once the last level's ending begins.
            finalExplosionModel = new FinalExplosion(game, Vector3.One * 200, new Vector3(0, 7000, -2400));

            bg = new Background(game);
            // count indexes MineSlayer.Players and grows for every player, skipped or not, so
            // PlayerNumber stays the real slot; if only the second player has a pad and lives,
            // that ship gets PlayerNumber 1.
            int count = 0;
            foreach (Player p in MineSlayer.Players)
            {
                if (p.playerIndex.HasValue && p.Lives > 0)
                {
                    PlayerShip newShip;
                    newShip = new PlayerShip(game, p.ShipModelString);
                    newShip.PlayerNumber = count;
                    //add explosion callback
                    newShip.ExplosionCallBack = AddShipExplosion;
                    // Dictionary.Add throws if two players report the same pad index.
                    playerShips.Add((int)p.playerIndex.Value, newShip);
                }
                count++;
            }
            level = new EnemyLevel(game, this);
            mines = new MineList(game);
            fg = new FrontSprite(game);

            pauseScreen = new PauseScreen(game);

            //load effects
            spriteBatch = new SpriteBatch(game.GraphicsDevice);
            shieldEffect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\Shield");
            // Loads the same shield asset as shieldEffect; this one is passed to missile and
            // power-up shield drawing.
            missileShieldEffect = MineSlayer.ContentManager.Load<Effect>(@"Content\Effects\Shield");
            engineEffect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\Engines");
            smokeParticles = new MissileDefender.ParticleSystem.ParticleSystem(game, MineSlayer.ContentManager, "Content\\ParticleSystems\\SmokeSettings");
            fireParticles = new MissileDefender.ParticleSystem.ParticleSystem(game, MineSlayer.ContentManager, "Content\\ParticleSystems\\FireSettings");
            energyParticles = new MissileDefender.ParticleSystem.ParticleSystem(game, MineSlayer.ContentManager, "Content\\ParticleSystems\\EnergySettings");
            particleSystemList.Add(smokeParticles);
            particleSystemList.Add(fireParticles);
            particleSystemList.Add(energyParticles);
            particleSystemList.LoadContent();

            //load & position missiles
            graphics = device;
            // All four models are always constructed, so Update and Render can index 0..3 without
            // null checks; models for dead tracker slots are simply never given Create.
            for (int i = 0; i < 4; i++)
            {//create missiles based on settings
                missiles[i] = new MissileModel(game);
                missiles[i].ExplosionCallBack = AddShipExplosion;
                if (MineSlayer.MissileTracker.MissileArray[i].Alive)
                {//create missiles based on settings
                    // The last argument differs per missile: 800, 900, 1000, 1100 for i = 0..3.
                    missiles[i].Create(MineSlayer.MissileTracker.MissileArray[i].Position,
                        new Vector3(-MathHelper.PiOver2, 0, 0), Vector3.One * MineSlayer.Settings.MissileSize, 8,
                        MineSlayer.Settings.MissileShields, 12f, 800 + i * 100);
                    missiles[i].setColors(new Vector3(0f, 0f, 1f), new Color(0, 255, 0, 0), Color.DarkBlue, Color.DarkBlue);
                }
            }

            //load & position players
            int pCount = 0;
            // Ships are spaced 400 units apart starting at x = -200, so one ship sits at -200 and
            // two sit at -200 and 200, in dictionary enumeration order.
            foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
            {
                PlayerShip ship = pair.Value;
                ship.Create(new Vector3(-200f + pCount * 400f, -200, 0),
                    new Vector3(MathHelper.PiOver2, 0, -MathHelper.PiOver2), Vector3.One * 0.5f, 8, MineSlayer.Settings.PlayerShields, 77f, 500);
                ship.SetColors(new Vector3(1, 0, 0), Color.Red, Color.Red, Color.Red);
                pCount++;
            }
            // Starts the first stage; the collection afterwards runs once all the content and
            // models above are loaded.
            level.NextStage();
            GC.Collect();
         }
        /// <summary>
        /// Callback given to ships and missiles for their explosions. Trail count and the last
        /// DebrisTrail argument scale with sizeType: 0 gives 6 trails with 1000, and 2 gives 18
        /// trails with 3000.
        /// </summary>
        public void AddShipExplosion(Vector3 position, int sizeType)
        {
                    int smokeCount = (sizeType + 1) * 6;
                    for (int i = 0; i < smokeCount; i++)
                    {
                        debrisTrails.Add(new ParticleSystem.DebrisTrail(smokeParticles, fireParticles, position, (sizeType + 1) * 1000));
                    }
        }
        public void moveModelsIntoPlace(TimeSpan time, TimeSpan localTime)
        {
            foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
            {
                PlayerShip ship = pair.Value;
                // A ship whose key matches player 0's pad index uses player 0's lives; any other
                // key is read as player 1's.
                int lives = pair.Key == (int)MineSlayer.Players[0].playerIndex.Value ? MineSlayer.Players[0].Lives : MineSlayer.Players[1].Lives;
                // A ship that is dead, finished exploding and out of play is respawned at x = 0 if
                // its player has lives left; it only re-enters play after bounceToPos reports
                // arrival.
                if (!ship.Alive && !ship.exploding && !ship.InPlay)
                {
                    if (lives > 0)
                    {
                        ship.Create(new Vector3(0, -200, 0),
                            new Vector3(MathHelper.PiOver2, 0, -MathHelper.PiOver2), Vector3.One * 0.5f, 8, MineSlayer.Settings.PlayerShields, 77f, 500);
                        ship.SetColors(new Vector3(1, 0, 0), Color.Red, Color.Red, Color.Red);
                    }
                }
                if (finalExplosion)
                    ship.flyToTarget(time, localTime, finalExplosion);
                if (startFlyAway)
                {
                    // endFlyAway is overwritten for each ship, so with two ships the result of the
                    // last one enumerated decides.
                    endFlyAway = ship.flyToTarget(time, localTime, finalExplosion);
                }
                // Ships do not re-enter play during the final explosion or once their player has
                // no lives.
                if (ship.bounceToPos(time, 1f))
                    if (!ship.InPlay && !finalExplosion && lives > 0)
                        ship.InPlay = true;
            }
            foreach (MissileModel m in missiles)
            {
                if (m.Alive)
                {
                    if (m.bounceToPos(time, 1f))
                        if (!m.InPlay)
                            m.InPlay = true;
                }
                if ((finalExplosion && m.Alive) || (startFlyAway && m.Alive))
                {
                    // startExplosion is likewise overwritten per living missile, so the last
                    // living missile's result is the one kept.
                    startExplosion = m.flyToTarget(time, localTime);
                }
            }
            foreach (EnemyShip e in level.enemyArray)
            {
                if (e.Alive && e.EType == EnemyType.Original)
                {
                    // Only enemies of the Original type roll in; they enter play on arrival unless
                    // EnteredScene is already set.
                    if (e.rollToPos(time))
                        if (!e.InPlay && !e.EnteredScene)
                            e.InPlay = true;
                }
            }
        }
        public override GameStateEnum Update(TimeSpan time, TimeSpan localTime)
        {
            // Captured before HandleInput moves cameraStringPos, so the last camera branch moves
            // the camera only when the drift actually changed the position this frame.
            int lastCameraStringPos = cameraStringPos;
            if (endGameInitiated)
                currentEndGameTime += (int)localTime.TotalMilliseconds;

            // May toggle paused before the pause check below, so a Start press takes effect in the
            // same frame.
            HandleInput();

            // Particles and debris advance before the pause check, so they keep animating while
            // the game is paused.
            particleSystemList.Update(localTime, MineSlayer.Camera.View, MineSlayer.Camera.Projection);
            UpdateDebrisTrails(localTime);

            if (finalExplosion)
            {
                if (cameraStringPos > 0)
                    cameraStringPos -= 5;
                MineSlayer.Camera.MoveAlongString(cameraStringPos);
            }
            //else update camera movement
            else if (cameraMoving && !paused)
            {
                cameraMoving = MineSlayer.Camera.NewStageMovement(localTime);
            }
            else if (cameraStringPos != lastCameraStringPos)
            {
                MineSlayer.Camera.MoveAlongString(cameraStringPos);
            }

            // Gameplay resumes in this same frame and Title leaves the session. Hints swaps in an
            // InfoScreen given Victory, and a Victory result from that swaps back to a fresh
            // PauseScreen. Every other result returns None and skips the rest of the frame.
            if (paused)
            {
                pauseState = pauseScreen.Update(time, localTime);
                if (pauseState == GameStateEnum.Gameplay)
                    paused = false;
                else
                {
                    if (pauseState == GameStateEnum.Title)
                    {
                        return GameStateEnum.Title;
                    }
                    else if (pauseState == GameStateEnum.Hints)
                    {
                        pauseScreen.Exit();
                        pauseScreen = new InfoScreen(game, GameStateEnum.Victory);
                        return GameStateEnum.None;
                    }
                    else if (pauseState == GameStateEnum.Victory)
                    {
                        pauseScreen.Exit();
                        pauseScreen = new PauseScreen(game);
                        return GameStateEnum.None;
                    }
                    else
                        return GameStateEnum.None;
                }
            }

            //if game hasn't ended yet, increment current level time
            levelTime += localTime;
            //check if we need to animate models in
            moveModelsIntoPlace(levelTime, localTime);

            bg.Update(localTime, finalExplosion);
            fg.Update(time, localTime);
            // The level gets the cumulative levelTime plus the frame delta, the mine list and the
            // ships it checks against.
            level.Update(levelTime, localTime, mines, playerShips);

            // Per ship, in this order: move and fire, take 1 damage per touching enemy mine,
            // collect power-ups, then apply hits to the level's enemies.
            foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
            {
                PlayerShip ship = pair.Value;
                ship.Update(levelTime, localTime, mines.enemyMines, level.powerUps, (PlayerIndex)pair.Key, energyParticles);
                ship.recieveDamage(mines.enemyMines, 1);
                ship.recievePowerUp(level.powerUps);
                ship.damageEnemies(level);
            }
            foreach (EnemyShip e in level.enemyArray)
            {
                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                {
                    PlayerShip ship = pair.Value;
                    if (!ship.Invincible)
                    {
                        // A live, in-play enemy whose shield volume fully contains a
                        // non-invincible ship's position drops that ship's shield strength to 0.
                        if (e.Alive && e.InPlay && (e.shield.info.Contains(ship.Position) == ContainmentType.Contains))
                        {
                            ship.shield.Strength = 0;
                        }
                    }
                }
            }
            // Missiles still take damage and collect power-ups during the final explosion, but
            // only their own Update is skipped then; any missile found dead marks its tracker slot
            // dead.
            for (int i = 0; i < 4; i++)
            {
                missiles[i].recieveDamage(mines.enemyMines, 1);
                missiles[i].recievePowerUp(level.powerUps);
                if (!finalExplosion)
                {
                    missiles[i].Update(levelTime, localTime);
                }

                if (!missiles[i].Alive)
                    MineSlayer.MissileTracker.MissileArray[i].Alive = false;
            }

            mines.Update(time, localTime);

            bool allShipsDead = true;
            foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
            {
                PlayerShip ship = pair.Value;
                // A ship keeps the game going while its player has lives left or the ship itself
                // is still alive.
                if (MineSlayer.Players[ship.PlayerNumber].Lives > 0 || ship.Alive)
                {
                    allShipsDead = false;
                    break;
                }
            }
            bool allMissilesDead = true;
            foreach (MissileModel m in missiles)
            {
                if (m.Alive)
                {
                    allMissilesDead = false;
                    break;
                }
            }
            // Losing all ships or all four missiles starts the end; endGameInitiated is never
            // cleared here, so the 1500 ms countdown then runs to GameOver.
            if (allShipsDead || allMissilesDead)
            {
                endGameInitiated = true;
            }

            //delay end game message if we just destroyed everything
            if (endGameInitiated && currentEndGameTime > endGameDelay)
            {
                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                {
                    PlayerShip ship = pair.Value;
                    ship.Shutup();
                }

                //end game, set state to new game state
                return GameStateEnum.GameOver;
            }

            // The final explosion model only advances after a missile's fly-to-target has reported
            // the start.
            if (finalExplosion && startExplosion)
                explosionFinished = finalExplosionModel.Update(time, localTime);
            // Progress needs the stage defeated, a player still in the game and at least one
            // surviving missile. NextStage returning true starts the next stage and restarts the
            // camera move; returning false means the level is out of stages and waits for all
            // mines to clear.
            if (level.defeated() && !allShipsDead && MineSlayer.MissileTracker.SurvivorCount > 0)//this might happen on level load
            {
                if (!level.NextStage())
                {
                    if (mines.Empty())
                    {
                        // Saves current shield strengths into the tracker and the player records,
                        // with 0 for dead missiles, so the next level starts with them.
                        for (int i = 0; i < 4; i++)
                        {
                            if (!MineSlayer.MissileTracker.MissileArray[i].Alive)
                                MineSlayer.MissileTracker.MissileArray[i].Hitpoints = 0;
                            else
                                MineSlayer.MissileTracker.MissileArray[i].Hitpoints = missiles[i].shield.Strength;
                        }
                        foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                        {
                            PlayerShip ship = pair.Value;
                            ship.Shutup();
                            MineSlayer.Players[ship.PlayerNumber].Hitpoints = ship.shield.Strength;
                        }
                        //do this if not last level
                        if (MineSlayer.Level < MineSlayer.Settings.LastLevelIndex)
                        {
                            // On a non-final level the first pass only starts the fly-away; later
                            // frames return LevelComplete once ships report arrival and a missile
                            // reports its explosion start.
                            if (!startFlyAway)
                            {
                                //end of level stuff in here--don't start for a bit
                                startFlyAway = true;
                            }
                            else if (endFlyAway && startExplosion)
                            {
                                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                                {
                                    PlayerShip ship = pair.Value;
                                    ship.Shutup();
                                }
                                return GameStateEnum.LevelComplete;
                            }
                        }
                        //do this if last level
                        else
                        {
                            // On the last level the first pass starts the final explosion and
                            // takes ships out of play; Victory is returned once the explosion
                            // model reports it has finished.
                            if (!finalExplosion)
                            {
                                finalExplosion = true;
                                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                                {
                                    PlayerShip ship = pair.Value;
                                    ship.InPlay = false;
                                }
                                
                            }
                            else if (explosionFinished)
                            {
                                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                                {
                                    PlayerShip ship = pair.Value;
                                    ship.Shutup();
                                }
                                return GameStateEnum.Victory;
                            }
                        }
                    }
                }
                else
                    cameraMoving = true;
            }

            // Reached on every frame that returns no transition above.
            return base.Update(time, localTime);
        }
        public override void Render()
        {
            // Depth testing is on for the opaque models and off again before the 2D pass below.
            device.RenderState.DepthBufferEnable = true;

            bg.Render();
            if (!paused)
            {
                mines.Render();
                //player
                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                {
                    PlayerShip ship = pair.Value;
                    ship.Render();
                }

                level.Render();

                for (int i = 0; i < 4; i++)
                {
                    missiles[i].Render();
                }
                if (finalExplosion && startExplosion && !explosionFinished)
                    finalExplosionModel.Draw();
                //shield effects
                bool oldAlphaBlendEnable = graphics.RenderState.AlphaBlendEnable;
                // Captures the blend, alpha-test, reference-alpha and depth-write state so it can
                // be put back after the translucent shield and engine passes.
                BlendFunction oldBlendOperation = graphics.RenderState.AlphaBlendOperation;
                Blend oldBlend = graphics.RenderState.SourceBlend;
                Blend oldDestBlend = graphics.RenderState.DestinationBlend;
                bool oldSepEnable = graphics.RenderState.SeparateAlphaBlendEnabled;
                bool oldAlphaTestEnable = graphics.RenderState.AlphaTestEnable;
                CompareFunction oldAlphaFunction = graphics.RenderState.AlphaFunction;
                bool oldDepthBufferWriteEnable = graphics.RenderState.DepthBufferWriteEnable;
                int oldReferenceAlpha = graphics.RenderState.ReferenceAlpha;

                // Max blending with source and destination alpha, an alpha test of Greater and no
                // depth writes let shields overlap each other while still being hidden behind
                // solid geometry. Each state is written only when it differs from the current
                // value.
                if (!graphics.RenderState.AlphaBlendEnable)
                    graphics.RenderState.AlphaBlendEnable = true;
                if (graphics.RenderState.AlphaBlendOperation != BlendFunction.Max)
                    graphics.RenderState.AlphaBlendOperation = BlendFunction.Max;
                if (graphics.RenderState.SourceBlend != Blend.SourceAlpha)
                    graphics.RenderState.SourceBlend = Blend.SourceAlpha;
                if (graphics.RenderState.DestinationBlend != Blend.DestinationAlpha)
                    graphics.RenderState.DestinationBlend = Blend.DestinationAlpha;
                if (graphics.RenderState.SeparateAlphaBlendEnabled)
                    graphics.RenderState.SeparateAlphaBlendEnabled = false;
                if (!graphics.RenderState.AlphaTestEnable)
                    graphics.RenderState.AlphaTestEnable = true;
                if (graphics.RenderState.AlphaFunction != CompareFunction.Greater)
                    graphics.RenderState.AlphaFunction = CompareFunction.Greater;
                if (graphics.RenderState.DepthBufferWriteEnable)
                    graphics.RenderState.DepthBufferWriteEnable = false;

                graphics.RenderState.CullMode = CullMode.None;

                // Player ship shields are drawn inside one Begin/End of the first technique.
                shieldEffect.CurrentTechnique = shieldEffect.Techniques[0];
                shieldEffect.Begin();
                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                {
                    PlayerShip ship = pair.Value;
                    ship.DrawShields(shieldEffect);
                }
                shieldEffect.End();

                foreach (MissileModel m in missiles)
                {
                    if (m.InPlay)
                        m.DrawShields(missileShieldEffect);
                }

                foreach (PowerUp p in level.powerUps)
                {
                    if (p.InPlay)
                        p.DrawShields(missileShieldEffect);
                }

                // The same blend state is applied again before engines, since shield drawing may
                // have changed it, and ReferenceAlpha is forced to 0 so the Greater test drops
                // only fully transparent pixels.
                if (!graphics.RenderState.AlphaBlendEnable)
                    graphics.RenderState.AlphaBlendEnable = true;
                if (graphics.RenderState.AlphaBlendOperation != BlendFunction.Max)
                    graphics.RenderState.AlphaBlendOperation = BlendFunction.Max;
                if (graphics.RenderState.SourceBlend != Blend.SourceAlpha)
                    graphics.RenderState.SourceBlend = Blend.SourceAlpha;
                if (graphics.RenderState.DestinationBlend != Blend.DestinationAlpha)
                    graphics.RenderState.DestinationBlend = Blend.DestinationAlpha;
                if (graphics.RenderState.SeparateAlphaBlendEnabled)
                    graphics.RenderState.SeparateAlphaBlendEnabled = false;
                if (!graphics.RenderState.AlphaTestEnable)
                    graphics.RenderState.AlphaTestEnable = true;
                if (graphics.RenderState.AlphaFunction != CompareFunction.Greater)
                    graphics.RenderState.AlphaFunction = CompareFunction.Greater;
                if (graphics.RenderState.ReferenceAlpha != 0)
                    graphics.RenderState.ReferenceAlpha = 0;
                if (graphics.RenderState.DepthBufferWriteEnable)
                    graphics.RenderState.DepthBufferWriteEnable = false;

                // All engines of missiles, live non-exploding enemies and player ships share this
                // one Begin/End.
                engineEffect.Begin();
                foreach (MissileModel m in missiles)
                {
                    if (m.InPlay)
                        m.DrawEngines(engineEffect);
                }
                foreach (EnemyShip e in level.enemyArray)
                {
                    if (e.Alive && !e.exploding)
                        e.DrawEngines(engineEffect);
                }
                foreach (KeyValuePair<int, PlayerShip> pair in playerShips)
                {
                    PlayerShip ship = pair.Value;
                    ship.DrawEngines(engineEffect);
                }
                engineEffect.End();
                // Restores only the values saved above, and only where the current value differs.
                if (graphics.RenderState.AlphaBlendEnable != oldAlphaBlendEnable)
                    graphics.RenderState.AlphaBlendEnable = oldAlphaBlendEnable;
                if (graphics.RenderState.AlphaBlendOperation != oldBlendOperation)
                    graphics.RenderState.AlphaBlendOperation = oldBlendOperation;
                if (graphics.RenderState.SourceBlend != oldBlend)
                    graphics.RenderState.SourceBlend = oldBlend;
                if (graphics.RenderState.DestinationBlend != oldDestBlend)
                    graphics.RenderState.DestinationBlend = oldDestBlend;
                if (graphics.RenderState.SeparateAlphaBlendEnabled != oldSepEnable)
                    graphics.RenderState.SeparateAlphaBlendEnabled = oldSepEnable;
                if (graphics.RenderState.AlphaTestEnable != oldAlphaTestEnable)
                    graphics.RenderState.AlphaTestEnable = oldAlphaTestEnable;
                if (graphics.RenderState.AlphaFunction != oldAlphaFunction)
                    graphics.RenderState.AlphaFunction = oldAlphaFunction;
                if (graphics.RenderState.ReferenceAlpha != oldReferenceAlpha)
                    graphics.RenderState.ReferenceAlpha = oldReferenceAlpha;
                if (graphics.RenderState.DepthBufferWriteEnable != oldDepthBufferWriteEnable)
                    graphics.RenderState.DepthBufferWriteEnable = oldDepthBufferWriteEnable;
            }
            else
                pauseScreen.Render();

            // Depth testing off for particles and the 2D HUD so they draw over the scene.
            device.RenderState.DepthBufferEnable = false;
            if (!paused)
            {
                particleSystemList.Draw(spriteBatch);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                fg.DrawLevelInfo((float)levelTime.TotalSeconds, level.currentStage, spriteBatch);

                // Health is shown as shield strength over its maximum, for example 40 / 80 gives
                // 0.5; the ship is looked up by the player's pad index.
                if (MineSlayer.Players[0].Lives > 0)
                {
                    fg.DrawHealthPlayer1((float)playerShips[(int)MineSlayer.Players[0].playerIndex.Value].shield.Strength / playerShips[(int)MineSlayer.Players[0].playerIndex.Value].shield.MaxStrength, MineSlayer.Players[0].Lives,
                        new Vector2(69, 55), spriteBatch);

                    fg.DrawPowerUpInfo(playerShips[(int)MineSlayer.Players[0].playerIndex.Value].SuperWeaponTime, playerShips[(int)MineSlayer.Players[0].playerIndex.Value].SuperEnergyTime,
                        new Vector2(270, 55), spriteBatch);
                }
                // The second player's HUD needs a pad index as well as lives, and sits at fixed
                // screen positions to the right.
                if (MineSlayer.Players[1].playerIndex.HasValue)
                {
                    if (MineSlayer.Players[1].Lives > 0)
                    {
                        fg.DrawHealthPlayer2((float)playerShips[(int)MineSlayer.Players[1].playerIndex.Value].shield.Strength / playerShips[(int)MineSlayer.Players[1].playerIndex.Value].shield.MaxStrength, MineSlayer.Players[1].Lives,
                            new Vector2(1211, 55), spriteBatch);

                        fg.DrawPowerUpInfo(playerShips[(int)MineSlayer.Players[1].playerIndex.Value].SuperWeaponTime, playerShips[(int)MineSlayer.Players[1].playerIndex.Value].SuperEnergyTime,
                            new Vector2(710, 55), spriteBatch);
                    }
                }

                spriteBatch.End();
            }


            base.Render();
        }
        private void UpdateDebrisTrails(TimeSpan gameTime)
        {
            // After RemoveAt, i is stepped back so the trail shifted into slot i is checked next;
            // removing index 2 of 5 makes the next check look at the new index 2.
            for (int i = 0; i < debrisTrails.Count; i++)
            {
                if (!debrisTrails[i].Update(gameTime))
                {
                    debrisTrails.RemoveAt(i--);
                }
            }
        }
        #region controller input

        public void HandleInput()
        {
            // The two checks form a drift: values below 1000 climb by 1 per frame to 1000, values
            // between 1000 and 1100 stay put, and 1101 drops to 1100 and then settles at 1099.
            if (!cameraMoving && cameraStringPos < 1100)
            {
                cameraStringPos++;
            }
            if (!cameraMoving && cameraStringPos > 1000)
            {
                cameraStringPos--;
            }
                // Player 0 must have a pad index here, since its Value is read without a check;
                // either player's Start toggles pause and replaces the pause screen.
                if (XInputHelper.GamePads[MineSlayer.Players[0].playerIndex.Value].StartPressed || 
                    (MineSlayer.Players[1].playerIndex.HasValue && XInputHelper.GamePads[MineSlayer.Players[1].playerIndex.Value].StartPressed))
            {
                    paused = !paused;
                    pauseScreen = new PauseScreen(game);
            }

        }
        #endregion

        #region dispose
        ~GameScreen()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path unloads particle content and drops the particle references; the
        /// finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    particleSystemList.UnloadContent();

                    fireParticles = null;
                    smokeParticles = null;
                    energyParticles = null;

                }
            }
        }
        #endregion
    }
}
