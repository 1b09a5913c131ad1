// Stand-in for XNA Framework 3.1: the game loop. No window and no device are opened: each frame
// applies the standard-input commands, updates, and records the draws for the `screen` command.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }

        public TimeSpan TotalGameTime { get; private set; }
    }

    /// <summary>
    /// Nothing adds a service, so none is found.
    /// </summary>
    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type type)
        {
            return null;
        }
    }

    public class GraphicsDeviceManager
    {
        /// <summary>
        /// The game argument is ignored here, while XNA's manager registers itself with the game as
        /// its graphics service and creates the device; in this stub, Tick creates the
        /// GraphicsDevice on the first frame instead.
        /// </summary>
        public GraphicsDeviceManager(Game game)
        {
        }

        /// <summary>
        /// Only stored here, and nothing shown reads this or the height, while XNA sizes the back
        /// buffer from them.
        /// </summary>
        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }
    }

    public class Game : IDisposable
    {
        /// <summary>
        /// One frame of game time: 1/60 s.
        /// </summary>
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(166667);

        /// <summary>
        /// Game time of the running game, read by the video player.
        /// </summary>
        internal static TimeSpan Clock;

        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private bool started;
        private bool running;
        private bool exitRequested;
        private bool exitingRaised;
        private TimeSpan totalGameTime;

        public event EventHandler Exiting;

        public Game()
        {
            GamePad.Reset();
            Gamer.SignedInGamers.Clear();
            Guide.IsVisible = false;
            StandardInput.Reset();
            ScreenRecorder.Reset();
            Clock = TimeSpan.Zero;

            Components = new GameComponentCollection();
            Components.ComponentAdded += OnComponentAdded;
            Components.ComponentRemoved += OnComponentRemoved;
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
        }

        public GameComponentCollection Components { get; private set; }

        public GameServiceContainer Services { get; private set; }

        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public bool IsActive
        {
            get { return !Guide.IsVisible; }
        }

        /// <summary>
        /// Ticks 60 frames a second of real time until Exit() or until standard input has ended and
        /// every line of it has been carried out.
        /// </summary>
        public void Run()
        {
            StandardInput.StartReader();
            Stopwatch watch = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (true)
            {
                Tick();
                if (exitRequested)
                {
                    break;
                }
                if (StandardInput.Finished)
                {
                    RaiseExiting();
                    break;
                }
                nextFrame += FrameTime;
                TimeSpan wait = nextFrame - watch.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                else if (wait < -TimeSpan.FromSeconds(1))
                {
                    // Far behind: do not rush to catch up.
                    nextFrame = watch.Elapsed;
                }
            }
        }

        public void Exit()
        {
            exitRequested = true;
            RaiseExiting();
        }

        /// <summary>
        /// One frame: input, Update, Draw. Never sleeps and never reads standard input.
        /// </summary>
        public void Tick()
        {
            if (!started)
            {
                started = true;
                GraphicsDevice = new GraphicsDevice();
                Initialize();
            }

            StandardInput.NextFrame();

            // Each Tick advances game time by exactly one FrameTime and runs one Update and one
            // Draw whatever real time has passed, while XNA's fixed-step Tick may run several
            // Updates to catch up.
            totalGameTime += FrameTime;
            Clock = totalGameTime;
            Update(new GameTime(totalGameTime, FrameTime));

            ScreenRecorder.BeginFrame();
            Draw(new GameTime(totalGameTime, FrameTime));
            ScreenRecorder.EndFrame();
        }

        protected virtual void Initialize()
        {
            InitializePending();
            running = true;
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        /// <summary>
        /// Over a copy taken first: a component added now runs from the next frame, a removed one
        /// finishes this one.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable updateable in Components.OfType<IUpdateable>().OrderBy(u => u.UpdateOrder).ToList())
            {
                if (updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable drawable in Components.OfType<IDrawable>().OrderBy(d => d.DrawOrder).ToList())
            {
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IGameComponent component in Components.ToList())
                {
                    IDisposable disposable = component as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        private void InitializePending()
        {
            while (notYetInitialized.Count > 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
        }

        private void OnComponentAdded(IGameComponent component)
        {
            if (running)
            {
                component.Initialize();
            }
            else
            {
                notYetInitialized.Add(component);
            }
        }

        private void OnComponentRemoved(IGameComponent component)
        {
            notYetInitialized.Remove(component);
        }

        private void RaiseExiting()
        {
            if (exitingRaised)
            {
                return;
            }
            exitingRaised = true;
            if (Exiting != null)
            {
                Exiting(this, EventArgs.Empty);
            }
        }
    }
}
