// Stand-in for the XNA Framework 3.1: the game loop, run in simulated fixed frames driven by the input
// script on standard input, with the screen log written to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The input script, the frame count and the screen log of the running game. Each script line is
    /// "frames [input ...]": a Keys name, or Pad.Button, Pad.LeftTrigger=v, Pad.LeftStickX=v and so on.
    /// </summary>
    internal static class ScriptHost
    {
        static TextReader input;
        static int framesLeft;
        static List<string> drawn = new List<string>();
        static List<string> shown = new List<string>();

        public static int Frame;
        public static HashSet<Keys> HeldKeys = new HashSet<Keys>();
        public static GamePadState[] Pads = new GamePadState[4];

        public static void Start(TextReader reader)
        {
            input = reader;
            framesLeft = 0;
            Frame = 0;
            drawn.Clear();
            shown.Clear();
            Release();
        }

        static void Release()
        {
            HeldKeys.Clear();
            for (int i = 0; i < 4; i++) Pads[i] = new GamePadState();
        }

        /// <summary>Moves to the next frame's input; false once the script has ended.</summary>
        public static bool NextFrame()
        {
            while (framesLeft == 0)
            {
                string line = input.ReadLine();
                if (line == null) return false;
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Release();
                framesLeft = int.Parse(words[0]);
                foreach (string word in words.Skip(1)) Hold(word);
            }
            framesLeft--;
            Frame++;
            return true;
        }

        static void Hold(string word)
        {
            int dot = word.IndexOf('.');
            if (dot < 0)
            {
                HeldKeys.Add(Enum.Parse<Keys>(word));
                return;
            }
            int pad = (int)Enum.Parse<PlayerIndex>(word.Substring(0, dot));
            string name = word.Substring(dot + 1);
            int eq = name.IndexOf('=');
            if (eq < 0)
            {
                Pads[pad].buttons.Add(Enum.Parse<Buttons>(name));
                return;
            }
            float value = float.Parse(name.Substring(eq + 1), System.Globalization.CultureInfo.InvariantCulture);
            switch (name.Substring(0, eq))
            {
                case "LeftTrigger": Pads[pad].Triggers = new GamePadTriggers(value, Pads[pad].Triggers.Right); break;
                case "RightTrigger": Pads[pad].Triggers = new GamePadTriggers(Pads[pad].Triggers.Left, value); break;
                case "LeftStickX": Pads[pad].ThumbSticks = new GamePadThumbSticks(new Vector2(value, Pads[pad].ThumbSticks.Left.Y)); break;
                case "LeftStickY": Pads[pad].ThumbSticks = new GamePadThumbSticks(new Vector2(Pads[pad].ThumbSticks.Left.X, value)); break;
                default: throw new FormatException("unknown pad input " + word);
            }
        }

        public static void DrawString(string text)
        {
            drawn.Add(text.Replace("\r\n", " ").Replace('\n', ' '));
        }

        public static void Log(string line)
        {
            Console.Out.WriteLine(Frame + ": " + line);
        }

        /// <summary>Writes the strings drawn this frame when they differ from the last frame's.</summary>
        public static void EndFrame()
        {
            if (!drawn.SequenceEqual(shown))
                Log(string.Join(" | ", drawn));
            List<string> last = shown;
            shown = drawn;
            drawn = last;
            drawn.Clear();
        }
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();
        /// <summary>
        /// A type added again replaces the earlier service; XNA throws ArgumentException for a type
        /// already added.
        /// </summary>
        public void AddService(Type type, object provider) { services[type] = provider; }
        public object GetService(Type type) { object s; return services.TryGetValue(type, out s) ? s : null; }
    }

    public class GameWindow
    {
        public string Title { get; set; }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>
    /// A plain list with no added or removed events, so a component added after Initialize is never
    /// initialized here. XNA initializes components that are added while the game runs.
    /// </summary>
    public class GameComponentCollection : List<IGameComponent>
    {
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game) { Game = game; Enabled = true; }
        public Game Game { get; private set; }
        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { Visible = true; }
        public bool Visible { get; set; }
        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
        public override void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsManager = this;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }
        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Only flips the flag; XNA's also switches the device between windowed and full-screen.
        /// </summary>
        public void ToggleFullScreen() { IsFullScreen = !IsFullScreen; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight, IsFullScreen);
        }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan frameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        internal GraphicsDeviceManager graphicsManager;
        bool exiting;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Window = new GameWindow();
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public GameWindow Window { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsManager.GraphicsDevice; } }

        public void Exit() { exiting = true; }

        /// <summary>Runs frames of 1/60 s game time until Exit is called or the input script ends.</summary>
        public void Run()
        {
            ScriptHost.Start(Console.In);
            graphicsManager.CreateDevice();
            Initialize();
            TimeSpan total = TimeSpan.Zero;
            while (!exiting && ScriptHost.NextFrame())
            {
                total += frameTime;
                GameTime gameTime = new GameTime(total, frameTime);
                Update(gameTime);
                if (BeginDraw())
                {
                    Draw(gameTime);
                    EndDraw();
                }
                ScriptHost.EndFrame();
            }
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components.ToList())
                component.Initialize();
            LoadGraphicsContent(true);
        }

        /// <summary>
        /// Run never calls this, unlike XNA, which calls it once before the first Update.
        /// </summary>
        protected virtual void BeginRun() { }
        protected virtual void LoadGraphicsContent(bool loadAllContent) { }
        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent c in Components.OfType<GameComponent>().Where(c => c.Enabled).OrderBy(c => c.UpdateOrder).ToList())
                c.Update(gameTime);
        }

        /// <summary>
        /// Always true here; XNA's can return false to skip drawing a frame, such as when the
        /// device is lost.
        /// </summary>
        protected virtual bool BeginDraw() { return true; }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent c in Components.OfType<DrawableGameComponent>().Where(c => c.Visible).OrderBy(c => c.DrawOrder).ToList())
                c.Draw(gameTime);
        }

        protected virtual void EndDraw() { }

        public void Dispose()
        {
            UnloadGraphicsContent(true);
        }
    }
}
