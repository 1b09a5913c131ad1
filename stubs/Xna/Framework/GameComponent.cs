// Stand-in for XNA Framework 3.1: game components and their collection, run by the stand-in Game
// in insertion order; nothing is drawn by them here, their draws are only recorded.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }

        public bool Enabled { get; set; }

        public int UpdateOrder { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// As in XNA, a disposed component takes itself out of Game.Components.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Game != null)
            {
                Game.Components.Remove(this);
            }
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool contentLoaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public bool Visible { get; set; }

        public int DrawOrder { get; set; }

        /// <summary>
        /// LoadContent runs on the first Initialize only; later adds initialize again without loading.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (!contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
        /// <summary>
        /// These are internal Action events in this stub, while XNA's collection exposes public
        /// ComponentAdded and ComponentRemoved events with GameComponentCollectionEventArgs.
        /// </summary>
        internal event Action<IGameComponent> ComponentAdded;
        internal event Action<IGameComponent> ComponentRemoved;

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (IndexOf(item) >= 0)
            {
                throw new ArgumentException("Cannot add the same game component to a game component collection multiple times.");
            }
            base.InsertItem(index, item);
            if (ComponentAdded != null)
            {
                ComponentAdded(item);
            }
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item = this[index];
            base.RemoveItem(index);
            if (ComponentRemoved != null)
            {
                ComponentRemoved(item);
            }
        }
    }
}
