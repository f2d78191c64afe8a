#region File Description
//-----------------------------------------------------------------------------
// MissileModel.cs
//
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace MissileDefender
{
    /// <summary>
    /// Models a single missile that rises into place, spins and wobbles while in play, and later
    /// climbs away along fixed curves when flyToTarget is driven. Create must run before Update,
    /// flyToTarget, setColors or DrawEngines, because it builds the engine and the trajectory
    /// curves those methods use. Each frame, Update keeps the engine and shield in step with the
    /// missile, and it kills the missile once shield strength reaches zero. Render then draws the
    /// meshes, or only the explosion once the missile is dead. trajectoryTime is shared state: zero
    /// means the final flight has not started, and DrawShields shows the shield only while it is
    /// zero.
    /// </summary>
    class MissileModel : ModelItem
    {
        Engine engine1;
        Vector3 engine1Offset;

        Curve finalTrajectoryY;
        Curve finalTrajectoryZ;

        /// <summary>
        /// Zero until the first flyToTarget call, which sets it to that frame's total game seconds.
        /// </summary>
        double trajectoryTime = 0;
        /// <summary>
        /// Position captured when the final flight starts; flyToTarget adds the curve offsets to
        /// this, not to the current position, so they never accumulate.
        /// </summary>
        Vector3 initialAttack;

        public MissileModel(Game g) : base(g)
        {
            myModel = MineSlayer.ContentManager.Load<Model>(@"Content\Models\Generic_Missile");
            transforms = new Matrix[myModel.Bones.Count];
            myModel.CopyAbsoluteBoneTransformsTo(transforms);
        }

        public void Create(Vector3 pos,
                            Vector3 rotation,
                            Vector3 scale,
                            float moveSpeed,
                            int shieldStrength,
                            float shieldSize,
                            double dT)
        {
            // Spawns 300 units below the requested height, which matches the -300 first key of
            // bounceCurve.
            initialPosition = new Vector3(pos.X, pos.Y - 300, pos.Z);
            engine1Offset = new Vector3(0, -9, -0);
            bounceCurve.Keys.Add(new CurveKey(0, -300));
            bounceCurve.Keys.Add(new CurveKey(700, 200));
            bounceCurve.Keys.Add(new CurveKey(1200, -50));
            bounceCurve.Keys.Add(new CurveKey(1400, 0));
            initialYPos = pos.Y;

            finalTrajectoryY = new Curve();
            finalTrajectoryZ = new Curve();
            
            // Keys are in milliseconds, because flyToTarget multiplies elapsed seconds by 1000;
            // the flight stops after 2500 ms, before the 5000 ms keys are reached.
            finalTrajectoryY.Keys.Add(new CurveKey(0, 0));
            finalTrajectoryY.Keys.Add(new CurveKey(5000, 13000));

            finalTrajectoryZ.Keys.Add(new CurveKey(0, 0));
            finalTrajectoryZ.Keys.Add(new CurveKey(1000, -1000));
            finalTrajectoryZ.Keys.Add(new CurveKey(5000, -2500));

            delayTime = dT;

            engine1 = new Engine(game);
            // The engine offset is scaled by scale.Y, so for example scale.Y = 2 puts the engine
            // at (0, -18, 0) from the missile.
            engine1.Create(new Vector3(0.8f, 3, 0.8f), initialPosition + engine1Offset * scale.Y);

            shield = new MissileShield(game, scale * 20f, position);
            this.Create(initialPosition, rotation, scale, moveSpeed, MineSlayer.Settings.MissileShields, shieldSize);
            // Starts the shield with no previous strength and the caller's current strength.
            shield.PreviousStrength = 0;
            shield.Strength = shieldStrength;
        }

        public void setColors(Vector3 mColor, Color sColor, Color eColor, Color wColor)
        {
            engine1.Color = eColor;
            base.setColors(mColor, sColor);
        }

        public bool flyToTarget(TimeSpan time, TimeSpan elapsedTime)
        {
            engine1.Update(time, position, engine1Offset * scale.Y, rotation);

            // On the first call, records the start time and position that every later frame
            // measures from.
            if (trajectoryTime == 0)
            {
                trajectoryTime = time.TotalSeconds;
                initialAttack = position;
            }

            // Elapsed time is converted to milliseconds, for example 1.2 s after the start
            // evaluates the curve at 1200.
            position.Y = initialAttack.Y + finalTrajectoryY.Evaluate((float)(time.TotalSeconds - trajectoryTime)*1000f);
            position.Z = initialAttack.Z + finalTrajectoryZ.Evaluate((float)(time.TotalSeconds - trajectoryTime)*1000f);

            // Reports true only once more than 2.5 seconds have passed since the final flight
            // began.
            if (time.TotalSeconds > trajectoryTime + 2.5) return true;
            return false;
        }

        public override void recievePowerUp(System.Collections.Generic.List<PowerUp> powerUps)
        {
            if (!alive || !inPlay)
                return;

            foreach (PowerUp pow in powerUps)
            {
                // A power-up counts only if its position lies inside the shield's bounds; clearing
                // InPlay stops a second missile or frame from collecting it again.
                if (shield.info.Contains(pow.Position) == ContainmentType.Contains
                    && inPlay 
                    && alive 
                    && pow.InPlay)
                {
                    pow.InPlay = false;
                    Sound.Play("powerup");
                    // Refills the shield fully rather than adding to it.
                    shield.Strength = shield.MaxStrength;
                }
            }
        }

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            if (alive)
            {
                if (inPlay)
                {
                    // Spins 0.045 radians per call, so the spin speed depends on the frame rate.
                    rotation.Y += 0.045f;
                    // Adds a per-frame Z drift of at most ±0.5 units, with a period of 2π × 0.2 ≈
                    // 1.26 seconds.
                    position.Z += ((float)(Math.Sin(time.TotalSeconds / .200) / 2.0f));

                }
                engine1.Update(time, position, engine1Offset * scale.Y, rotation);

                shield.Update(elapsedTime, position);

                // A depleted shield destroys the missile and resets the MineKills counter.
                if (shield.Strength <= 0)
                {
                    alive = false;
                    MineSlayer.MissileTracker.MineKills = 0;
                    Sound.Play("bigExplosion");
                }
            }

            // Runs every frame, alive or not, so an explosion that has started can keep advancing
            // after death.
            this.Explode(elapsedTime);
        }

        public override void DrawEngines(Effect inEffect)
        {
            if (!alive)
                return;

            base.DrawEngines(inEffect);
            engine1.Draw(inEffect);
        }

        public override void DrawShields(Effect inEffect)
        {
            base.DrawShields(inEffect);

            // The shield is hidden once flyToTarget has started the final flight.
            if (trajectoryTime == 0)
                shield.Draw(inEffect);
        }

        public void Render()
        {
            if (!alive)
            {
                // A dead missile draws only its explosion, and only while it is in play and
                // exploding.
                if (inPlay && exploding)
                    explosion.Draw();
                return;
            }

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    if (mesh.Name == "MP01")
                        effect.DiffuseColor = new Vector3(.5f, .5f, .5f);

                    if (mesh.Name == "Rocket Noz")
                        effect.DiffuseColor = new Vector3(.5f, .5f, .5f);

                    if (mesh.Name == "Missile Ri")
                        effect.DiffuseColor = new Vector3(0, 0, .5f);

                    if (mesh.Name == "Warhead/Gu")
                        effect.DiffuseColor = new Vector3(0, 0, .5f);

                    // Mesh names are matched exactly, including the trailing space here; only the
                    // fins take the caller's modelColor.
                    if (mesh.Name == "Fins ")
                        effect.DiffuseColor = modelColor;

                    effect.SpecularColor = new Vector3(.2f, .2f, .5f);
                    effect.AmbientLightColor = new Vector3(.2f, .2f, .2f);

                    effect.FogEnabled = true;
                    effect.FogColor = new Vector3(.45f, .45f, .65f);
                    effect.FogStart = 100;
                    effect.FogEnd = 4200;

                    // XNA applies these matrices left to right: bone transform, then scale, then
                    // initial rotation, then current rotation on X, Y and Z, then translation to
                    // the world position.
                    effect.World = transforms[mesh.ParentBone.Index]
                    * Matrix.CreateScale(scale)
                    * Matrix.CreateRotationX(initialRotation.X)
                    * Matrix.CreateRotationY(initialRotation.Y)
                    * Matrix.CreateRotationZ(initialRotation.Z)
                    * Matrix.CreateRotationX(rotation.X)
                    * Matrix.CreateRotationY(rotation.Y)
                    * Matrix.CreateRotationZ(rotation.Z)
                    * Matrix.CreateTranslation(position);

                    effect.View = MineSlayer.Camera.View;
                    effect.Projection = MineSlayer.Camera.Projection;
                }
                mesh.Draw();
            }
        }

    }
}
