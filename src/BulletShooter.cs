/*
 * Keeps a fixed pool of 64 player bullets that are fired, advanced, drawn and tested against enemy
 * shields. A shot claims the first bullet whose InPlay flag is clear, and it is refused when no
 * bullet is free or the cooldown since the last accepted shot has not passed. A hit clears the
 * flag, which returns that bullet to the pool. Update and Draw touch only bullets in play, and
 * Draw wraps them in temporary blend and alpha-test states.
 */
using System;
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
    class BulletShooter
    {
        private VertexDeclaration declaration;

        private Vector3 position;
        private Color color;
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
        private Vector3 scale;
        /// <summary>
        /// Minimum gap in milliseconds between accepted shots, compared against
        /// TimeSpan.TotalMilliseconds in shoot and SuperShoot.
        /// </summary>
        private float coolDown;
        public float CoolDown
        {
            get { return coolDown; }
            set { coolDown = value; }
        }
        /// <summary>
        /// Time of the last accepted shot; it starts at zero, so the first shot needs a time later
        /// than coolDown milliseconds.
        /// </summary>
        private TimeSpan lastFireTime;

        PlayerBullet[] bullets = new PlayerBullet[64];

        private GraphicsDevice graphics;
        private Effect effect;

        public BulletShooter(Game game, Vector3 pos, Vector3 s, float interval)
        {
            // The graphics device comes from the game's service container, so the graphics device
            // service must be registered before this constructor runs.
            IGraphicsDeviceService graphicsService = (IGraphicsDeviceService)game.Services.GetService(
                typeof(IGraphicsDeviceService));
            graphics = graphicsService.GraphicsDevice;
            declaration = new VertexDeclaration(graphics, VertexPositionColor.VertexElements);
            position = pos;
            scale = s;
            coolDown = interval;
            effect = MineSlayer.ContentManager.Load<Effect>("Content\\Effects\\Engines");
            for (int i = 0; i < bullets.Length; i++)
            {
                // Each bullet is created at the shooter's position with zero velocity; shoot later
                // supplies its real velocity and position.
                bullets[i] = new PlayerBullet(game, s, position, Vector3.Zero, declaration);
                bullets[i].Color = color;
            }
        }

        /// <summary>
        /// Returns true only when a bullet was launched; a refused call leaves lastFireTime
        /// unchanged, so the cooldown keeps running from the last accepted shot.
        /// </summary>
        public bool shoot(Vector3 vel, Vector3 pos, TimeSpan time)
        {
            int i;
            for (i = 0; i < bullets.Length; i++)
            {
                if (!bullets[i].InPlay)
                {
                    break;
                }
            }
            if (i >= bullets.Length)
                return false;
            // The time must be strictly later than the cooldown allows: with coolDown 200 and a
            // last shot at 1000 ms, a call at 1200 ms is refused and one at 1201 ms fires.
            if (time.TotalMilliseconds>(lastFireTime.TotalMilliseconds + coolDown))
            {
                bullets[i].shoot(vel, pos);
                lastFireTime = time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fires two bullets from one position with separate velocities and angles, sharing a
        /// single cooldown check and a single lastFireTime update.
        /// </summary>
        public bool SuperShoot(Vector3 vel1, Vector3 vel2, Vector3 pos, float angle1, float angle2, TimeSpan time)
        {
            int i;
            for (i = 0; i < bullets.Length; i++)
            {
                if (!bullets[i].InPlay)
                {
                    break;
                }
            }
            // The second bullet takes the next free slot after i; without one the volley is
            // refused.
            int j;
            for (j = i + 1; j < bullets.Length; j++)
            {
                if (!bullets[j].InPlay)
                {
                    break;
                }
            }
            // If the first search found no free slot, j starts past the end, so this check also
            // refuses the volley.
            if(j >= bullets.Length)
                return false;
            if (time.TotalMilliseconds > (lastFireTime.TotalMilliseconds + coolDown))
            {
                bullets[i].shoot(vel1, pos, angle1);
                bullets[j].shoot(vel2, pos, angle2);
                lastFireTime = time;
                return true;
            }
            return false;
        }

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            for (int i = 0; i < bullets.Length; i++)
            {
                if (bullets[i].InPlay)
                    bullets[i].Update(time, elapsedTime);
            }
        }

        public void Draw()
        {
            // The nine render states changed below are saved first, so the end of Draw can put
            // them back.
            bool alphaBlendEnable = graphics.RenderState.AlphaBlendEnable;
            BlendFunction alphaBlendOperation = graphics.RenderState.AlphaBlendOperation;
            Blend alphaSrcBlend = graphics.RenderState.SourceBlend;
            Blend alphaDstBlend = graphics.RenderState.DestinationBlend;
            bool separateAlphaBlendEnabled = graphics.RenderState.SeparateAlphaBlendEnabled;
            bool alphaTestEnable = graphics.RenderState.AlphaTestEnable;
            CompareFunction alphaFunction = graphics.RenderState.AlphaFunction;
            int referenceAlpha = graphics.RenderState.ReferenceAlpha;
            bool depthBufferWriteEnable = graphics.RenderState.DepthBufferWriteEnable;
            // Here and in the restore block, a state is only written when it differs from the
            // wanted value.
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
            // An alpha test with Greater against reference 0 discards pixels whose alpha is
            // exactly zero.
            if (!graphics.RenderState.AlphaTestEnable)
                graphics.RenderState.AlphaTestEnable = true;
            if (graphics.RenderState.AlphaFunction != CompareFunction.Greater)
                graphics.RenderState.AlphaFunction = CompareFunction.Greater;
            if (graphics.RenderState.ReferenceAlpha != 0)
                graphics.RenderState.ReferenceAlpha = 0;
            if (!graphics.RenderState.DepthBufferWriteEnable)
                graphics.RenderState.DepthBufferWriteEnable = true;
            // Clockwise faces are culled while bullets draw; the cull mode is not among the saved
            // states and is set to counter-clockwise culling afterwards.
            graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
            // Begin and End bracket all bullet draws, so each bullet's Draw receives an effect
            // that has already begun.
            effect.Begin();
            for (int i = 0; i < bullets.Length; i++)
            {
                if (bullets[i].InPlay)
                    bullets[i].Draw(effect);
            }
            effect.End();
            graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            if (graphics.RenderState.AlphaBlendEnable != alphaBlendEnable)
                graphics.RenderState.AlphaBlendEnable = alphaBlendEnable;
            if (graphics.RenderState.AlphaBlendOperation != alphaBlendOperation)
                graphics.RenderState.AlphaBlendOperation = alphaBlendOperation;
            if (graphics.RenderState.SourceBlend != alphaSrcBlend)
                graphics.RenderState.SourceBlend = alphaSrcBlend;
            if (graphics.RenderState.DestinationBlend != alphaDstBlend)
                graphics.RenderState.DestinationBlend = alphaDstBlend;
            if (graphics.RenderState.SeparateAlphaBlendEnabled != separateAlphaBlendEnabled)
                graphics.RenderState.SeparateAlphaBlendEnabled = separateAlphaBlendEnabled;
            if (graphics.RenderState.AlphaTestEnable != alphaTestEnable)
                graphics.RenderState.AlphaTestEnable = alphaTestEnable;
            if (graphics.RenderState.AlphaFunction != alphaFunction)
                graphics.RenderState.AlphaFunction = alphaFunction;
            if (graphics.RenderState.ReferenceAlpha != referenceAlpha)
                graphics.RenderState.ReferenceAlpha = referenceAlpha;
            if (graphics.RenderState.DepthBufferWriteEnable != depthBufferWriteEnable)
                graphics.RenderState.DepthBufferWriteEnable = depthBufferWriteEnable;
        }

        /// <summary>
        /// Every in-play bullet whose position the enemy's shield bounds report as contained counts
        /// as a separate hit, and hits only score while the enemy is both alive and in play.
        /// </summary>
        public void damageEnemy(EnemyShip enemy)
        {
            for (int i = 0; i < bullets.Length; i++)
            {
                if (bullets[i].InPlay)
                    if (enemy.Alive && enemy.InPlay &&
                        enemy.shield.info.Contains(bullets[i].Position) == ContainmentType.Contains)
                    {
                        // Taking the bullet out of play stops it from hitting again and frees its
                        // slot for the next shot.
                        bullets[i].InPlay = false;
                        // Each hit saves the prior value and then lowers strength by one: with
                        // strength 5 and two bullets inside in one call, strength ends at 3 and
                        // PreviousStrength at 4.
                        enemy.shield.PreviousStrength = enemy.shield.Strength;
                        enemy.shield.Strength -= 1;
                        Sound.Play("softShield");
                    }
            }
        }
    }
}
