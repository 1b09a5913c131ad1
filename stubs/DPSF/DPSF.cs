// Stand-in for the DPSF particle library ("as drawable game component" build): particles move by
// their velocity; nothing is rendered, drawing a system only records its class name for the
// `screen` command.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF
{
    public class DPSFParticle
    {
        public virtual void Reset()
        {
        }

        public virtual void CopyFrom(DPSFParticle ParticleToCopy)
        {
        }
    }

    public class DefaultPointSpriteParticle : DPSFParticle
    {
        public Vector3 Position;
        public Vector3 Velocity;

        public override void Reset()
        {
            base.Reset();
            Position = Vector3.Zero;
            Velocity = Vector3.Zero;
        }

        public override void CopyFrom(DPSFParticle ParticleToCopy)
        {
            base.CopyFrom(ParticleToCopy);
            DefaultPointSpriteParticle particle = (DefaultPointSpriteParticle)ParticleToCopy;
            Position = particle.Position;
            Velocity = particle.Velocity;
        }
    }

    public class DefaultAnimatedTexturedQuadParticle : DefaultPointSpriteParticle
    {
        public Quaternion Orientation;

        public override void Reset()
        {
            base.Reset();
            Orientation = Quaternion.Identity;
        }

        public override void CopyFrom(DPSFParticle ParticleToCopy)
        {
            base.CopyFrom(ParticleToCopy);
            Orientation = ((DefaultAnimatedTexturedQuadParticle)ParticleToCopy).Orientation;
        }
    }

    /// <summary>
    /// A particle system as a drawable game component: added to Game.Components it updates and
    /// draws itself; it can also be updated and drawn by hand.
    /// </summary>
    public class DPSF<Particle> : DrawableGameComponent where Particle : DPSFParticle, new()
    {
        protected List<Particle> Particles = new List<Particle>();
        protected Matrix World, View, Projection;

        public DPSF(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The graphics device and content manager are ignored and only the particle list is
        /// cleared, whereas DPSF's AutoInitialize also sets up the graphics and loads the textures
        /// and effects the system draws with.
        /// </summary>
        public virtual void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager contentManager)
        {
            Particles.Clear();
        }

        /// <summary>
        /// The matrices are only stored; nothing is drawn here, so they have no effect.
        /// </summary>
        public void SetWorldViewProjectionMatrices(Matrix world, Matrix view, Matrix projection)
        {
            World = world;
            View = view;
            Projection = projection;
        }

        public virtual void Update(float elapsedTimeInSeconds)
        {
            foreach (Particle particle in Particles)
            {
                UpdateParticle(particle, elapsedTimeInSeconds);
            }
        }

        protected virtual void UpdateParticle(Particle particle, float elapsedTimeInSeconds)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public void Draw()
        {
            ScreenRecorder.Add("particles " + GetType().Name);
        }

        public override void Draw(GameTime gameTime)
        {
            Draw();
        }

        public void Destroy()
        {
            Particles.Clear();
        }
    }

    public class DefaultPointSpriteParticleSystem : DPSF<DefaultPointSpriteParticle>
    {
        public DefaultPointSpriteParticleSystem(Game game)
            : base(game)
        {
        }

        protected override void UpdateParticle(DefaultPointSpriteParticle particle, float elapsedTimeInSeconds)
        {
            particle.Position += particle.Velocity * elapsedTimeInSeconds;
        }
    }
}
