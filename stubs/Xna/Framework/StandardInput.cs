// Stand-in only (not part of XNA Framework 3.1): the controllers and the guide are driven by
// command lines from standard input (or Enqueue from tests) instead of real pads and a real guide.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// One command a line, each taking effect on the next frame. A button line holds its buttons
    /// for one frame, then releases them for one frame; `wait N` takes N frames; disconnect and
    /// connect take one frame; signin, signout, cancel and screen take no frame of their own.
    /// </summary>
    public static class StandardInput
    {
        private static readonly object sync = new object();
        private static Queue<string> lines = new Queue<string>();
        private static bool inputEnded;
        private static bool releasePending;
        private static PlayerIndex releasePad;
        private static int waitFrames;

        /// <summary>
        /// Adds one command line; thread-safe.
        /// </summary>
        public static void Enqueue(string line)
        {
            lock (sync)
            {
                lines.Enqueue(line ?? "");
            }
        }

        /// <summary>
        /// Input has ended and every line has been carried out.
        /// </summary>
        internal static bool Finished
        {
            get
            {
                lock (sync)
                {
                    return inputEnded && lines.Count == 0 && !releasePending && waitFrames == 0;
                }
            }
        }

        internal static void Reset()
        {
            lock (sync)
            {
                lines = new Queue<string>();
                inputEnded = false;
                releasePending = false;
                waitFrames = 0;
            }
        }

        /// <summary>
        /// Reads Console.In on a background thread into the queue, noting the end of input.
        /// </summary>
        internal static void StartReader()
        {
            Thread reader = new Thread(ReadConsole);
            reader.IsBackground = true;
            reader.Name = "standard input";
            reader.Start();
        }

        /// <summary>
        /// Applies this frame's input; called by the game at the start of each frame.
        /// </summary>
        internal static void NextFrame()
        {
            if (releasePending)
            {
                releasePending = false;
                GamePad.SetState(releasePad, new GamePadState(GamePad.GetState(releasePad).IsConnected));
                return;
            }
            if (waitFrames > 0)
            {
                waitFrames--;
                return;
            }
            while (true)
            {
                string line;
                lock (sync)
                {
                    if (lines.Count == 0)
                    {
                        return;
                    }
                    line = lines.Dequeue();
                }
                if (Carry(line.Trim()))
                {
                    return;
                }
            }
        }

        private static void ReadConsole()
        {
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    Enqueue(line);
                }
            }
            finally
            {
                lock (sync)
                {
                    inputEnded = true;
                }
            }
        }

        /// <summary>
        /// Carries out one line; true when it takes this frame.
        /// </summary>
        private static bool Carry(string line)
        {
            if (line.Length == 0)
            {
                return false;
            }

            PlayerIndex pad = PlayerIndex.One;
            string command = line;
            int colon = line.IndexOf(':');
            if (colon >= 0)
            {
                int number;
                if (!int.TryParse(line.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out number) || number < 1 || number > 4)
                {
                    Unknown(line);
                    return false;
                }
                pad = (PlayerIndex)(number - 1);
                command = line.Substring(colon + 1).Trim();
            }

            string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Unknown(line);
                return false;
            }

            string verb = words[0].ToLowerInvariant();
            string rest = command.Substring(words[0].Length).Trim();
            switch (verb)
            {
                case "signin":
                    if (rest.Length == 0)
                    {
                        Unknown(line);
                        return false;
                    }
                    Guide.SignIn(rest, pad);
                    return false;
                case "signout":
                    Guide.SignOut(pad);
                    return false;
                case "cancel":
                    Guide.Cancel();
                    return false;
                case "disconnect":
                case "connect":
                    GamePad.SetState(pad, new GamePadState(verb == "connect"));
                    return true;
                case "screen":
                    Console.Write(ScreenRecorder.Print());
                    return false;
                case "wait":
                    int frames;
                    if (words.Length != 2 || !int.TryParse(words[1], NumberStyles.None, CultureInfo.InvariantCulture, out frames))
                    {
                        Unknown(line);
                        return false;
                    }
                    if (frames == 0)
                    {
                        return false;
                    }
                    waitFrames = frames - 1;
                    return true;
            }

            List<Buttons> held = new List<Buttons>();
            foreach (string word in words)
            {
                Buttons button;
                if (!TryButton(word, out button))
                {
                    Unknown(line);
                    return false;
                }
                held.Add(button);
            }
            // A real pad's state is read live from the hardware, but here a button line holds its
            // buttons for exactly one frame and keeps the pad's current connection flag, so
            // buttons pressed on a disconnected pad show on a disconnected state.
            GamePad.SetState(pad, new GamePadState(GamePad.GetState(pad).IsConnected, held.ToArray()));
            releasePending = true;
            releasePad = pad;
            return true;
        }

        private static bool TryButton(string word, out Buttons button)
        {
            switch (word.ToLowerInvariant())
            {
                case "a": button = Buttons.A; return true;
                case "b": button = Buttons.B; return true;
                case "x": button = Buttons.X; return true;
                case "y": button = Buttons.Y; return true;
                case "start": button = Buttons.Start; return true;
                case "back": button = Buttons.Back; return true;
                case "up": button = Buttons.DPadUp; return true;
                case "down": button = Buttons.DPadDown; return true;
                case "left": button = Buttons.DPadLeft; return true;
                case "right": button = Buttons.DPadRight; return true;
                case "lb": button = Buttons.LeftShoulder; return true;
                case "rb": button = Buttons.RightShoulder; return true;
                case "lt": button = Buttons.LeftTrigger; return true;
                case "rt": button = Buttons.RightTrigger; return true;
            }
            button = 0;
            return false;
        }

        private static void Unknown(string line)
        {
            Console.WriteLine("unknown input: " + line);
        }
    }
}
