using Microsoft.Xna.Framework;

namespace DPSF.ParticleSystems
{
    //*****************************************************************************************************************************
    // AnimatedSpriteParticleSystem (beach)
    // ------------------------------------------------
    // This is derived from the following default particle system type: 
    // DefaultPointSpriteParticleSystem
    // ------------------------------------------------
    //*****************************************************************************************************************************
    public class AnimatedSpriteParticleSystem : DefaultPointSpriteParticleSystem
    {
        //***********************************************************
        // This is the default constructor
        //***********************************************************
        public AnimatedSpriteParticleSystem(Game cGame)
            : base(cGame)
        {
        }
    }
}
