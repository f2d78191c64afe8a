/*
 * Base for 3D objects that bounce into place along a curve. Each carries a shield that absorbs
 * mines and collects power-ups, and it blows up with a point-sprite explosion once killed. An
 * object is built once, and Create readies it for each life. The alive and inPlay flags gate every
 * step, and Explode runs during the span where alive is false but inPlay is still true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using MissileDefender.ParticleSystem;

namespace MissileDefender
{
    class ModelItem
    {
        public delegate void ExplosionDelegate(Vector3 position, int size);

        protected Model myModel;
        protected Matrix[] transforms;

        protected Vector3 initialPosition;

        protected Vector3 position;
        protected Vector3 initialRotation;
        protected Vector3 rotation;
        protected Vector3 scale;

        protected Game game;

        protected float moveSpeed;
        protected double delayTime;

        /// <summary>
        /// A destroyed object (alive false) stays in play until its explosion finishes.
        /// </summary>
        protected bool inPlay;
        protected bool alive;
        protected Vector3 modelColor;
        public Shield shield;
        public bool exploding;

        #region Explosion Properties
        protected GraphicsDevice device;
        protected Effect effect;
        protected TimeSpan gameTime;
        protected explosionPointSpriteSystem explosion;
        #endregion

        #region Animation properties
        protected Curve bounceCurve;
        protected double startTime;
        #endregion

        #region Particle System
        protected ParticleSystemList pList;
        #endregion

        public ExplosionDelegate ExplosionCallBack;

        public bool Alive
        {
            get { return this.alive; }
            set { this.alive = value; }
        }

        public bool InPlay
        {
            get { return this.inPlay; }
            set { this.inPlay = value; }
        }

        public Vector3 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        public Vector3 Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        protected float initialYPos = 0;
        public ModelItem(Game g)
        {
            game = g;
            inPlay = false;
            alive = false;
            startTime = 0;

            bounceCurve = new Curve();
            // Constant loops hold the first key's value before the curve starts and the last key's
            // value after it ends.
            bounceCurve.PreLoop = CurveLoopType.Constant;
            bounceCurve.PostLoop = CurveLoopType.Constant;


            IGraphicsDeviceService graphics =
            (IGraphicsDeviceService)game.Services.
            GetService(typeof(IGraphicsDeviceService));
            device = graphics.GraphicsDevice;
            explosion = new explosionPointSpriteSystem(game);
            // The explosion system is made once and only rewound by Create, so a reused object
            // keeps the same one across lives.
            explosion.Create(4, Color.Yellow, new Vector3(.5f, 0, 0), 200, 40);
        }

        public void Create(Vector3 pos, Vector3 rot, Vector3 s, 
                           float ms, int shieldStrength, float shieldSize)
        {
            // A startTime of 0 makes bounceToPos start a new bounce on its next call, so clearing
            // it here lets a reused object bounce in again.
            startTime = 0;
            inPlay = false;
            // Create leaves the object alive but out of play and does not touch shield.InPlay;
            // bounceToPos sets that when the bounce ends.
            alive = true;

            initialRotation = rot;
            rotation = Vector3.Zero;
            
            explosion.currentTime = 0;
            
            position = pos;
            scale = s;
            moveSpeed = ms;

            shield.Strength = shieldStrength;
            shield.MaxStrength = shieldStrength;
            shield.PreviousStrength = shieldStrength;
        }

        public virtual void setColors(Vector3 mColor, Color sColor)
        {
            modelColor = mColor;
            shield.Color = sColor;
        }

        public void reset()
        {
            inPlay = false;
            alive = false;
        }

        public virtual void recieveDamage(List<EnemyMine> mineList, int damage)
        {
            // Each armed, in-play mine inside the shield bounds costs damage and is removed from
            // play. Example: with strength 5, damage 1 and two such mines, strength ends at 3 and
            // PreviousStrength at 4.
            if (!alive || !inPlay) return;
            foreach (EnemyMine e in mineList)
            {
                if (inPlay && alive && e.InPlay && e.IsArmed && shield.info.Contains(e.Position) == ContainmentType.Contains)
                {
                    shield.PreviousStrength = shield.Strength;
                    shield.Strength -= damage;
                    e.InPlay = false;
                    Sound.Play("sharpShield");
                }
            }
        }

        public virtual void recievePowerUp(List<PowerUp> powerUps)
        {
            foreach (PowerUp p in powerUps)
            {
                // Beyond taking the power-up out of play and playing a sound, this base version
                // applies no effect.
                if (inPlay && alive && p.InPlay && shield.info.Contains(p.Position) == ContainmentType.Contains)
                {
                    p.InPlay = false;
                    Sound.Play("powerup");
                }
            }
        }

        public virtual void DrawShields(Effect inEffect)
        {
        }

        public virtual void DrawEngines(Effect inEffect)
        {
        }

        public bool bounceToPos(TimeSpan time, float speed)
        {
            // The first call sets the start delayTime milliseconds ahead. Elapsed time stays
            // negative until then, and the constant pre-loop holds the curve's first value. Speed
            // scales time, so at 2 the bounce runs twice as fast.
            if (startTime == 0) startTime = time.TotalMilliseconds + delayTime;
            double elapsedTime = time.TotalMilliseconds - startTime;
            elapsedTime *= speed;

            // Reads the last key, so the curve must hold at least one key. Past that point the
            // shield enters play, and position.Y keeps the last value the curve gave it.
            if ((float)elapsedTime > bounceCurve.Keys[bounceCurve.Keys.Count-1].Position)
            {
                shield.InPlay = true;
                return true;
            }

            position.Y = bounceCurve.Evaluate((float)elapsedTime) + initialYPos;

            return false;
        }

        protected void Explode(TimeSpan elapsedTime)
        {
            if (!alive && inPlay)
            {
                if (!exploding)
                {
                    // Moving the shield centre far away stops its containment tests from matching
                    // mines or power-ups during the blast.
                    shield.info.Center = new Vector3(-9999999, -99999999, -99999999);
                    explosion.Update(elapsedTime, position);
                    exploding = true;
                    // The callback fires once per death, on the first exploding step, with size 1.
                    if(ExplosionCallBack != null) ExplosionCallBack(position, 1);
                }
                else
                {
                    explosion.Update(elapsedTime);
                    // Once the explosion's clock passes 1, the object leaves play and later
                    // Explode calls do nothing.
                    if (explosion.currentTime > 1)
                    {
                        exploding = false;
                        inPlay = false;
                    }
                }
            }
        }
    }

}
