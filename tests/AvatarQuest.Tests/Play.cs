/*
 * Runs the game in-process with the state a new process would have: it resets the static fields,
 * sets XNA_STORAGE to a temp folder, sends console output to a buffer and builds an Avatarquest.
 * Tests advance the game with Tick through Frames, Input and Until, then read the last recorded
 * frame and the captured output. ToPressStart, ToMainMenu, StartPlaying and Walk chain these steps
 * into menu paths, and RouteToExit searches the current sublevel's rune grid for move lines.
 * Because this state is shared, the assembly attribute runs the tests one at a time, and Dispose
 * restores the console and deletes a folder the harness created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarQuest.Tests
{
    /// <summary>
    /// Runs the game as Program starts it, frame by frame, with the lines a player would type.
    /// </summary>
    public class Play : IDisposable
    {
        public Avatarquest Game;
        public string Storage;
        /// <summary>
        /// Receives everything the game writes to the console while this Play is alive; Output
        /// reads it back.
        /// </summary>
        private StringWriter output = new StringWriter();
        /// <summary>
        /// Captured at construction so Dispose can restore the real console.
        /// </summary>
        private TextWriter console = Console.Out;
        /// <summary>
        /// True only when the constructor chose the folder. A folder passed in, such as the one
        /// SaveTests shares across two runs, is left for the caller to delete.
        /// </summary>
        private bool ownStorage;

        public static string NewStorage()
        {
            // Each call gives a unique path built from a GUID in its 32-digit "N" form; the folder
            // itself is not created here.
            return Path.Combine(Path.GetTempPath(), "aq-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// storage: the storage folder (a new one when null; "" for no device).
        /// </summary>
        public Play(string storage = null)
        {
            // A null argument means a fresh temp folder owned by this Play, and the path goes into
            // XNA_STORAGE before the game is constructed.
            ownStorage = storage == null;
            Storage = storage ?? NewStorage();
            Environment.SetEnvironmentVariable("XNA_STORAGE", Storage);
            // Lo que un proceso nuevo tendría
            hSaveGameManager.device = null;
            hPlayers.Player = null;
            hStaticVars.highscore = null;
            hStaticVars.character = null;
            hStaticVars.playerIndex = PlayerIndex.One;
            hStaticVars.level = hStaticVars.sublevel = hStaticVars.mScore = hStaticVars.mPerfects = hStaticVars.mTime = 0;
            hStaticVars.mEndDemo = hStaticVars.purchasing = false;
            // Redirected before the game is built so output from startup is captured too.
            Console.SetOut(output);
            Game = new Avatarquest();
        }

        /// <summary>
        /// Cumulative and never cleared; to check only later output, take a Substring from a length
        /// read earlier.
        /// </summary>
        public string Output { get { return output.ToString(); } }

        public string SaveFile(string gamertag) { return Path.Combine(Storage, "Avatar Quest", gamertag + ".sav"); }

        /// <summary>
        /// Reads the state of the component in hStaticVars.gamePlay, so it is useful only once
        /// gameplay exists.
        /// </summary>
        public cGameplay.EnumGamePlay State { get { return hStaticVars.gamePlay.state(); } }

        /// <summary>
        /// Runs exactly count ticks, so zero or a negative count runs none.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.Tick();
            }
        }

        /// <summary>
        /// A button line takes two frames (held, released); signin, signout and cancel one.
        /// </summary>
        public void Input(string line)
        {
            // The line is queued before the frames run so the game reads it during them. For
            // example, "A" runs two frames, while "2:signin Bob" contains ":sign" and, like
            // "cancel", runs one.
            Microsoft.Xna.Framework.StandardInput.Enqueue(line);
            Frames(line.StartsWith("sign") || line.Contains(":sign") || line == "cancel" ? 1 : 2);
        }

        public void Until(Func<bool> condition, int maxFrames = 3000)
        {
            // The condition is checked before each tick, so no tick runs if it already holds;
            // after maxFrames ticks without it, the assertion fails the test.
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < maxFrames, "not reached in " + maxFrames + " frames");
                Game.Tick();
            }
        }

        public bool Drawn(string fragment)
        {
            // Matches a substring against each line of the last recorded frame, so a trailing
            // space or quote in the fragment keeps it from matching longer names or numbers.
            return ScreenRecorder.LastFrame.Any(line => line.Contains(fragment));
        }

        public int Count(string fragment)
        {
            // Counts the lines of the last frame that contain the fragment, for items drawn
            // several times, such as volume marks.
            return ScreenRecorder.LastFrame.Count(line => line.Contains(fragment));
        }

        public void ToPressStart()
        {
            // Waits for the press-start texture, then one frame more.
            Until(() => Drawn("Content/Menus/Textures/start "));
            Frames(1);
        }

        public void ToMainMenu(string gamertag = "Ann")
        {
            // Signs the gamer in at the press-start guide, then presses Start and waits for the
            // main menu.
            ToPressStart();
            Input("signin " + gamertag);
            Input("Start");
            Until(() => Drawn("Content/Menus/Textures/main "));
        }

        /// <summary>
        /// From the main menu with progress, Play then Continue; new game without.
        /// </summary>
        public void StartPlaying()
        {
            // A on the main menu's Play entry; if the play submenu is then drawn, a second A takes
            // its first entry.
            Input("A");
            Frames(2);
            if (Drawn("Content/Menus/Textures/play "))
                Input("A");
            // Gameplay counts as started once its component is in Game.Components and its state is
            // PLAY or TUTORIAL; a tutorial is dismissed with A.
            Until(() => Game.Components.Contains(hStaticVars.gamePlay) && (State == cGameplay.EnumGamePlay.PLAY || State == cGameplay.EnumGamePlay.TUTORIAL));
            if (State == cGameplay.EnumGamePlay.TUTORIAL)
            {
                Input("A");
                Until(() => State == cGameplay.EnumGamePlay.PLAY);
            }
        }

        /// <summary>
        /// Each line is one move; the next waits until the character stands again.
        /// </summary>
        public void Walk(params string[] lines)
        {
            foreach (string line in lines)
            {
                Input(line);
                // Waiting also stops when gameplay leaves PLAY, so a move that ends play does not
                // hold Walk until the frame limit.
                Until(() => State != cGameplay.EnumGamePlay.PLAY || hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY);
            }
        }

        public cRune[,] Runes
        {
            // Reads the private mLevel grid of the gameplay component by reflection; Search
            // indexes it [x, y] with y 0 as the top row.
            get { return (cRune[,])typeof(cGameplay).GetField("mLevel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hStaticVars.gamePlay); }
        }

        /// <summary>
        /// A way from the start row out through the top over the runes of this sublevel, following
        /// the colour rules of cRune (not always a perfect one).
        /// </summary>
        public string[] RouteToExit()
        {
            // The search starts at x 0 with y equal to size, a row below the grid, with no current
            // rune and nothing cleared.
            cRune[,] runes = Runes;
            int size = runes.GetLength(0);
            List<string> route = new List<string>();
            HashSet<string> seen = new HashSet<string>();
            Assert.True(Search(runes, size, 0, size, hStaticVars.EnumRuneType.EMPTY, hStaticVars.EnumRuneType.EMPTY, new bool[size, size], route, seen));
            return route.ToArray();
        }

        private static bool Search(cRune[,] runes, int size, int x, int y, hStaticVars.EnumRuneType current, hStaticVars.EnumRuneType last, bool[,] cleared, List<string> route, HashSet<string> seen)
        {
            // The key joins position, current type, last type and one digit per cleared cell (nine
            // digits on a 3 by 3 grid). seen is shared across the whole search, so a state already
            // visited on any branch is not searched again, which keeps the search finite.
            if (!seen.Add(x + "," + y + "," + current + "," + last + "," + string.Join("", cleared.Cast<bool>().Select(c => c ? 1 : 0))))
                return false;
            // From row 0 a single Up leaves the grid, and from row 1 the jump "A Up" passes row 0;
            // either ends the route.
            if (y == 0 || y == 1)
            {
                route.Add(y == 0 ? "Up" : "A Up");
                return true;
            }
            var moves = new List<(string line, int tx, int ty)>();
            // On the start row the character can step into the bottom row, jump past it, or slide
            // sideways; ty -1 marks a slide that stays on the start row.
            if (y == size)
            {
                moves.Add(("Up", x, y - 1));
                moves.Add(("A Up", x, y - 2));
                if (x < size - 1) moves.Add(("Right", x + 1, -1));
                if (x > 0) moves.Add(("Left", x - 1, -1));
            }
            else
            {
                // Inside the grid there are four single steps and four two-cell jumps; a jump
                // checks only the rune it lands on.
                moves.AddRange(new[] { ("Up", x, y - 1), ("A Up", x, y - 2), ("Down", x, y + 1), ("A Down", x, y + 2), ("Left", x - 1, y), ("A Left", x - 2, y), ("Right", x + 1, y), ("A Right", x + 2, y) });
            }
            foreach (var move in moves)
            {
                route.Add(move.line);
                if (move.ty == -1)
                {
                    if (Search(runes, size, move.tx, size, current, last, cleared, route, seen))
                        return true;
                }
                else if (move.tx >= 0 && move.tx < size && move.ty >= 0 && move.ty < size && !cleared[move.tx, move.ty])
                {
                    hStaticVars.EnumRuneType type = runes[move.tx, move.ty].getType();
                    // A rune is accepted when the current one is rainbow or none yet, when the
                    // target is rainbow, a transporter or the same type, or, from a transporter,
                    // when the target matches the type seen before it or there was none.
                    bool accepted = current == hStaticVars.EnumRuneType.RAINBOW || current == hStaticVars.EnumRuneType.EMPTY ||
                        type == hStaticVars.EnumRuneType.RAINBOW || type == hStaticVars.EnumRuneType.TRANSPORTER || type == current ||
                        (current == hStaticVars.EnumRuneType.TRANSPORTER && (last == type || last == hStaticVars.EnumRuneType.EMPTY));
                    if (accepted)
                    {
                        // The cleared grid is cloned for each branch, so backtracking needs no
                        // undo.
                        bool[,] next = (bool[,])cleared.Clone();
                        next[move.tx, move.ty] = true;
                        // last keeps the type seen before a rainbow or transporter, so after
                        // passing one, the colour rule still refers to the earlier rune.
                        hStaticVars.EnumRuneType nextLast = current == hStaticVars.EnumRuneType.RAINBOW || current == hStaticVars.EnumRuneType.TRANSPORTER ? last : current;
                        int nx = move.tx, ny = move.ty;
                        // Landing on a transporter moves on to another transporter cell, clearing
                        // it too; the scan runs x fastest and keeps the last match other than the
                        // cell landed on.
                        if (type == hStaticVars.EnumRuneType.TRANSPORTER)
                        {
                            // se llega al otro transportador
                            foreach (int i in Enumerable.Range(0, size * size))
                            {
                                if ((i % size != move.tx || i / size != move.ty) && runes[i % size, i / size].getType() == type)
                                {
                                    nx = i % size;
                                    ny = i / size;
                                }
                            }
                            next[nx, ny] = true;
                        }
                        if (Search(runes, size, nx, ny, type, nextLast, next, route, seen))
                            return true;
                    }
                }
                // This move failed, so its line is removed before the next is tried; on success
                // route holds exactly the path found.
                route.RemoveAt(route.Count - 1);
            }
            return false;
        }

        public void Dispose()
        {
            // Clears the device static again for the next test, and deletes only a folder this
            // Play created.
            Console.SetOut(console);
            Game.Dispose();
            hSaveGameManager.device = null;
            if (ownStorage && Directory.Exists(Storage))
                Directory.Delete(Storage, true);
        }
    }
}
