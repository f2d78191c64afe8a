/*
 * Drives the player's fighter: loading its model, reading one gamepad each frame for twin guns,
 * movement, roll and an energy field, then drawing the ship and its parts. Create must run before
 * Update, flyToTarget or MenuUpdate, because it builds the engines, shield, sound cue and field
 * radii those methods use. Update runs the in-play loop. It updates the guns, counts lifetime for
 * spawn invincibility, moves the ship within padded bounds, and pushes or pulls mines and
 * power-ups with the field. It also ticks the power-up timers and handles death. flyToTarget
 * replaces it for scripted exit flights along fixed curves, and MenuUpdate only spins the ship.
 * Damage and pickups arrive through recieveDamage and recievePowerUp, which test positions against
 * the shield's bounds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MissileDefender.ParticleSystem;
using Microsoft.Xna.Framework.Audio;

namespace MissileDefender
{
    /// <summary>
    /// This is the class for the players ship
    /// </summary>
    class PlayerShip : ModelItem
    {
        /// <summary>
        /// Engine flames. Their offsets from the ship centre are kept separately and passed in on
        /// every update, so the engines follow the ship's position and rotation.
        /// </summary>
        Engine engine1;
        Engine engine2;

        Vector3 engine1Offset;
        Vector3 engine2Offset;
        Vector3 gun1Offset;
        Vector3 gun2Offset;

        /// <summary>
        /// Milliseconds of in-play lifetime during which recieveDamage ignores mines; compared
        /// against lifeTime in Update.
        /// </summary>
        const int invincibleTime = 2500;
        const int normalWeaponCoolDown = 133;
        const int superWeaponCoolDown = 100;
        /// <summary>
        /// Seconds left on the weapon power-up. Each pickup adds 15, and Update counts it down only
        /// while the ship is alive.
        /// </summary>
        double superWeaponTime = 0;
        public double SuperWeaponTime { get { return superWeaponTime; } }
        /// <summary>
        /// Seconds left on the energy power-up. While above zero, recieveDamage absorbs mine hits
        /// without lowering the shield.
        /// </summary>
        double superEnergyTime = 0;
        public double SuperEnergyTime { get { return superEnergyTime; } }

        /// <summary>
        /// Offset curves for the exit flight, keyed in milliseconds since the flight began. The X,
        /// Y and Z curves and both rotation curves drive the end-of-game path; the Y2 and Z2 curves
        /// drive the other path.
        /// </summary>
        Curve finalTrajectoryX;
        Curve finalTrajectoryY;
        Curve finalTrajectoryZ;
        Curve finalRotationX;
        Curve finalRotationZ;
        Curve finalTrajectoryY2;
        Curve finalTrajectoryZ2;
        /// <summary>
        /// Position at the first frame of flyToTarget; the curve values are added to it.
        /// </summary>
        Vector3 initialAttack;
        /// <summary>
        /// Milliseconds spent in play since the last spawn; reset to 0 on death so invincibility
        /// starts again.
        /// </summary>
        int lifeTime = 0;
        public bool Invincible = false;
        /// <summary>
        /// Spheres centred on the ship each frame. Mines and power-ups inside them are moved by
        /// attractMines and resistMines; Create sets their radii.
        /// </summary>
        BoundingSphere energyFieldAttract;
        BoundingSphere energyFieldResist;

        /// <summary>
        /// Largest roll target in radians, reached at full stick deflection in Roll.
        /// </summary>
        double rollAngle;
        /// <summary>
        /// How far past the gameplay width and height the ship may move.
        /// </summary>
        const int gamePlayAreaBuffer = 100;
        Cue ef = null;
        public int PlayerNumber = 0;
        /// <summary>
        /// Game time in seconds when the exit flight started; 0 means it has not started yet.
        /// </summary>
        double trajectoryTime = 0;

        BulletShooter gun1;
        BulletShooter gun2;

        EnergyPointSpriteSystem efResist;
        EnergyPointSpriteSystem efAttract;
        /// <summary>
        /// Tell Render which field effect to draw; set from the trigger in Update and cleared when
        /// the trigger is released or on Shutup.
        /// </summary>
        bool resistOn = false;
        bool attractOn = false;

        /// <summary>
        /// Builds the default model and all curves; the ship can't be updated until Create runs.
        /// </summary>
        public PlayerShip(Game g)
            : base(g)
        {
            //load up the models
            myModel = MineSlayer.ContentManager.Load<Model>(@"Content\Models\fighter9");
            // Absolute bone transforms are cached once here, because Render multiplies each mesh's
            // world matrix by its parent bone's entry.
            transforms = new Matrix[myModel.Bones.Count];
            myModel.CopyAbsoluteBoneTransformsTo(transforms);

            rollAngle = MathHelper.PiOver4;

            ef = null;

            efResist = new EnergyPointSpriteSystem(g);
            efAttract = new EnergyPointSpriteSystem(g);

            // Both guns start at the current, still default, position; Update later fires them
            // from position plus gunOffset.
            gun1 = new BulletShooter(game, position, new Vector3(4, 4, 22), 250f);
            gun2 = new BulletShooter(game, position, new Vector3(4, 4, 22), 250f);

            engine1Offset = new Vector3(10, -20, -1);
            engine2Offset = new Vector3(-10, -20, -1);

            gun1Offset = new Vector3(15, 19, -2);
            gun2Offset = new Vector3(-15, 19, -2);

            finalTrajectoryY = new Curve();
            finalTrajectoryZ = new Curve();
            finalTrajectoryX = new Curve();

            finalRotationX = new Curve();
            finalRotationZ = new Curve();


            // Y climbs 2000 units over 5 s. Z first dips to -200 at 2 s, then rises to 1000 at 5
            // s. X holds at 0 until 2 s, then drifts to 1000.
            finalTrajectoryY.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryY.Keys.Add(new CurveKey(5000f, 2000));

            finalTrajectoryZ.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryZ.Keys.Add(new CurveKey(2000f, -200));
            finalTrajectoryZ.Keys.Add(new CurveKey(5000f, 1000));

            finalTrajectoryX.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryX.Keys.Add(new CurveKey(2000f, 0));
            finalTrajectoryX.Keys.Add(new CurveKey(5000f, 1000));

            // The nose tilts to -0.39 rad by 400 ms and holds it until 1200 ms, then swings to
            // +0.39 by 3000 ms. Z roll starts at 2 s.
            finalRotationX.Keys.Add(new CurveKey(0f, 0f));
            finalRotationX.Keys.Add(new CurveKey(400f, -.3926991f));
            finalRotationX.Keys.Add(new CurveKey(1200f, -.3926991f));
            finalRotationX.Keys.Add(new CurveKey(3000f, .3926991f));
            
            finalRotationZ.Keys.Add(new CurveKey(0f, 0f));
            finalRotationZ.Keys.Add(new CurveKey(2000f, 0));
            finalRotationZ.Keys.Add(new CurveKey(3000f, -.3926991f));

            finalTrajectoryY2 = new Curve();

            finalTrajectoryZ2 = new Curve();

            // The other path climbs much further, 13000 units in 5 s, while Z falls to -2500.
            finalTrajectoryY2.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryY2.Keys.Add(new CurveKey(5000f, 13000));

            finalTrajectoryZ2.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryZ2.Keys.Add(new CurveKey(1000f, -1000));
            finalTrajectoryZ2.Keys.Add(new CurveKey(5000f, -2500));
        }

        /// <summary>
        /// Same setup as the other constructor, but it loads the given model and places the guns
        /// further forward (Y 36 instead of 19).
        /// </summary>
        public PlayerShip(Game g, string ModelName)
            : base(g)
        {
            //load up the models
            myModel = MineSlayer.ContentManager.Load<Model>(ModelName);
            transforms = new Matrix[myModel.Bones.Count];
            myModel.CopyAbsoluteBoneTransformsTo(transforms);

            rollAngle = MathHelper.PiOver4;

            ef = null;

            efResist = new EnergyPointSpriteSystem(g);
            efAttract = new EnergyPointSpriteSystem(g);

            gun1 = new BulletShooter(game, position, new Vector3(4, 4, 22), 250f);
            gun2 = new BulletShooter(game, position, new Vector3(4, 4, 22), 250f);

            engine1Offset = new Vector3(10, -20, -1);
            engine2Offset = new Vector3(-10, -20, -1);

            gun1Offset = new Vector3(15, 36, -2);
            gun2Offset = new Vector3(-15, 36, -2);

            finalTrajectoryY = new Curve();
            finalTrajectoryZ = new Curve();
            finalTrajectoryX = new Curve();

            finalRotationX = new Curve();
            finalRotationZ = new Curve();


            finalTrajectoryY.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryY.Keys.Add(new CurveKey(5000f, 2000));

            finalTrajectoryZ.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryZ.Keys.Add(new CurveKey(2000f, -200));
            finalTrajectoryZ.Keys.Add(new CurveKey(5000f, 1000));

            finalTrajectoryX.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryX.Keys.Add(new CurveKey(2000f, 0));
            finalTrajectoryX.Keys.Add(new CurveKey(5000f, 1000));

            finalRotationX.Keys.Add(new CurveKey(0f, 0f));
            finalRotationX.Keys.Add(new CurveKey(400f, -.3926991f));
            finalRotationX.Keys.Add(new CurveKey(1200f, -.3926991f));
            finalRotationX.Keys.Add(new CurveKey(3000f, .3926991f));
            
            finalRotationZ.Keys.Add(new CurveKey(0f, 0f));
            finalRotationZ.Keys.Add(new CurveKey(2000f, 0));
            finalRotationZ.Keys.Add(new CurveKey(3000f, -.3926991f));

            finalTrajectoryY2 = new Curve();

            finalTrajectoryZ2 = new Curve();

            finalTrajectoryY2.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryY2.Keys.Add(new CurveKey(5000f, 13000));

            finalTrajectoryZ2.Keys.Add(new CurveKey(0f, 0f));
            finalTrajectoryZ2.Keys.Add(new CurveKey(1000f, -1000));
            finalTrajectoryZ2.Keys.Add(new CurveKey(5000f, -2500));
        }
        
        /// <summary>
        /// Sets up a ship for a new life, starting 600 units below pos; bounceCurve then raises it
        /// into place. shieldStrength overrides the settings value passed to base.Create, and dT is
        /// stored as the delay.
        /// </summary>
        public void Create(Vector3 pos, Vector3 rotation, Vector3 scale, float moveSpeed, int shieldStrength, float shieldSize, double dT)
        {
            // The resist effect uses half the field size and the attract effect the full size. The
            // resist sphere used for physics is EnergyFieldSize/1.5, a little larger than its
            // effect.
            efResist.Create(MineSlayer.Settings.EnergyFieldSize/2, Color.Cyan, Vector3.One, 12, MineSlayer.Settings.EnergyFieldSize/2, 0.25f);
            efAttract.Create(MineSlayer.Settings.EnergyFieldSize, Color.Cyan, -Vector3.One, 12, MineSlayer.Settings.EnergyFieldSize, 0.55f);
            energyFieldAttract.Radius = MineSlayer.Settings.EnergyFieldSize;
            energyFieldResist.Radius = MineSlayer.Settings.EnergyFieldSize/1.5f;

            shield = new Shield(game, scale * 1.33f, position, shieldSize);

            delayTime = dT;
            
            // base.Create gets the settings shield value, but the two lines after it set both
            // Strength and PreviousStrength to the caller's shieldStrength.
            base.Create(pos, rotation, scale, moveSpeed, MineSlayer.Settings.PlayerShields, shieldSize);
            shield.PreviousStrength = shieldStrength;
            shield.Strength = shieldStrength;

            initialYPos = pos.Y;

            // Keys run from -600 at 0 ms up past the rest point to +200 at 700 ms, back to -50,
            // and settle at 0 by 1400 ms. The first key matches the 600-unit drop applied to
            // position.Y below.
            bounceCurve.Keys.Add(new CurveKey(0, -600));
            bounceCurve.Keys.Add(new CurveKey(700, 200));
            bounceCurve.Keys.Add(new CurveKey(1200, -50));
            bounceCurve.Keys.Add(new CurveKey(1400, 0));

            position.Y -= 600;

            // Engines are created after the drop, so their start point already matches the lowered
            // ship.
            engine1 = new Engine(game);
            engine1.Create(new Vector3(.7f, 3f, .7f), position + engine1Offset);

            engine2 = new Engine(game);
            engine2.Create(new Vector3(.7f, 3f, .7f), position + engine2Offset);


            superWeaponTime = 0;
            superEnergyTime = 0;

            // The looping field sound is fetched here, so Update can test ef.IsPlaying without a
            // null check.
            ef = Sound.Set("ef1_repeat");
        }

        public void SetColors(Vector3 mColor, Color sColor, Color eColor, Color wColor)
        {
            gun1.Color = wColor;
            gun2.Color = wColor;

            engine1.Color = eColor;
            engine2.Color = eColor;

            base.setColors(mColor, sColor);
        }

        /// <summary>
        /// Moves the ship along the exit curves and returns true once 4.5 s have passed since the
        /// first call. Curve time is in milliseconds, so 2 s in reads the keys at 2000: on the
        /// end-game path Z is then initialAttack.Z - 200.
        /// </summary>
        public bool flyToTarget(TimeSpan time, TimeSpan elapsedTime, bool endGame)
        {
            // Unlike Update, engine offsets here are scaled by scale.Y, so the flames stay
            // attached to a scaled ship.
            engine1.Update(time, position, engine1Offset * scale.Y, rotation);
            engine2.Update(time, position, engine2Offset * scale.Y, rotation);

            // The first call stretches the flames to length 12 and records the start time and
            // position for all later offsets.
            if (trajectoryTime == 0)
            {
                engine1.Scale = new Vector3(engine1.Scale.X, 12, engine1.Scale.Z);
                engine2.Scale = new Vector3(engine2.Scale.X, 12, engine1.Scale.Z);
                trajectoryTime = time.TotalSeconds;
                initialAttack = position;
            }

            if (endGame)
            {
                position.X = initialAttack.X + finalTrajectoryX.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);
                position.Y = initialAttack.Y + finalTrajectoryY.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);
                position.Z = initialAttack.Z + finalTrajectoryZ.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);

                rotation.X = finalRotationX.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);
                rotation.Z = finalRotationZ.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);
            }
            else
            {
                position.Y = initialAttack.Y + finalTrajectoryY2.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);
                position.Z = initialAttack.Z + finalTrajectoryZ2.Evaluate((float)(time.TotalSeconds - trajectoryTime) * 1000);
            }
            // Straightens the Y roll 0.08 rad per call while the scripted path flies.
            RollAlign();

            if (time.TotalSeconds > trajectoryTime + 4.5)
                return true;
            else
                return false;
        }

        /// <summary>
        /// One gameplay frame. Guns always update, so bullets in flight keep moving after death.
        /// Input, field, bobbing, timers and the death check run only while alive. Explode runs
        /// every frame either way.
        /// </summary>
        public void Update(TimeSpan time, TimeSpan elapsedTime, List<EnemyMine> enemyMines, List<PowerUp> powerUps, PlayerIndex playerIndex, ParticleSystem.ParticleSystem efParticles)
        {
            gun1.Update(time, elapsedTime);
            gun2.Update(time, elapsedTime);

            if (alive)
            {
                if (inPlay)
                    lifeTime += (int)elapsedTime.TotalMilliseconds;

                // Example: with 2500 ms of cover, a ship that has been in play for 1300 ms is
                // still invincible.
                if (lifeTime < invincibleTime) Invincible = true;
                else Invincible = false;

                //gun controls
                if (XInputHelper.GamePads[playerIndex].RightTrigger > .2f && inPlay)
                {
                    // With any weapon upgrade the spread shot is fired at the 100 ms cooldown,
                    // faster than the 133 ms used for the plain twin shot below.
                    if (MineSlayer.Players[PlayerNumber].WeaponLevel > 0)
                    {
                        gun1.CoolDown = superWeaponCoolDown;
                        gun2.CoolDown = superWeaponCoolDown;

                        // Only gun1's result decides the sound, so the pair makes one laser sound
                        // per volley. The two guns angle out by ±π/24 in opposite directions.
                        if (gun1.SuperShoot(new Vector3(0, 40, 0), new Vector3(5, 40, 0), position + gun1Offset, 0f, -MathHelper.PiOver4 / 6, time))
                            Sound.Play("laser1");
                        gun2.SuperShoot(new Vector3(0, 40, 0), new Vector3(-5, 40, 0), position + gun2Offset, 0f, +MathHelper.PiOver4 / 6, time);
                    }
                    else
                    {
                        gun1.CoolDown = normalWeaponCoolDown;
                        gun2.CoolDown = normalWeaponCoolDown;

                        if (gun1.shoot(Vector3.Up * 40, position + gun1Offset, time))
                            Sound.Play("laser1");
                        gun2.shoot(Vector3.Up * 40, position + gun2Offset, time);
                    }
                }

                //move controls
                if (XInputHelper.GamePads[playerIndex].ThumbStickLeftX != 0 && inPlay)
                {
                    // The same stick value moves the ship and sets the roll target, so the bank
                    // follows how hard the stick is pushed.
                    moveHorizontal(XInputHelper.GamePads[playerIndex].ThumbStickLeftX);
                    Roll(XInputHelper.GamePads[playerIndex].ThumbStickLeftX);

                }
                if (XInputHelper.GamePads[playerIndex].ThumbStickLeftX == 0 && inPlay)
                {
                    RollAlign();
                }
                if (XInputHelper.GamePads[playerIndex].ThumbStickLeftY != 0 && inPlay)
                {
                    // Example: stick Y of -0.5 shortens each flame by 3.
                    float scaleY = 6f * XInputHelper.GamePads[playerIndex].ThumbStickLeftY;
                    moveVertical(XInputHelper.GamePads[playerIndex].ThumbStickLeftY);
                    // The engine flame grows or shrinks with vertical stick, up to ±6 on top of
                    // the base length.
                    engine1.Scale = new Vector3(engine1.InitialScale.X, engine1.InitialScale.Y + scaleY, engine1.InitialScale.Z);
                    engine2.Scale = new Vector3(engine2.InitialScale.X, engine2.InitialScale.Y + scaleY, engine2.InitialScale.Z);
                }
                if (XInputHelper.GamePads[playerIndex].ThumbStickLeftY == 0 && inPlay)
                {
                    engine1.resetScale();
                    engine2.resetScale();
                }

                //field controls
                if (XInputHelper.GamePads[playerIndex].LeftTrigger > .1f && inPlay)
                {
                    // FieldPolarity false means attract. A field power-up flips it, and death
                    // resets it to attract.
                    if (!MineSlayer.Players[PlayerNumber].FieldPolarity)
                    {
                        resistOn = false;
                        attractOn = true;

                        efAttract.efUpdate(elapsedTime, position, XInputHelper.GamePads[playerIndex].LeftTrigger);
                        attractMines(enemyMines, XInputHelper.GamePads[playerIndex].LeftTrigger, powerUps);
                    }
                    else
                    {
                        resistOn = true;
                        attractOn = false;

                        efResist.efUpdate(elapsedTime, position, XInputHelper.GamePads[playerIndex].LeftTrigger);
                        resistMines(enemyMines, XInputHelper.GamePads[playerIndex].LeftTrigger, powerUps);
                    }
                    // Restarts the looping cue whenever it has stopped, so the sound lasts as long
                    // as the trigger is held.
                    if (!ef.IsPlaying)
                        ef = Sound.Play("ef1_repeat");
                }
                // Release is tested for exactly 0, so a trigger between 0 and 0.1 runs neither
                // branch and leaves the field state from the last frame.
                if (XInputHelper.GamePads[playerIndex].LeftTrigger == 0)
                {
                    if (Sound.Playing(ef))
                        Sound.Stop(ef);
                    resistOn = false;
                    attractOn = false;
                    GamePad.SetVibration(playerIndex, 0f, 0f);
                }


                //up and down all the time
                if (inPlay)
                    position.Z += (float)Math.Sin(time.TotalMilliseconds / 200) / 2;

                engine1.Update(time, position, engine1Offset, rotation);
                engine2.Update(time, position, engine2Offset, rotation);

                // The field spheres are re-centred after movement, so next frame's field checks
                // use the ship's new position.
                energyFieldAttract.Center = position;
                energyFieldResist.Center = position;
                shield.Update(elapsedTime, position);

                if (superWeaponTime > 0)
                    superWeaponTime -= elapsedTime.TotalSeconds;

                if (superEnergyTime > 0)
                    superEnergyTime -= elapsedTime.TotalSeconds;

                //damage
                if (shield.Strength <= 0)
                {
                    alive = false;
                    lifeTime = 0;
                    MineSlayer.Players[PlayerNumber].Lives--;
                    MineSlayer.Players[PlayerNumber].WeaponLevel = 0;
                    MineSlayer.Players[PlayerNumber].FieldPolarity = false;
                    Shutup();
                    Sound.Play("explosion");
                }
            }

            Explode(elapsedTime);
        }

        /// <summary>
        /// Menu frame: keeps the flames animating and turns the ship about Y at 2 rad/s of local
        /// time.
        /// </summary>
        public void MenuUpdate(TimeSpan time, TimeSpan localTime)
        {
            engine1.Update(time, position, engine1Offset, rotation);
            engine2.Update(time, position, engine2Offset, rotation);

            rotation.Y += (float)localTime.TotalSeconds * 2f;
        }

        /// <summary>
        /// Stops the field sound and vibration and hides both field effects; called on death.
        /// </summary>
        public void Shutup()
        {
            if (Sound.Playing(ef))
                Sound.Stop(ef);
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

            resistOn = false;
            attractOn = false;
        }

        /// <summary>
        /// Bullets draw even while dead. The explosion draws only while dead, in play and
        /// exploding. The hull and any active field draw only while alive.
        /// </summary>
        public void Render()
        {
            gun1.Draw();
            gun2.Draw();
             if (!alive)
            {
                if(inPlay && exploding)
                    explosion.Draw();
            }
            else
            {
                foreach (ModelMesh mesh in myModel.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        //set up the lighting stuff and what not
                        effect.EnableDefaultLighting();
                        effect.DiffuseColor = new Vector3(.6f, .6f, .6f);
                        effect.AmbientLightColor = new Vector3(1, 1, 1);
                        effect.SpecularColor = new Vector3(0, 0, 0);

                        // During invincibility the hull blinks every 500 ms. Example: lifeTime
                        // 1100 gives 100, under 250, so alpha is 0.25; lifeTime 1300 gives 300, so
                        // it is opaque.
                        effect.Alpha = Invincible && (lifeTime % 500) < 250 ? .25f : 1f;

                        //make the world matrix
                        effect.World = Matrix.CreateScale(scale) * Matrix.CreateRotationX(initialRotation.X) * Matrix.CreateRotationY(initialRotation.Y) * Matrix.CreateRotationZ(initialRotation.Z) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position) * transforms[mesh.ParentBone.Index];
                        effect.View = MineSlayer.Camera.View;
                        effect.Projection = MineSlayer.Camera.Projection;
                    }
                    mesh.Draw();
                }
                if (attractOn)
                    efAttract.Draw();
                if (resistOn)
                    efResist.Draw();
            }
        }

        /// <summary>
        /// A dead ship draws no engines, and the base engines are skipped too.
        /// </summary>
        public override void DrawEngines(Effect inEffect)
        {
            if (!alive)
                return;

            engine1.Draw(inEffect);
            engine2.Draw(inEffect);

            base.DrawEngines(inEffect);
        }
        public override void DrawShields(Effect inEffect)
        {
            if (!alive)
                return;

            // The base shield draws before this ship's own shield.
            base.DrawShields(inEffect);
            shield.Draw(inEffect);
        }

        /// <summary>
        /// this sets the horizontal position based on how much was passed in
        /// </summary>
        /// <param name="amount">amount of movment along x</param>
        public void moveHorizontal(float amount)
        {
            // && binds tighter than ||, so each side pairs a bound with a direction. Bounds are
            // checked before the step, so the ship can overshoot the ±(GameplayWidth + 100) limit
            // by one step of moveSpeed * amount.
            if ((position.X > -MineSlayer.Settings.GameplayWidth - gamePlayAreaBuffer) && amount < 0 || (position.X < MineSlayer.Settings.GameplayWidth + gamePlayAreaBuffer) && amount > 0)
                position.X += moveSpeed * amount;
        }

        /// <summary>
        /// this sets the vertical position based on how much was passed in
        /// </summary>
        /// <param name="amount">amount of movment along y</param>
        public void moveVertical(float amount)
        {
            // The ship may go up to gamePlayAreaBuffer past the top or the bottom edge.
            if (position.Y < MineSlayer.Settings.GameplayHeight + gamePlayAreaBuffer && amount > 0)
                position.Y += moveSpeed * amount;
            // Each direction has its own check, so a ship at the top limit can still move down.
            if (position.Y > -MineSlayer.Settings.GameplayHeight - gamePlayAreaBuffer && amount < 0)
                position.Y += moveSpeed * amount;
        }

        /// <summary>
        /// Nudges rotation.Y 0.08 rad per call toward angle, with a ±0.05 dead band. The step is
        /// smaller than the 0.1-wide band, so it settles inside the band without oscillating. The %
        /// keeps the angle within one turn and keeps its sign.
        /// </summary>
        public void rollToAngle(double angle)
        {
            rotation.Y = rotation.Y % (MathHelper.TwoPi);
            if (rotation.Y < angle - .05)
                rotation.Y += .08f;
            if (rotation.Y > angle + .05)
                rotation.Y -= .08f;
        }
        public void Roll(float amount)
        {
            // Example: full right stick, 1.0 times π/4, gives a target of π/4; stick 0.5 gives
            // π/8.
            double rollToAngleAmount = rollAngle * amount;

            rollToAngle(rollToAngleAmount);
        }

        public void RollAlign()
        {
            rollToAngle(0);
        }

        /// <summary>
        /// Collects each live power-up whose position lies inside the shield bounds. Setting InPlay
        /// false first means a pickup is counted once even if it overlaps on later frames.
        /// </summary>
        public override void recievePowerUp(List<PowerUp> powerUps)
        {
            foreach (PowerUp power in powerUps)
            {
                if ((shield.info.Contains(power.Position) == ContainmentType.Contains) &&
                    inPlay && alive && power.InPlay)
                {
                    power.InPlay = false;
                    Sound.Play("powerup");

                    if (power.PowerUpType) //this is a weapon upgrade
                    {
                        // Each weapon pickup adds 15 s and one weapon level, so levels and time
                        // stack.
                        superWeaponTime += 15;
                        MineSlayer.Players[PlayerNumber].WeaponLevel++;
                    }
                    else
                    {
                        MineSlayer.Players[PlayerNumber].FieldPolarity = !MineSlayer.Players[PlayerNumber].FieldPolarity;

                        superEnergyTime += 15;
                    }
                }
            }
        }
        
        /// <summary>
        /// Every mine inside the shield bounds hits the ship once. PreviousStrength is recorded
        /// first, and the mine leaves play whether or not the energy power-up absorbed the hit.
        /// </summary>
        public override void recieveDamage(List<EnemyMine> mineList, int damage)
        {
            foreach (EnemyMine mine in mineList)
            {
                if (!Invincible && (shield.info.Contains(mine.Position) == ContainmentType.Contains) &&
                    inPlay && alive && mine.InPlay)
                {
                    shield.PreviousStrength = shield.Strength;
                    if (superEnergyTime <= 0)
                    {
                        shield.Strength -= damage;
                        Sound.Play("sharpShield");
                    }
                    else
                        Sound.Play("ding");
                    mine.InPlay = false;
                }
            }
        }

        /// <summary>
        /// Checks every enemy ship in the stage against both guns' bullets.
        /// </summary>
        public void damageEnemies(EnemyLevel stage)
        {
            foreach (EnemyShip ship in stage.enemyArray)
            {
                gun1.damageEnemy(ship);
                gun2.damageEnemy(ship);
            }
        }

        /// <summary>
        /// Pushes mines and power-ups inside the resist sphere away from the ship. The push is
        /// stronger when closer and fades to zero at the rim. Z is zeroed so the push stays in the
        /// play plane. Example: mine 50 units right, radius 200: (50,0,0) × 0.0025 × 0.75 gives a
        /// push of about 0.094 in X at full trigger.
        /// </summary>
        public void resistMines(List<EnemyMine> enemyMines, float amount, List<PowerUp> powerUps)
        {
            Vector3 mod;
            foreach (EnemyMine em in enemyMines)
            {
                if (em.InPlay && energyFieldResist.Contains(em.Position) == ContainmentType.Contains)
                {
                    mod = (em.Position - position) * 0.0025f * (1f - (Vector3.Distance(em.Position, position) / energyFieldResist.Radius));
                    mod.Z = 0;
                    em.Acceleration = mod * amount;
                    // Marks the mine as affected by the field and sets its distortion type.
                    em.DistortType = 2;
                    em.isMagnetized = true;
                }
            }
            foreach (PowerUp pm in powerUps)
            {
                if (pm.InPlay && energyFieldResist.Contains(pm.Position) == ContainmentType.Contains)
                {
                    // Power-ups use a stronger factor, 0.0042, so they are pushed harder than
                    // mines at the same distance.
                    mod = (pm.Position - position) * 0.0042f * (1f - (Vector3.Distance(pm.Position, position) / energyFieldResist.Radius));
                    mod.Z = 0;
                    pm.Acceleration = mod * amount;
                }
            }
        }

        /// <summary>
        /// Pulls items inside the attract sphere toward the ship; negating the offset turns the
        /// push into a pull.
        /// </summary>
        public void attractMines(List<EnemyMine> enemyMines, float amount, List<PowerUp> powerUps)
        {
            Vector3 mod;
            foreach (EnemyMine em in enemyMines)
            {
                if (em.InPlay && energyFieldAttract.Contains(em.Position) == ContainmentType.Contains)
                {
                    mod = (em.Position - position) * 0.0032f * (1f - (Vector3.Distance(em.Position, position) / energyFieldAttract.Radius));
                    mod.Z = 0;
                    // Tripling then dividing X by 3 leaves X unchanged and triples only Y.
                    // Example: mine at (+60,+60), radius 240: factor ≈ 0.00207 gives (0.124,
                    // 0.124), then (0.124, 0.372), and the pull is (-0.124, -0.372).
                    mod *= 3;
                    mod.X /= 3;
                    em.Acceleration = -mod * amount;
                    em.DistortType = 2;
                    em.isMagnetized = true;
                }
            }
            foreach (PowerUp pm in powerUps)
            {
                if (pm.InPlay && energyFieldAttract.Contains(pm.Position) == ContainmentType.Contains)
                {
                    // Power-ups get the plain pull, without the extra vertical weighting.
                    mod = (pm.Position - position) * 0.0032f * (1f - (Vector3.Distance(pm.Position, position) / energyFieldAttract.Radius));
                    mod.Z = 0;
                    pm.Acceleration = -mod * amount;
                }
            }
        }

    }
}
