using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Linq;
using DPSF;

namespace DPSF.ParticleSystems
{
    //*****************************************************************************************************************************
    // AnimatedSpriteParticleSystem (beach)
    // ------------------------------------------------
    // This is derived from the following default particle system type: 
    // DefaultPointSpriteParticleSystem
    // ----
    // Since this particle system type is derived from the DefaultPointSpriteParticleSystem, the 
    // "UpdateParticleFunction()" and "UpdateParticleSystemFunction()" are default functions. 
    // Because of this, they are named differently so that they can be customized.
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


        //***********************************************************
        // This is the customized UpdateParticleFunction() for the default 
        // DefaultPointSpriteParticle type. This will be what happens
        // to each INDIVIDUAL PARTICLE in the system each cycle.
        //***********************************************************
        public void UpdateParticleFunctionExample(DefaultPointSpriteParticle cParticle, float fElapsedTimeInSeconds)
        {
        }

        //***********************************************************
        // This is the customized UpdateParticleSystemFunction() for the default 
        // DefaultPointSpriteParticle type. This will be what happens to the
        // PARTICLE SYSTEM each cycle.
        //***********************************************************
        public void UpdateParticleSystemFunctionExample(float fElapsedTimeInSeconds)
        {
        }
    }
}
