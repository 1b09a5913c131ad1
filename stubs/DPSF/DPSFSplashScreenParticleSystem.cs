// Stand-in for the DPSF splash screen particle system: its particles fly from scattered places to
// their places in the logo image; the splash is done when all have arrived. Nothing is rendered.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF.ParticleSystems
{
    public class DPSFSplashScreenParticleSystem : DPSF<DPSFSplashScreenParticle>
    {
        // The logo is a grid of particles; each flies at SPEED units a second.
        private const int COLUMNS = 16;
        private const int ROWS = 8;
        private const float SPEED = 100.0f;

        /// <summary>
        /// The camera fields only hold values; nothing is rendered, so changing them has no effect.
        /// </summary>
        public Vector3 CameraPosition = new Vector3(0, 0, -300);
        public Vector3 CameraLookAtPosition = Vector3.Zero;
        public Vector3 CameraUpDirection = Vector3.Up;
        public float CameraFieldOfView = MathHelper.PiOver4;
        public float CameraAspectRatio;

        public bool SplashScreenIsDonePlaying { get; set; }

        public DPSFSplashScreenParticleSystem(Game game)
            : base(game)
        {
        }

        public override void AutoInitialize(GraphicsDevice graphicsDevice, ContentManager contentManager)
        {
            base.AutoInitialize(graphicsDevice, contentManager);
            CameraAspectRatio = graphicsDevice.Viewport.AspectRatio;
            SplashScreenIsDonePlaying = false;

            Random random = new Random(ROWS * COLUMNS);
            for (int row = 0; row < ROWS; row++)
            {
                for (int column = 0; column < COLUMNS; column++)
                {
                    DPSFSplashScreenParticle particle = new DPSFSplashScreenParticle();
                    particle.sImagePosition = new Vector3((column - COLUMNS / 2) * 10, (ROWS / 2 - row) * 10, 0);
                    // Starts 100 to 300 units away, so the last one arrives after 3 seconds.
                    double angle = random.NextDouble() * Math.PI * 2;
                    float distance = 100 + (float)random.NextDouble() * 200;
                    particle.Position = particle.sImagePosition + new Vector3((float)Math.Cos(angle) * distance, (float)Math.Sin(angle) * distance, 0);
                    particle.bGoingToImagePosition = true;
                    Particles.Add(particle);
                }
            }
        }

        public override void Update(float elapsedTimeInSeconds)
        {
            base.Update(elapsedTimeInSeconds);
            SplashScreenIsDonePlaying = SplashScreenIsDonePlaying || Particles.TrueForAll(p => p.bReachedImagePosition);
        }

        protected override void UpdateParticle(DPSFSplashScreenParticle particle, float elapsedTimeInSeconds)
        {
            if (!particle.bGoingToImagePosition)
                return;

            Vector3 toImage = particle.sImagePosition - particle.Position;
            float distance = (float)Math.Sqrt(toImage.X * toImage.X + toImage.Y * toImage.Y + toImage.Z * toImage.Z);
            if (distance <= SPEED * elapsedTimeInSeconds)
            {
                particle.Position = particle.sImagePosition;
                particle.Orientation = particle.cImageOrientation;
                particle.bGoingToImagePosition = false;
                particle.bReachedImagePosition = particle.bReachedImageOrientation = true;
            }
            else
            {
                particle.Position += toImage * (SPEED * elapsedTimeInSeconds / distance);
            }
        }
    }
}
