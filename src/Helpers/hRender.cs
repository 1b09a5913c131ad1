using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Helpers
{
    /// <summary>
    /// Base of every screen and game piece: one sprite batch each and the drawing calls they share.
    /// The batch is made in the constructor, so it is ready even when an Initialize does not call
    /// the base.
    /// </summary>
    public class hRender : DrawableGameComponent
    {
        protected SpriteBatch mSpriteBatch;

        // Color de la sombra de los textos
        private static Color colorShadow = new Color(0, 0, 0, 160);

        public hRender(Game game)
            : base(game)
        {
            mSpriteBatch = new SpriteBatch(game.GraphicsDevice);
        }

        /// <summary>
        /// Draws the texture at its own size.
        /// </summary>
        protected void DrawTexture(Texture2D texture, float x, float y)
        {
            mSpriteBatch.Draw(texture, new Vector2(x, y), Color.White);
        }

        protected void DrawTexture(Texture2D texture, int x, int y, int width, int height)
        {
            DrawTexture(texture, x, y, width, height, Color.White);
        }

        /// <summary>
        /// Stretches the texture over the rectangle with the given tint.
        /// </summary>
        protected void DrawTexture(Texture2D texture, int x, int y, int width, int height, Color color)
        {
            mSpriteBatch.Draw(texture, new Rectangle(x, y, width, height), color);
        }

        protected void DrawText(SpriteFont font, string text, float x, float y)
        {
            DrawText(font, text, x, y, Color.White);
        }

        protected void DrawText(SpriteFont font, string text, float x, float y, Color color)
        {
            mSpriteBatch.DrawString(font, text, new Vector2(x, y), color);
        }

        protected void DrawTextShadowed(SpriteFont font, string text, float x, float y)
        {
            DrawTextShadowed(font, text, x, y, Color.White, 2, 2);
        }

        /// <summary>
        /// The text once in the shadow colour at the offset, then over it in its own colour.
        /// </summary>
        protected void DrawTextShadowed(SpriteFont font, string text, float x, float y, Color color, int offsetX, int offsetY)
        {
            DrawText(font, text, x + offsetX, y + offsetY, colorShadow);
            DrawText(font, text, x, y, color);
        }
    }
}
