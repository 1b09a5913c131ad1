// Stand-in for XNA Framework 3.1: the graphics device, textures and sprite fonts as plain sizes;
// nothing is put on a screen, the sizes only serve the game's layout and the `screen` listing.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend
    }

    public enum SpriteSortMode
    {
        Deferred
    }

    public enum SaveStateMode
    {
        SaveState
    }

    public struct Viewport
    {
        public int Width { get; internal set; }

        public int Height { get; internal set; }

        public float AspectRatio
        {
            get { return Height == 0 ? 0 : (float)Width / Height; }
        }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice()
        {
            Viewport viewport = new Viewport();
            viewport.Width = 1280;
            viewport.Height = 720;
            Viewport = viewport;
        }

        public Viewport Viewport { get; private set; }
    }

    public class Texture2D : IDisposable
    {
        internal Texture2D(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }

        public string Name { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Sizes come from the font description: each character advances Size * 0.55 + Spacing, and
    /// a line is ceil(Size * 1.33) high.
    /// </summary>
    public class SpriteFont
    {
        private readonly float size;
        private readonly float spacing;

        internal SpriteFont(string name, float size, float spacing)
        {
            Name = name;
            this.size = size;
            this.spacing = spacing;
            LineSpacing = (int)Math.Ceiling(size * 1.33);
        }

        /// <summary>
        /// The asset name the font was loaded by, for the `screen` listing.
        /// </summary>
        internal string Name { get; private set; }

        public int LineSpacing { get; private set; }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            int widest = 0;
            foreach (string line in lines)
            {
                widest = Math.Max(widest, line.Length);
            }
            return new Vector2(widest * (size * 0.55f + spacing), lines.Length * LineSpacing);
        }
    }
}
