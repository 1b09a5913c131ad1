// Stand-in for XNA Framework 3.1: four game pads whose states are set by the standard-input
// commands (StandardInput) or directly by tests; vibration only keeps the motor speeds for `screen`.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftShoulder = 64,
        RightShoulder = 128,
        A = 256,
        B = 512,
        X = 1024,
        Y = 2048,
        LeftTrigger = 4096,
        RightTrigger = 8192
    }

    public struct GamePadState
    {
        private readonly Buttons held;
        private readonly bool isConnected;

        /// <summary>
        /// Stand-in constructor, for tests and the standard-input commands.
        /// </summary>
        public GamePadState(bool isConnected, params Microsoft.Xna.Framework.Input.Buttons[] held)
        {
            this.isConnected = isConnected;
            this.held = 0;
            if (held != null)
            {
                foreach (Microsoft.Xna.Framework.Input.Buttons button in held)
                {
                    this.held |= button;
                }
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
        }

        public bool IsButtonDown(Microsoft.Xna.Framework.Input.Buttons button)
        {
            return button != 0 && (held & button) == button;
        }
    }

    public static class GamePad
    {
        private static GamePadState[] states = new GamePadState[4];
        private static float[] leftMotors = new float[4];
        private static float[] rightMotors = new float[4];

        static GamePad()
        {
            Reset();
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return states[(int)playerIndex];
        }

        /// <summary>
        /// True for a connected pad, which keeps the speeds; false for a disconnected one.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            int i = (int)playerIndex;
            if (!states[i].IsConnected)
            {
                return false;
            }
            leftMotors[i] = Math.Clamp(leftMotor, 0f, 1f);
            rightMotors[i] = Math.Clamp(rightMotor, 0f, 1f);
            return true;
        }

        /// <summary>
        /// Stand-in only: the state stays until it is set again.
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            states[(int)playerIndex] = state;
        }

        internal static void GetMotors(PlayerIndex playerIndex, out float left, out float right)
        {
            left = leftMotors[(int)playerIndex];
            right = rightMotors[(int)playerIndex];
        }

        /// <summary>
        /// All four pads connected, nothing held, motors off.
        /// </summary>
        internal static void Reset()
        {
            for (int i = 0; i < 4; i++)
            {
                states[i] = new GamePadState(true);
                leftMotors[i] = 0;
                rightMotors[i] = 0;
            }
        }
    }
}
