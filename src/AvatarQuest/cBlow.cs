/*
 * Fades a full-screen black overlay in or out. start() resets opacity to zero and fades toward
 * black, and end() fades back. Update moves opacity by 0.05 per update, and Draw stretches a
 * texture over a 1280 by 720 area, tinted black at that opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Helpers;

namespace AvatarQuest
{
    public class cBlow : hRender
    {
        private float mAlpha;
        private bool toblack;

        public cBlow(Game game)
            : base(game)
        {

        }

        public override void Initialize()
        {

        }

        public void start()
        {
            mAlpha = 0.0f;
            toblack = true;
        }

        public void end()
        {
            toblack = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (toblack)
            {
                // At 0.05 per update, a full fade from 0 to 1 or back takes about twenty updates.
                if (mAlpha < 1.0f)
                {
                    mAlpha += 0.05f;
                }
            }
            else
            {
                if (mAlpha > 0.0f)
                {
                    mAlpha -= 0.05f;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            DrawTexture(hStaticVars.dot, 0, 0, 1280, 720, new Color(0f, 0f, 0f, mAlpha));

            mSpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
