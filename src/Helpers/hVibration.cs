using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Helpers
{
    /// <summary>
    /// All state is static, so every instance and every static call shares one set of per-player
    /// arrays.
    /// </summary>
    class hVibration : GameComponent
    {
        /// <summary>
        /// Indexed by (int)PlayerIndex, One to Four giving 0 to 3, so arrays of 4 cover every pad.
        /// </summary>
        private static int[] timeVibration = new int[4]; // Add vibration time duration
        private static bool[] vibration = new bool[4]; // Vibration On/Off
        /// <summary>
        /// Set while any pad may still be running, so Update can skip the loop once all four are
        /// idle.
        /// </summary>
        private static bool vibrate = false; // Collection vibration On/Off
        private static bool[] activateVibration = new bool[4]; // Player Activate/Deactivate vibration.

        public hVibration(Game game) : base(game){}

        public override void Initialize()
        {
            for (int i = 0; i < 4; i++)
            {
                timeVibration[i] = 0;
                vibration[i] = false;
                // Every player starts with vibration enabled.
                activateVibration[i] = true;
            }
            
            base.Initialize();
        }

        /// <summary>
        /// Set activate or deactivate joystick vibration.
        /// </summary>
        /// <param name="playerIndex">Player index</param>
        /// <param name="active">true-activate;false-deactivate</param>
        public static void setActivateVibrate(PlayerIndex playerIndex, bool active)
        {
            activateVibration[(int)playerIndex] = active;
            // Disabling also stops the motors and clears the timer, so Update does not keep
            // counting for that pad.
            if(!active){stopVibration(playerIndex);}
        }

        /// <summary>
        /// Get activate or deactivate joystick vibration.
        /// </summary>
        /// <param name="playerIndex">Player index</param>
        /// <returns>true-activate;false-deactivate</returns>
        public static bool getActivateVibrate(PlayerIndex playerIndex)
        {
            return activateVibration[(int)playerIndex];
        }

        /// <summary>
        /// Activate/Deactivate player vibration.
        /// </summary>
        /// <param name="playerIndex">Player Index </param>
        /// <param name="leftMotor">left motor vibration potency</param>
        /// <param name="rightMotor">right motor vibration potency</param>
        /// <param name="miliSecs">time of vibration</param>
        public static void setVibration(PlayerIndex playerIndex, 
                                        float leftMotor,
                                        float rightMotor,                                        
                                        int miliSecs)
        {
            if (activateVibration[(int)playerIndex])
            {
                // The timer is recorded only when the pad accepts the command. If it does not,
                // nothing is tracked and Update never stops it.
                if (GamePad.SetVibration(playerIndex, leftMotor, rightMotor))
                {
                    vibrate = true;
                    timeVibration[(int)playerIndex] = miliSecs;
                    vibration[(int)playerIndex] = true;
                }
            }
        }

        /// <summary>
        /// Stop player vibration
        /// </summary>
        /// <param name="playerIndex">Player Index </param>
        public static void stopVibration(PlayerIndex playerIndex)
        {
            GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
            timeVibration[(int)playerIndex] = 0;
            vibration[(int)playerIndex] = false; 
        }

        public override void Update(GameTime gameTime)
        {
            if (vibrate)
            {
                byte idlePads = 0; // Number of players not vibrating

                for (int i = 0; i < 4; i++)
                {
                    if (vibration[i])
                    {
                        // Worked example: 500 ms at 16 ms per frame gives 4 left after 31 frames
                        // and -12 after 32, when the pad stops. Exactly 0 waits one more frame
                        // because the test is strict.
                        timeVibration[i] -= gameTime.ElapsedGameTime.Milliseconds;
                        if (timeVibration[i] < 0)
                        {
                            // If the stop command fails, the timer is set to 1 so the next frame
                            // drops below zero again and retries.
                            if (!GamePad.SetVibration((PlayerIndex)i, 0.0f, 0.0f)) { timeVibration[i] = 1; }
                            else 
                            { 
                                vibration[i] = false;
                                // idlePads counts pads that are idle or were stopped this frame.
                                // Only all four idle clears the vibrate flag.
                                idlePads++;
                            }
                        }
                    }
                    else { idlePads++; }
                }

                // Stop all player vibration
                if (idlePads == 4) { vibrate = false; }
            }
        }
    }
}
