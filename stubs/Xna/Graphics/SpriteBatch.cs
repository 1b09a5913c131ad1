// Stand-in for XNA Framework 3.1: a sprite batch that draws nothing; each draw is written as a
// line in ScreenRecorder, for the `screen` command.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Draws are buffered between Begin and End, which must alternate, and a draw outside them
    /// throws.
    /// </summary>
    public class SpriteBatch
    {
        private readonly List<string> batch = new List<string>();
        private bool begun;

        /// <summary>
        /// The device argument is ignored here; XNA's SpriteBatch throws ArgumentNullException when
        /// it is null.
        /// </summary>
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (begun)
            {
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            }
            begun = true;
            batch.Clear();
        }

        /// <summary>
        /// The draws of the batch reach the screen at End, in the order they were made.
        /// </summary>
        public void End()
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called successfully before End can be called.");
            }
            begun = false;
            foreach (string line in batch)
            {
                ScreenRecorder.Add(line);
            }
            batch.Clear();
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Record("texture " + texture.Name + " " + Round(position.X) + "," + Round(position.Y) + " " + texture.Width + "x" + texture.Height + Tint(color));
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Record("texture " + texture.Name + " " + destinationRectangle.X + "," + destinationRectangle.Y + " " + destinationRectangle.Width + "x" + destinationRectangle.Height + Tint(color));
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            string shown = text.Replace("\r", "").Replace("\n", "\\n");
            Record("text \"" + shown + "\" " + spriteFont.Name + " " + Round(position.X) + "," + Round(position.Y) + Tint(color));
        }

        private void Record(string line)
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
            }
            batch.Add(line);
        }

        private static int Round(float value)
        {
            return (int)Math.Round((double)value, MidpointRounding.AwayFromZero);
        }

        private static string Tint(Color color)
        {
            return color == Color.White ? "" : " tint " + color;
        }
    }
}
