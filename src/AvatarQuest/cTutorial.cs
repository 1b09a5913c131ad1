/*
 * Draws the in-game help page chosen with show (0, 1 or 2), centred on a 1280x720 screen, with
 * continue and skip buttons inside the page's lower corners. Any other value draws only the
 * buttons.
 */
using Helpers;
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarQuest
{
    public class cTutorial : hRender
    {
        private int mTutorial;

        public cTutorial(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            mTutorial = 0;
        }

        public void show(int mTutorial)
        {
            this.mTutorial = mTutorial;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            switch (mTutorial)
            {
                case 0:
                    {
                        DrawTexture(hStaticVars.help1ingame, (1280 - hStaticVars.help1.Width) / 2, (720 - hStaticVars.help1.Height) / 2);
                    }
                    break;

                case 1:
                    {
                        DrawTexture(hStaticVars.help2ingame, (1280 - hStaticVars.help2.Width) / 2, (720 - hStaticVars.help2.Height) / 2);
                    }
                    break;

                case 2:
                    {
                        DrawTexture(hStaticVars.help3ingame, (1280 - hStaticVars.help3.Width) / 2, (720 - hStaticVars.help3.Height) / 2);
                    }
                    break;
            }

            // Both buttons sit 70 pixels above the page bottom (from help3's height), with
            // continue 50 in from the right edge and skip 50 in from the left (from help1's
            // width). Example: a 1000-wide page has its left edge at 140, so skip is drawn at x
            // 190.
            DrawTexture(hStaticVars.buttonContinue, 1280 -(1280 - hStaticVars.help1.Width)/2 - hStaticVars.buttonContinue.Width - 50, 720  - (720 - hStaticVars.help3.Height)/2 - 70);
            DrawTexture(hStaticVars.buttonSkip, (1280 - hStaticVars.help1.Width)/2 + 50, 720 - (720 - hStaticVars.help3.Height) / 2 - 70);
           

            mSpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
