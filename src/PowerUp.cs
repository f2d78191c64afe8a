/*
 * Moves a pick-up by a per-frame velocity and a one-frame acceleration, and keeps a small body
 * sphere and a larger shield sphere following it. The pick-up leaves play once it drifts past a
 * margin around the play area. Draw renders the body with the engine effect; the shield is drawn
 * on its own with an effect passed in by the caller.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    /// <summary>
    /// A falling pick-up: the weapon upgrade, or the energy one that reverses the field. The
    /// magnetic fields set its acceleration, which lasts one frame.
    /// </summary>
    class PowerUp : SphereItem
    {
        bool isWeapon;
        Shield body;
        Shield shield;

        /// <summary>
        /// True for the weapon upgrade, false for the energy one.
        /// </summary>
        public bool PowerUpType
        {
            get { return isWeapon; }
        }

        public PowerUp(Game game, Vector3 s, Vector3 pos, Vector3 vel, bool isWeapon)
            : base(game, s, pos, vel)
        {
            this.isWeapon = isWeapon;
            acceleration = Vector3.Zero;
            effect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\Engines");
            col = isWeapon ? Color.Red : Color.Cyan;

            body = new Shield(game, s, pos, 4f);
            body.Color = col;
            shield = new Shield(game, s, pos, 12f);
            shield.Color = col;
        }

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            gameTime = time;
            // Velocity and position change per call, not per second, and acceleration is zeroed
            // afterwards, so any force must be set again before each Update.
            velocity += acceleration;
            position += velocity;
            acceleration = Vector3.Zero;
            body.Update(elapsedTime, position);
            shield.Update(elapsedTime, position);

            float margin = MineSlayer.Settings.EnergyFieldSize;
            // With height 600, width 800 and margin 250, Y stays in play from -850 to 1650 and X
            // from -1250 to 1250.
            if (position.Y < -MineSlayer.Settings.GameplayHeight - margin
                || position.Y > MineSlayer.Settings.GameplayHeight + 800 + margin
                || position.X < -MineSlayer.Settings.GameplayWidth - 200 - margin
                || position.X > MineSlayer.Settings.GameplayWidth + 200 + margin)
                inPlay = false;
        }

        public void Draw()
        {
            if (!inPlay)
                return;
            effect.Parameters["time"].SetValue((float)gameTime.TotalMilliseconds);
            effect.Begin();
            body.Draw(effect);
            effect.End();
        }

        public void DrawShields(Effect inEffect)
        {
            shield.Draw(inEffect);
        }
    }
}
