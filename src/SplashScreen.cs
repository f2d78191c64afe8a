/*
 * Plays two logo sequences as a timed state machine: screen picks the logo set and stage the step
 * within it, and each Update either fades logoFadeValue in, counts down hold_time, or fades it out
 * and moves to the next screen. Draw reads the same screen and stage to choose which textures to
 * show, using logoFadeValue as their alpha, and sets Done once no screen is left to draw.
 * LoadGraphicsContent must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;

namespace MissileDefender
{
    public class SplashScreen
    {

        SpriteBatch spriteBatch;
        Texture2D TALVEDEXSplash1;
        Texture2D TALVEDEXSplash2;
        Texture2D LORLEZASplash1;
        Texture2D LORLEZASplash2;

        public bool Done = false;

        float hold_time;
        /// <summary>
        /// At 750 alpha units per second a fade between 0 and 255 takes 0.34 seconds; the pause
        /// times are in seconds.
        /// </summary>
        float logoFadeSpeed = 750f;
        float logoFadeValue;
        float talvedex_pause_time = 1.5f;
        float lorleza_pause_time = 2f;
        float brief_pause_time = .2f;

        int screen = 0;
        int stage = 0;
        Vector2 viewPortCenter;
        public SplashScreen(GraphicsDeviceManager graphics)
        {
            // The halves are integer divisions before conversion; a 1280 by 720 viewport gives
            // (640, 360).
            viewPortCenter = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2);

        }

        public void LoadGraphicsContent(GraphicsDeviceManager graphics, ContentManager content)
        {
            TALVEDEXSplash1 = content.Load<Texture2D>(@"Content\Textures\TALVEDEX_Splash1");
            TALVEDEXSplash2 = content.Load<Texture2D>(@"Content\Textures\TALVEDEX_Splash2");
            LORLEZASplash1 = content.Load<Texture2D>(@"Content\Textures\LORLEZA_Splash1");
            LORLEZASplash2 = content.Load<Texture2D>(@"Content\Textures\LORLEZA_Splash2");
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
        }
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;


            // Fade-in stages. For screen 0: stage 0 fades in the first image, 1 holds 0.2 s, 2
            // fades in the second over it, 3 holds 1.5 s, 4 fades both out.
            if ((screen == 0 && stage == 0) || (screen == 0 && stage == 2) || (screen == 1 && stage == 0) || (screen == 2 && stage == 0))
            {
                if (logoFadeValue < 255f)
                {
                    logoFadeValue += elapsed * logoFadeSpeed;
                    if (logoFadeValue >= 255f)
                    {
                        logoFadeValue = 255f;
                        // The first image of each screen gets a brief hold; the second Talvedex
                        // image gets the longer one.
                        if ((screen == 0 && stage == 0) || (screen == 1 && stage == 0))
                        {
                            hold_time = brief_pause_time;
                        }
                        else
                        {
                            hold_time = talvedex_pause_time;
                        }
                        stage += 1;
                    }
                }
            }
            else if ((screen == 0 && stage == 1) || (screen == 0 && stage == 3) || (screen == 1 && stage == 1) || (screen == 1 && stage == 2) || (screen == 2 && stage == 1))
            {
                // Hold stages; hold_time was set when the preceding fade or hold finished, and
                // each expiry advances one stage.
                hold_time -= elapsed;
                if (hold_time < 0f)
                {
                    if (screen == 0 && stage == 1)
                    {
                        // Resetting alpha here lets the second Talvedex image fade in over the
                        // first, which is now drawn opaque.
                        logoFadeValue = 0f;
                        SplashSound.Play("Piano_spell");
                    }
                    if (screen == 1 && stage ==1)
                    {
                        // The Lorleza screen holds twice: once briefly before the image swap and
                        // sound, then for this longer pause.
                        hold_time = lorleza_pause_time;
                        SplashSound.Play("Metal_slam");
                    }
                    stage += 1;
                }
            }
            else if ((screen == 0 && stage == 4) || (screen == 1 && stage == 3) || (screen == 2 && stage == 2))
            {

                // Fade-out stages; reaching zero moves to the next screen at stage 0 and leaves
                // logoFadeValue at 0 for that screen's fade-in.
                if (logoFadeValue > 0f)
                {
                    logoFadeValue -= elapsed * logoFadeSpeed;
                    if (logoFadeValue <= 0)
                    {
                        logoFadeValue = 0f;
                        screen += 1;
                        stage = 0;
                    }
                }
            }
        }
        public void Draw(GraphicsDeviceManager graphics, GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // Position and origin are both the viewport center, so a texture the size of the
            // viewport is drawn with its top-left at the screen corner.
            if (screen == 0 && stage < 2)
            {
                spriteBatch.Draw(TALVEDEXSplash1, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0f, viewPortCenter, 1f, SpriteEffects.None, 0);
            }
            else if (screen == 0 && stage == 2)
            {
                // In stage 2 the first image stays fully opaque while the second fades in over it,
                // so the swap shows no dark gap.
                spriteBatch.Draw(TALVEDEXSplash1, viewPortCenter, null, Color.White, 0f, viewPortCenter, 1f, SpriteEffects.None, 0);
                spriteBatch.Draw(TALVEDEXSplash2, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0f, viewPortCenter, 1f, SpriteEffects.None, 0);

            }
            else if (screen == 0 && stage > 2)
            {
                spriteBatch.Draw(TALVEDEXSplash1, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0f, viewPortCenter, 1f, SpriteEffects.None, 0);
                spriteBatch.Draw(TALVEDEXSplash2, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0f, viewPortCenter, 1f, SpriteEffects.None, 0);
            }
            else if (screen == 1 && stage < 2)
            {
                spriteBatch.Draw(LORLEZASplash1, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0f, viewPortCenter, 1f, SpriteEffects.None, 0);
            }
            else if (screen == 1 && stage >= 2)
            {
                spriteBatch.Draw(LORLEZASplash2, viewPortCenter, null, FadeColor(Color.White, logoFadeValue), 0f, viewPortCenter, 1f, SpriteEffects.None, 0);
            }
            else
            {
                // No branch draws screen 2, so Done becomes true on the first Draw after the
                // Lorleza fade-out; the screen 2 stages in Update matter only if the caller keeps
                // calling Update.
                Done = true;
            }

            spriteBatch.End();

        }

        public Color FadeColor(Color baseColor, float FadeValue)
        {
            // The cast to byte relies on Update keeping logoFadeValue within 0 to 255.
            Color newColor = new Color(baseColor.R, baseColor.G, baseColor.B, (byte)FadeValue);
            return newColor;

        }
    }
}
