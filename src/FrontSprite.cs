/*
 * Draws the heads-up display: score, multiplier and level text at the top centre, plus one panel
 * per player with a health bar, spare-life ships, a weapon icon and a field-polarity icon. The
 * constructor loads the font and every texture through MineSlayer.ContentManager, so that manager
 * must be ready before this object is built. Update advances two pulse timers, and DrawLevelInfo
 * restarts them whenever the score or multiplier it reads from MineSlayer changes, so the changed
 * number briefly grows and flashes white. The draw methods only issue SpriteBatch calls, so the
 * caller must already have begun the batch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MissileDefender
{
    class FrontSprite
    {
        #region Fields

        /// <summary>
        /// Pulse lengths in milliseconds. The score pulse runs 350 ms and the multiplier pulse 600
        /// ms, and each timer is compared against its constant to get a 0..1 progress value.
        /// </summary>
        const int scoreAmplifyEffectTime = 350;
        const int multAmplifyEffectTime = 600;

        /// <summary>
        /// The -1 values make the first DrawLevelInfo see a change and rebuild its strings, unless
        /// the game value being compared is itself -1.
        /// </summary>
        int currentLevel = -1;
        int currentScore = -1;
        int currentMultiplier = -1;

        string currentScoreString = "0";
        string currentLevelString = "1";
        string currentMultiplierString = "0";

        /// <summary>
        /// Starting far above both effect times means no pulse is shown until a value first
        /// changes.
        /// </summary>
        int scoreAmplifyTime = 999999;
        int multiplierAmplifyTime = 999999;
        public Vector2 position;
        public float scale, rotation;

        IGraphicsDeviceService graphics;

        #endregion

        #region Health Drawing Fields

        double alphaTime = 0.0f;

        public Texture2D ship;
        public Texture2D shield;
        public Texture2D hud1, hud2, bar;

        public Texture2D player1Hud;
        public Texture2D player1Bar;

        public Texture2D player2Hud;
        public Texture2D player2Bar;

        public Texture2D hudCannon, hudCannonSpread;
        public Texture2D hudMinus, hudPlus;

        #endregion

        #region Fonts
        public SpriteFont font;
        #endregion

        /// <summary>
        /// Requires a Game whose services include IGraphicsDeviceService. hud1 and hud2 load the
        /// same asset.
        /// </summary>
        public FrontSprite(Game g)
        {
            graphics = (IGraphicsDeviceService)g.Services.GetService(typeof(IGraphicsDeviceService));

            font = MineSlayer.ContentManager.Load<SpriteFont>("Content\\GameFont");

            ship = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\healthShip");
            shield = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\healthShield");
            hud1 = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\hud");
            hud2 = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\hud");
            bar = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\bar");

            player1Hud = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\Player1HUD");
            player1Bar = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\Player1bar");

            player2Hud = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\Player2HUD");
            player2Bar = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\Player2bar");

            hudCannon = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\hudCannon");
            hudCannonSpread = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\hudCannonSpread");
            hudMinus = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\hudMinus");
            hudPlus = MineSlayer.ContentManager.Load<Texture2D>("Content\\Textures\\hudPlus");


            // Defaults for the public placement fields. Only rotation is read by the draw methods
            // below; each draw method takes its own position parameter, which hides this field.
            position = new Vector2(640, 490);
            rotation = 0.0f;
            scale = .5f;
            alphaTime = 0.0f;
        }


        /// <summary>
        /// gameTime is the total running time and elapsedTime is the time since the last call. The
        /// total, in seconds, becomes the phase read by DrawPowerUpInfo.
        /// </summary>
        public void  Update(TimeSpan gameTime, TimeSpan elapsedTime)
        {
            alphaTime = gameTime.TotalSeconds;

            // A timer only grows while it is below its effect time, so once a pulse ends it stops
            // near that limit and cannot keep climbing toward overflow.
            if (scoreAmplifyTime < scoreAmplifyEffectTime)
                scoreAmplifyTime += (int)elapsedTime.TotalMilliseconds;

            if (multiplierAmplifyTime < multAmplifyEffectTime)
                multiplierAmplifyTime += (int)elapsedTime.TotalMilliseconds;
        }

        /// <summary>
        /// The time and stageNum parameters are not read; level, score and multiplier come straight
        /// from MineSlayer. The score always shows player one's ScoreCount.
        /// </summary>
        public void DrawLevelInfo(float time, int stageNum, SpriteBatch batch)
        {
            float currentScale = 0.35f;
            float currentMultScale = 0.35f;
            Color scoreColor = Color.LightGreen;
            Color multColor = Color.Yellow;

            if (scoreAmplifyTime < scoreAmplifyEffectTime)
            {
                // Progress is scoreAmplifyTime / 350. At 175 ms, t = 0.5, so the scale is 0.5 +
                // (0.35 - 0.5) * 0.5 = 0.425 and the colour is halfway between white and light
                // green.
                currentScale = MathHelper.Lerp(0.5f, 0.35f, (float)scoreAmplifyTime / scoreAmplifyEffectTime);
                scoreColor = Color.Lerp(Color.White, Color.LightGreen, (float)scoreAmplifyTime / scoreAmplifyEffectTime);
            }

            if (multiplierAmplifyTime < multAmplifyEffectTime)
            {
                // The multiplier pulse starts larger, at 0.99, and shrinks to 0.35 over 600 ms. At
                // 300 ms the scale is 0.67.
                currentMultScale = MathHelper.Lerp(0.99f, 0.35f, (float)multiplierAmplifyTime / multAmplifyEffectTime);
                multColor = Color.Lerp(Color.White, Color.Yellow, (float)multiplierAmplifyTime / multAmplifyEffectTime);
            }

            // The pulse scale is worked out above, before the timer is reset, so a change shows at
            // full size starting from the next frame.
            if (currentScore != MineSlayer.Players[0].ScoreCount)
            {
                currentScoreString = MineSlayer.Players[0].ScoreCount.ToString();
                scoreAmplifyTime = 0;
            }

            // Only the string is rebuilt here; there is no level pulse, and currentLevel is
            // updated below along with the other two values.
            if (currentLevel != (MineSlayer.Level + 1))
                currentLevelString = string.Format("Level {0}", MineSlayer.Level+1);

           
            if (currentMultiplier != MineSlayer.MissileTracker.Multiplier)
            {
                currentMultiplierString = string.Format("x {0}", MineSlayer.MissileTracker.Multiplier);
                multiplierAmplifyTime = 0;
            }
       

            // Remembering the values drawn this frame is what lets the next call detect changes.
            currentScore = MineSlayer.Players[0].ScoreCount;
            currentLevel = MineSlayer.Level + 1;
            currentMultiplier = MineSlayer.MissileTracker.Multiplier;

            // The origin is half the size of the full "score x mult" line, so the score is placed
            // as if the whole line were centred on x = 640.
            Vector2 offset = font.MeasureString(currentScoreString + " " + currentMultiplierString) / 2;

            batch.DrawString(font, currentScoreString, new Vector2(640, 85), scoreColor, rotation, offset, currentScale, SpriteEffects.None, 0.5f);
            // 0.175 is half of the base 0.35 text scale, so the multiplier's own centre sits half
            // the scaled score width to the right of x = 640. The score width is measured
            // unscaled, so this shift does not follow the score's pulse scale.
            batch.DrawString(font, " " + currentMultiplierString, new Vector2(640, 85) + new Vector2(font.MeasureString(currentScoreString).X * .175f,0), multColor, rotation, font.MeasureString(" " + currentMultiplierString) / 2, currentMultScale, SpriteEffects.None, 0.5f);
            

            offset = font.MeasureString(currentLevelString) / 2;

            batch.DrawString(font, currentLevelString, new Vector2(640, 115), Color.LightGreen, rotation, offset, 0.35f, SpriteEffects.None, 0.5f);
        }

        /// <summary>
        /// Health is treated as a fraction of the full bar. For example, 0.5 on a 200-pixel texture
        /// gives drawLength 100.
        /// </summary>
        public void DrawHealthPlayer1(float health, int lives, Vector2 position, SpriteBatch batch)
        {

            ////DRAWS HEALTH BACKGROUND///////
            batch.Draw(player1Hud, position, null, new Color(255, 255, 255, 170), 0, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.5f);

            ////DRAW HEALTH ///////
            int drawLength = (int)(player1Bar.Width * health);          //health bar ends facing down

            // The source rectangle is the right-hand drawLength pixels of the texture, and its
            // width expression reduces to drawLength. It is drawn with its left edge fixed at
            // position + (185, 93), so the bar's right end moves as health changes. With health 0
            // the rectangle has zero width.
            batch.Draw(player1Bar, position + new Vector2(185, 93),
                                    new Rectangle?(new Rectangle(player1Bar.Width - drawLength, 0, player1Bar.Width - (player1Bar.Width - drawLength), player1Bar.Height)),
                                            new Color(255, 255, 255, 255), 0, new Vector2(0, 0), 0.75f,
                                                                      SpriteEffects.None, 0.5f);

            ////DRAW LIVES ///////
            for (int i = 0; i < lives-1; i++)
            {
                // lives - 1 ships are drawn, so a player on the last life shows none. The
                // 400-pixel source at scale 0.1 is 40 pixels wide, matching the 40-pixel spacing.
                batch.Draw(ship, position + new Vector2(140 + (i) * 40, 32), new Rectangle?(new Rectangle(0, 0, 400, 400)),
                            new Color(255, 0, 0, 160), 0, new Vector2(0, 0), 0.1f,
                                            SpriteEffects.None, 0.5f);
            }

            ////DRAW WEAPON LEVEL//////
            if (MineSlayer.Players[0].WeaponLevel == 0)
                batch.Draw(hudCannon, position + new Vector2(162, 129), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 0, 0, 160), 0, new Vector2(0, 0), 0.15f,
                                            SpriteEffects.None, 0.5f);
            else
                batch.Draw(hudCannonSpread, position + new Vector2(162, 129), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 0, 0, 160), 0, new Vector2(0, 0), 0.15f,
                                            SpriteEffects.None, 0.5f);


            ////DRAW FIELD POLARITY//////
            if (MineSlayer.Players[0].FieldPolarity)
                batch.Draw(hudPlus, position + new Vector2(214, 132), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 255, 255, 160), 0, new Vector2(0, 0), 0.11f,
                                            SpriteEffects.None, 0.5f);
            else
                batch.Draw(hudMinus, position + new Vector2(214, 132), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 255, 255, 160), 0, new Vector2(0, 0), 0.11f,
                                            SpriteEffects.None, 0.5f);

        }

        /// <summary>
        /// Mirror image of the player-one panel: position marks the panel's right edge, because the
        /// HUD is shifted left by its scaled width. Icons are read from player two.
        /// </summary>
        public void DrawHealthPlayer2(float health, int lives, Vector2 position, SpriteBatch batch)
        {

            ////DRAWS HEALTH BACKGROUND///////
            batch.Draw(player2Hud, position - new Vector2(player2Hud.Width * .75f, 0), null, new Color(255, 255, 255, 170), 0, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0.5f);

            ////DRAW HEALTH ///////
            int drawLength = (int)(player2Bar.Width * health);          //health bar ends facing down
            // offsetLength is the part of the bar lost to damage, in texture pixels.
            int offsetLength = player2Bar.Width - drawLength;
            // The source is the left-hand drawLength pixels. The x shift of offsetLength * 0.75
            // keeps the right end fixed at panel left + 195, since x + drawLength * 0.75 = left +
            // 185 - barWidth * 0.75 + 10 + (offsetLength + drawLength) * 0.75, so the bar shrinks
            // from its left side.
            batch.Draw(player2Bar, position - new Vector2(player2Hud.Width * 0.75f, 0) + new Vector2(185, 93) - new Vector2(player2Bar.Width * .75f - 10 - offsetLength * .75f, 0),
                                    new Rectangle?(new Rectangle(0, 0, 
                                    player2Bar.Width - (player2Bar.Width - drawLength), player2Bar.Height)),
                                            new Color(255, 255, 255, 255), 0, new Vector2(0, 0), 0.75f,
                                                                      SpriteEffects.None, 0.5f);

            ////DRAW LIVES ///////
            for (int i = 0; i < lives - 1; i++)
            {
                // Ships run leftward from position.X - 190 in 40-pixel steps, 32 pixels below
                // position.
                batch.Draw(ship, position - new Vector2(190 + (i) * 40, -32), new Rectangle?(new Rectangle(0, 0, 400, 400)),
                            new Color(255, 0, 0, 160), 0, new Vector2(0, 0), 0.1f,
                                            SpriteEffects.None, 0.5f);
            }

            ////DRAW WEAPON LEVEL//////
            if (MineSlayer.Players[1].WeaponLevel == 0)
                batch.Draw(hudCannon, position - new Vector2(181, -129), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 0, 0, 160), 0, new Vector2(0, 0), 0.15f,
                                            SpriteEffects.None, 0.5f);
            else
                batch.Draw(hudCannonSpread, position - new Vector2(181, -129), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 0, 0, 160), 0, new Vector2(0, 0), 0.15f,
                                            SpriteEffects.None, 0.5f);

            ////DRAW FIELD POLARITY//////
            if (MineSlayer.Players[1].FieldPolarity)
                batch.Draw(hudPlus, position - new Vector2(229, -132), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 255, 255, 160), 0, new Vector2(0, 0), 0.11f,
                                            SpriteEffects.None, 0.5f);
            else
                batch.Draw(hudMinus, position - new Vector2(229, -132), new Rectangle?(new Rectangle(0, 0, 128, 128)),
                            new Color(255, 255, 255, 160), 0, new Vector2(0, 0), 0.11f,
                                            SpriteEffects.None, 0.5f);

        }

        /// <summary>
        /// position and energyTime are not read; the method builds values and issues no draw calls.
        /// </summary>
        public void DrawPowerUpInfo(double weaponTime, double energyTime, Vector2 position, SpriteBatch batch)
        {
            // Oscillates between -1 and 1 at 15 radians per second of game time, about 2.4 cycles
            // per second.
            float a = (float)System.Math.Sin(alphaTime * 15);

            //weps time remainig
            int weaponTimeBarLength = (int)(weaponTime * 25);
            // The bar is 25 pixels wide per unit of weaponTime and 50 tall. For example,
            // weaponTime 4 gives a rectangle 100 wide.
            Rectangle weaponTimeRemaining = new Rectangle(0, 0, weaponTimeBarLength, 50);

        }
    }
}
