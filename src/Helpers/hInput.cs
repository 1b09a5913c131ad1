using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Helpers
{
    /// <summary>
    /// Reads the four controllers once a frame, before the screens run. All state is static, like
    /// hVibration, so the screens ask through static calls.
    /// </summary>
    class hInput : GameComponent
    {
        /// <summary>
        /// A held direction repeats after DELAYREPEAT ms, then every RATEREPEAT ms.
        /// </summary>
        private const int DELAYREPEAT = 400;
        private const int RATEREPEAT = 100;

        private static Buttons[] mDirections = { Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        private static GamePadState[] mCurrent = new GamePadState[4];
        private static GamePadState[] mPrevious = new GamePadState[4];
        // Indexed by pad and by direction (up, down, left, right)
        private static int[,] mTimeRepeat = new int[4, 4];
        private static bool[,] mRepeat = new bool[4, 4];

        public hInput(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < 4; i++)
            {
                mPrevious[i] = mCurrent[i];
                mCurrent[i] = GamePad.GetState((PlayerIndex)i);

                for (int d = 0; d < 4; d++)
                {
                    mRepeat[i, d] = false;
                    if (JustPressed((PlayerIndex)i, mDirections[d]))
                    {
                        mRepeat[i, d] = true;
                        mTimeRepeat[i, d] = DELAYREPEAT;
                    }
                    else if (mCurrent[i].IsButtonDown(mDirections[d]))
                    {
                        mTimeRepeat[i, d] -= gameTime.ElapsedGameTime.Milliseconds;
                        if (mTimeRepeat[i, d] <= 0)
                        {
                            mRepeat[i, d] = true;
                            mTimeRepeat[i, d] += RATEREPEAT;
                        }
                    }
                }
            }
            base.Update(gameTime);
        }

        private static bool JustPressed(PlayerIndex playerIndex, Buttons button)
        {
            return mCurrent[(int)playerIndex].IsButtonDown(button) && !mPrevious[(int)playerIndex].IsButtonDown(button);
        }

        private static bool Pressed(PlayerIndex playerIndex, Buttons button)
        {
            return mCurrent[(int)playerIndex].IsButtonDown(button);
        }

        /// <summary>
        /// True on the press; with repeat, again at a steady rate while it is held.
        /// </summary>
        private static bool Repeat(PlayerIndex playerIndex, int direction, bool repeat)
        {
            if (repeat)
                return mRepeat[(int)playerIndex, direction];
            return JustPressed(playerIndex, mDirections[direction]);
        }

        public static bool IsGamePadConnected(PlayerIndex playerIndex)
        {
            return mCurrent[(int)playerIndex].IsConnected;
        }

        public static bool GamePadAJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.A); }
        public static bool GamePadBJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.B); }
        public static bool GamePadXJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.X); }
        public static bool GamePadYJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.Y); }
        public static bool GamePadStartJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.Start); }
        public static bool GamePadBackJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.Back); }
        public static bool GamePadLeftJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.DPadLeft); }
        public static bool GamePadRightJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.DPadRight); }
        public static bool GamePadLeftShoulderJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.LeftShoulder); }
        public static bool GamePadRightShoulderJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.RightShoulder); }
        public static bool GamePadLeftTriggerJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.LeftTrigger); }
        public static bool GamePadRightTriggerJustPressed(PlayerIndex playerIndex) { return JustPressed(playerIndex, Buttons.RightTrigger); }

        public static bool GamePadAPressed(PlayerIndex playerIndex) { return Pressed(playerIndex, Buttons.A); }
        public static bool GamePadYPressed(PlayerIndex playerIndex) { return Pressed(playerIndex, Buttons.Y); }
        public static bool GamePadUpPressed(PlayerIndex playerIndex) { return Pressed(playerIndex, Buttons.DPadUp); }
        public static bool GamePadDownPressed(PlayerIndex playerIndex) { return Pressed(playerIndex, Buttons.DPadDown); }
        public static bool GamePadLeftPressed(PlayerIndex playerIndex) { return Pressed(playerIndex, Buttons.DPadLeft); }
        public static bool GamePadRightPressed(PlayerIndex playerIndex) { return Pressed(playerIndex, Buttons.DPadRight); }

        public static bool GamePadUpRepeat(PlayerIndex playerIndex, bool repeat) { return Repeat(playerIndex, 0, repeat); }
        public static bool GamePadDownRepeat(PlayerIndex playerIndex, bool repeat) { return Repeat(playerIndex, 1, repeat); }
        public static bool GamePadLeftRepeat(PlayerIndex playerIndex, bool repeat) { return Repeat(playerIndex, 2, repeat); }
        public static bool GamePadRightRepeat(PlayerIndex playerIndex, bool repeat) { return Repeat(playerIndex, 3, repeat); }
    }
}
