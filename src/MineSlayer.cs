/*
 * Runs the game. It sets up a 1280x720 window and creates the shared services that other screens
 * reach through static properties: content, camera, four player slots, missile tracker, on-screen
 * keyboard, storage device and level. Each Update refreshes the trial flag, moves storage device
 * selection forward across frames, updates sound and input, then drives the splash screen until it
 * is done and the GameManager after that. Draw clears to black and renders the same active part.
 * When draw scaling is on, frames go to an offscreen target that EndDraw letterboxes onto the back
 * buffer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace MissileDefender
{
    public class MineSlayer : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Fixed logical resolution: the back buffer size requested in the constructor and the
        /// offscreen target size when scaling is on.
        /// </summary>
        const Int32 DrawingWidth = 1280;
        const Int32 DrawingHeight = 720;

        GraphicsDeviceManager graphics;

        SplashScreen splash_screen;

        /// <summary>
        /// Shared through the static properties below; apart from settings and contentManager,
        /// these are filled in Initialize, so they are null before it runs.
        /// </summary>
        static Settings settings = new Settings();
        static ContentManager contentManager;
        static Camera camera;
        static Player[] players;
        static MissileTracker missileTracker;
        static KeyboardState kbState;

        static OSKB.OnscreenKeyboard oskb;

          /// <summary>
          /// Built in Initialize from psVertex's elements, because a vertex declaration needs the
          /// graphics device.
          /// </summary>
          public static VertexDeclaration psDec;

          static StorageDevice storage;
          /// <summary>
          /// Zero-based stage index, reset to 0 in Initialize.
          /// </summary>
          static int level;
        #region Fields
        /// <summary>
        /// Pending asynchronous storage selector call; null means no call is in flight.
        /// </summary>
        private IAsyncResult result = null;
        private bool deviceSelected = false;
        private bool directoryObtained = false;
        public static string fileDirectory;
        /// <summary>
        /// Single-player and two-player games keep separate high score files, chosen by whether the
        /// second slot has a controller index; this reads players[1], so it needs Initialize to
        /// have run.
        /// </summary>
        public static string HighScoreString
        {
            get
            {
                if (players[1].playerIndex == null)
                    return "HighScores.xml";
                else
                    return "HighScores2.xml";
            }
        }
        /// <summary>
        /// Overwritten from Guide.IsTrialMode at the start of each Update.
        /// </summary>
        public static bool isTrialMode = false;
        /// <summary>
        /// Set when the storage selector could not be shown.
        /// </summary>
        public static bool memoryError = false;
        #endregion


#region Properties
        public static Camera Camera
        {
            get { return camera; }
        }

        public static StorageDevice Storage
        {
            get { return storage; }
        }

        public static Player[] Players
        {
            get { return players; }
        }

        public static MissileTracker MissileTracker
        {
            get { return missileTracker; }
        }

        public static Settings Settings
        {
            get { return settings; }
        }

        public static ContentManager ContentManager
        {
            get { return contentManager; }
        }

        public static int Level
        {
            get { return level; }
            set { level = value; }
        }
                
        public static OSKB.OnscreenKeyboard OSKB
        {//for online keyboard
            get { return oskb; }
            set { oskb = value; }
        }
#endregion

        SpriteBatch spriteBatch;
        RenderTarget2D drawBuffer;
        DepthStencilBuffer drawDepthBuffer;
        /// <summary>
        /// Set false in the constructor; when false, drawing goes straight to the back buffer.
        /// </summary>
        Boolean enableDrawScaling;

        protected override void Initialize()
        {              
            psDec = new VertexDeclaration(graphics.GraphicsDevice, psVertex.VertexElements);

            gameManager = new GameManager(this);

            // Four slots are always allocated; a slot counts as joined only when its playerIndex
            // has a value.
            players = new Player[4];
            for (int i = 0; i < 4; i++)
            {
                players[i] = new Player();
            }

            Sound.Initialize();
            Sound2.Initialize();
            SplashSound.Initialize();

            splash_screen = new SplashScreen(graphics);

            Window.Title = "Magnetic Defender";

            float fieldOfView = MathHelper.PiOver4;
            // For the 1280x720 back buffer this gives 1280 / 720 ≈ 1.78.
            float aspectRatio = (float)graphics.GraphicsDevice.PresentationParameters.BackBufferWidth / graphics.GraphicsDevice.PresentationParameters.BackBufferHeight;
            float nearPlaneDistance = 10;
            float farPlaneDistance = 8000;

            level = 0;
            missileTracker = new MissileTracker();
            camera = new Camera(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance);

            camera.ViewPosition = new Vector3(0, -1000, 700);

                // The on-screen keyboard starts hidden and disabled; order 200 places it after
                // components with lower order values, and input is capped at 8 characters.
                oskb = new OSKB.OnscreenKeyboard(this);

                oskb.Visible = false;
                oskb.Enabled = false;

                oskb.DrawOrder = 200;
                oskb.UpdateOrder = 200;

                oskb.MaxLength = 8;
                Components.Add(oskb);

            // splash_screen is created above because LoadGraphicsContent uses it, and
            // base.Initialize is called after all setup.
            BeginRun();

            base.Initialize();
        }//end Initialize


        public MineSlayer()
        {
            enableDrawScaling = false;

            // The content manager loads through the game's services; GamerServicesComponent is
            // needed before any Guide or SignedInGamers call.
            contentManager = new ContentManager(Services);
            graphics = new GraphicsDeviceManager(this);
            Components.Add(new GamerServicesComponent(this));

            // Choose resolution and fullscreen based what we selected above
            graphics.PreferredBackBufferWidth = DrawingWidth;
            graphics.PreferredBackBufferHeight = DrawingHeight;
            // Frames are synced to vertical retrace, and the game starts in a window.
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.IsFullScreen = false;
        }


        /// <summary>
        /// Load content
        /// </summary>
        /// <param name="loadAllContent">Load all content</param>
        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            if (loadAllContent)
            {
            }

            // The target and depth buffer share the drawing size and the device's multisample
            // settings so that they can be bound together in Draw.
            if (enableDrawScaling)
            {
                // Create a back buffer at our desired resolution, which we will render into,
                PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
                drawBuffer = new RenderTarget2D(graphics.GraphicsDevice, DrawingWidth,
                    DrawingHeight, 1, SurfaceFormat.Color, pp.MultiSampleType, pp.MultiSampleQuality);
                drawDepthBuffer = new DepthStencilBuffer(graphics.GraphicsDevice, DrawingWidth,
                    DrawingHeight, pp.AutoDepthStencilFormat, pp.MultiSampleType, pp.MultiSampleQuality);
                spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            }

            splash_screen.LoadGraphicsContent(graphics, contentManager);
        }

        /// <summary>
        /// Unload content
        /// </summary>
        /// <param name="unloadAllContent">Unload all content</param>
        protected override void UnloadGraphicsContent(bool unloadAllContent)
        {
            // Content is released only when all content is being unloaded.
            if (unloadAllContent)
            {
                contentManager.Unload();
            }
        }




        protected override void Update(GameTime gameTime)
        {
            isTrialMode = Guide.IsTrialMode;

            #region Storage selection
            // A selector call is started only while the Guide is closed, no device is chosen and
            // no call is pending; if starting it throws, memoryError is set and result stays null,
            // so the next frame tries again.
            if (!Guide.IsVisible && !deviceSelected && result == null)
            {
                try
                {
                    result = Guide.BeginShowStorageDeviceSelector(null, null);
                }
                catch
                {
                    memoryError = true;
                    result = null;
                }
            }
            if (result != null)
            {
                // Completion is polled on each frame, and the selector result is collected exactly
                // once.
                if (!deviceSelected && result.IsCompleted)
                {
                    storage = Guide.EndShowStorageDeviceSelector(result);
                    deviceSelected = true;
                }
            }

            if (deviceSelected && !directoryObtained)
            {
                directoryObtained = true;
            }
            #endregion

            // Update sound engine
            Sound.Update();

            // Input is read in both branches; Sound2 is updated only during the splash screen.
            if (!splash_screen.Done)
            {
                kbState = Keyboard.GetState();
                XInputHelper.Update(this, kbState);
                Sound2.Update();
                splash_screen.Update(gameTime);
            }
            else
            {
                kbState = Keyboard.GetState();
                XInputHelper.Update(this, kbState);
                gameManager.Update(gameTime.TotalGameTime, gameTime.ElapsedGameTime);
            }
            base.Update(gameTime);
        }

        

        GameManager gameManager;
        protected override void Draw(GameTime gameTime)
        {
            // Rendering is sent to the offscreen buffer only when scaling is on and the buffer
            // exists, which matches the check in EndDrawScaling.
            if (enableDrawScaling)
            {
                if (drawBuffer != null)
                {
                    graphics.GraphicsDevice.SetRenderTarget(0, drawBuffer);
                    graphics.GraphicsDevice.DepthStencilBuffer = drawDepthBuffer;
                }
            }

            graphics.GraphicsDevice.Clear(Color.Black);

            if (!splash_screen.Done)
            {
                splash_screen.Draw(graphics, gameTime);
            }
            else
                gameManager.Render();


            base.Draw(gameTime);
        }


        /// <summary>
        /// The scaled image has to be copied into the back buffer before base.EndDraw presents the
        /// frame.
        /// </summary>
        protected override void EndDraw()
        {
            EndDrawScaling();
            base.EndDraw();
        }
        
  //  Toggles between full screen and window mode. Full screen uses the resolution of the
  //  desktop screen, window mode uses the drawing resolution of the game.
        void ToggleFullScreen()

        { 
            // Leaving full screen restores the drawing resolution, while entering it takes the
            // desktop mode's size.
            PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters; 
            if (pp.IsFullScreen) 
            { 
                graphics.PreferredBackBufferWidth = DrawingWidth;

                graphics.PreferredBackBufferHeight = DrawingHeight; 
            } 
            else 
            {
                GraphicsAdapter adapter = graphics.GraphicsDevice.CreationParameters.Adapter;

                graphics.PreferredBackBufferWidth = adapter.CurrentDisplayMode.Width; 
                graphics.PreferredBackBufferHeight = adapter.CurrentDisplayMode.Height; 
            } 
            graphics.ToggleFullScreen(); 
        }


        void EndDrawScaling()
        {
            if (!enableDrawScaling || drawBuffer == null)
                return;

            graphics.GraphicsDevice.DepthStencilBuffer = null;
            graphics.GraphicsDevice.SetRenderTarget(0, null);

            PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
            float screenAspect = (float)pp.BackBufferWidth / pp.BackBufferHeight;
            float renderAspect = (float)DrawingWidth / DrawingHeight;

            Rectangle screenBounds;
            // For example, a 1280x1024 back buffer has aspect 1.25 ≤ 1.78, so height = (int)(1280
            // / 1.778 + 0.5) = 720 and the bars are (1024 − 720) / 2 = 152 px; a 1920x800 buffer
            // instead gets width 1422 and side bars of 249 px.
            if (screenAspect <= renderAspect)
            {
                int height = (int)(pp.BackBufferWidth / renderAspect + .5f);
                int top_bar = (pp.BackBufferHeight - height) / 2;
                screenBounds = new Rectangle(0, top_bar, pp.BackBufferWidth, height);
            }
            else
            {
                int width = (int)(pp.BackBufferHeight * renderAspect + .5f);
                int left_bar = (pp.BackBufferWidth - width) / 2;
                screenBounds = new Rectangle(left_bar, 0, width, pp.BackBufferHeight);
            }

            // Clears only the color target so the bars come out black.
            graphics.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 1, 0);
            // Blend mode None copies the frame as opaque pixels, and SaveState restores the device
            // state once the sprite batch ends.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            spriteBatch.Draw(drawBuffer.GetTexture(), screenBounds, Color.White);
            spriteBatch.End();
        }
    }
}
