/*
 * Animates two time-bonus pieces that slide in from the top and bottom of a 1280x720 screen over
 * 60 updates after start, with a single vibration when the slide ends.
 */
using DPSF;
using DPSF.ParticleSystems;
using Helpers;
using  Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace AvatarQuest
{
    public class cTimeBonus : hRender
    {
        private int mCount;

        public cTimeBonus(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            mCount = 60;
        }

        public void start()
        {
            mCount = 0;
            hSound.Play(hSound.Sounds.Timebonus);
        }

        public override void Update(GameTime gameTime)
        {
            // The counter runs to 60, then one extra step to 61 fires the vibration once. From 61
            // on, Update leaves it unchanged.
            if(mCount < 60)
                mCount++;
            else if (mCount == 60)
            {
                mCount++;
                hVibration.setVibration(hStaticVars.playerIndex, 0.1f, 0.25f, 200);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // At count 0 the top piece sits at y -50 and the bottom at 720. At 60 they reach 230
            // and 380, both centred horizontally.
            int topY = -50 + (mCount * 280 )/ 60;
            int bottomY = (720 - (mCount * 340) / 60);
            DrawTexture(hStaticVars.mTimeBonus[0], (1280 - hStaticVars.mTimeBonus[0].Width) / 2, topY);
            DrawTexture(hStaticVars.mTimeBonus[1], (1280 - hStaticVars.mTimeBonus[1].Width) / 2, bottomY);
            mSpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
