// Stand-in for XNA Framework 3.1: Color and Rectangle as plain values; a colour is only ever
// written out as a tint in the `screen` listing.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int alpha)
        {
            R = ClampByte(r);
            G = ClampByte(g);
            B = ClampByte(b);
            A = ClampByte(alpha);
        }

        /// <summary>
        /// Floats go from 0 to 1; above 1 gives 255 and below 0 gives 0.
        /// </summary>
        public Color(float r, float g, float b, float alpha)
        {
            R = ScaleByte(r);
            G = ScaleByte(g);
            B = ScaleByte(b);
            A = ScaleByte(alpha);
        }

        public static Color White
        {
            get { return new Color(255, 255, 255, 255); }
        }

        public static Color Gray
        {
            get { return new Color(128, 128, 128, 255); }
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return (R << 24) | (G << 16) | (B << 8) | A;
        }

        /// <summary>
        /// XNA formats a colour as {R:128 G:128 B:128 A:255}; this stub writes the four bytes
        /// joined by commas, so Gray gives 128,128,128,255.
        /// </summary>
        public override string ToString()
        {
            return R + "," + G + "," + B + "," + A;
        }

        private static byte ClampByte(int value)
        {
            return (byte)Math.Clamp(value, 0, 255);
        }

        private static byte ScaleByte(float value)
        {
            if (float.IsNaN(value) || value <= 0)
            {
                return 0;
            }
            if (value >= 1)
            {
                return 255;
            }
            return (byte)Math.Round(value * 255.0, MidpointRounding.AwayFromZero);
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
