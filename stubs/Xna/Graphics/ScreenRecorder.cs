// Stand-in only (not part of XNA Framework 3.1): keeps the list of what the last completed frame
// drew instead of showing it, and prints it for the `screen` command.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Graphics
{
    public static class ScreenRecorder
    {
        private static List<string> current = new List<string>();
        private static List<string> last = new List<string>();

        /// <summary>
        /// The lines of the last completed frame, in draw order.
        /// </summary>
        public static IReadOnlyList<string> LastFrame
        {
            get { return last.AsReadOnly(); }
        }

        public static void Add(string line)
        {
            current.Add(line);
        }

        /// <summary>
        /// A `screen` header line, then each line of the last completed frame indented two spaces.
        /// </summary>
        public static string Print()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("screen");
            foreach (string line in last)
            {
                text.AppendLine("  " + line);
            }
            return text.ToString();
        }

        internal static void BeginFrame()
        {
            current = new List<string>();
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 4; i++)
            {
                float left;
                float right;
                GamePad.GetMotors((PlayerIndex)i, out left, out right);
                if (left > 0 || right > 0)
                {
                    current.Add("pad " + (i + 1) + " motors " + left.ToString("0.##", CultureInfo.InvariantCulture) + " " + right.ToString("0.##", CultureInfo.InvariantCulture));
                }
            }
            last = current;
            current = new List<string>();
        }

        internal static void Reset()
        {
            current = new List<string>();
            last = new List<string>();
        }
    }
}
