/*
 * Saves and loads a small set of game values (volumes, stage, level, sublevel, score, perfects,
 * time) as XML in a per-player ".sav" file on an XNA storage device, and draws a banner when a
 * save or load hits a disconnected device. The static saveGame and loadGame copy values into or
 * out of the shared gameData and either open the storage device selector or work straight on the
 * stored device. The selector callbacks finish the work and set the state. Update and Draw only
 * run the message timer and the banner, using the same static state, which Init resets.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using Helpers;

namespace AvatarQuest
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class hSaveGameManager : hRender
    {
        /// <summary>
        /// Game data that was last saved or loaded
        /// </summary>
        private static cGameData gameData = new cGameData();

        #region Estados

        /// <summary>
        /// Select is the state before any choice. NotSelected means the selector closed without a
        /// device. Disconnected and Ok record how the last save or load ended, and Draw reads them.
        /// </summary>
        public enum enumState
        {
            Select,
            NotSelected,
            Disconnected,
            Ok
        }
        public static enumState State { get { return mState; } }

        private static enumState mState = enumState.Select;

        #endregion

        /// <summary>
        /// Milliseconds the result banner may stay up after a save or load is asked for.
        /// </summary>
        private const int TIMEMESSAGE = 2000;
        private static int mTimeMessage = 0;
        /// <summary>
        /// Chooses which message set Draw uses: save text or load text.
        /// </summary>
        private static enumAction mAction= enumAction.NoAction;
        private static ContentManager mContent;
        private static Texture2D mMessageTexture;
        private static SpriteFont mMessageFont;
        /// <summary>
        /// Holds the last selector result. The callbacks set it, and Init clears it.
        /// </summary>
        private static IAsyncResult result = null;
        public static bool saveRequested = false;
        public static bool loadRequested = false;
        /// <summary>
        /// Set once the selector returns no device. From then on, saveGame and loadGame only
        /// restart the message timer, until Init clears the flag.
        /// </summary>
        public static bool lockMemory = false;
        /// <summary>
        /// Null until the device selector has chosen one; saveGame and loadGame open the selector
        /// while it is null.
        /// </summary>
        public static StorageDevice device;

        #region Constructor
        public hSaveGameManager(Game game) : base(game)
        {
            // mContent is static, so each new instance replaces the manager that LoadContent and
            // UnloadContent use.
            mContent = new ContentManager(game.Services);
        }
        #endregion

        #region Update & Draw
        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {            
            Init();
            base.Initialize();
        }

        /// <summary>
        /// Puts every flag back to its starting value, including lockMemory, so a cancelled device
        /// choice can be retried. It leaves device and gameData untouched.
        /// </summary>
        public static void Init()
        {
            lockMemory = false;
            result = null;
            mState = enumState.Select;
            loadRequested = false;
            saveRequested = false;
            mAction = enumAction.NoAction;
            mTimeMessage = 0;
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // The texture and font are static and shared. Loading them only while the texture is
            // null keeps a second instance from loading them again.
            if (mMessageTexture == null)
            {
                mMessageTexture = mContent.Load<Texture2D>(@"Content/Menus/Textures/bar");
                mMessageFont = mContent.Load<SpriteFont>(@"Content/Menus/Fonts/System");
            }
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            if (mMessageTexture != null)
            {
                mMessageTexture.Dispose();
                // Nulling the texture lets a later LoadContent load it again.
                mMessageTexture = null;
                mMessageFont = null;
            }

            mContent.Unload();
           
            base.UnloadContent();
        }
        
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // The countdown pauses while a request is pending, so the 2000 ms start only after the
            // operation ends. For example, at 60 frames a second, a 16 ms step clears the banner
            // after about 125 frames.
            if (mTimeMessage > 0 && !saveRequested && !loadRequested)
            {
                mTimeMessage -= gameTime.ElapsedGameTime.Milliseconds;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Called when the DrawableGameComponent needs to be drawn. Override this method 
        /// with component-specific drawing code. Reference page contains code sample.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Draw.</param>
        public override void Draw(GameTime gameTime)
        {
            if (mTimeMessage > 0 && !saveRequested && !loadRequested)
            {
                String mensaje = "";

                switch (mAction)
                {
                    case enumAction.Save:

                        switch (mState)
                        {
                            case enumState.Disconnected:
                                mensaje = "Device Disconnected. Save not Completed."; break;
                            case enumState.Ok:
                                mensaje = "Save Completed."; break;
                        }
                        break;
                    case enumAction.Load:
                        switch (mState)
                        {
                            case enumState.Disconnected:
                                mensaje = "Device Disconnected. Load not Completed."; break;
                            case enumState.Ok:
                                mensaje = "Load Completed."; break;
                        }
                        break;
                }

                // Text is chosen for Ok as well, but only the Disconnected message is drawn.
                if (mState == enumState.Disconnected)
                {
                    int measure = (int)mMessageFont.MeasureString(mensaje).X;
                    // Centres the text on a 1280-wide screen. A message 400 pixels wide starts at
                    // (1280 - 400) / 2 = 440.
                    int centeredText = (1280 - measure)/2;

                    mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                    DrawTexture(mMessageTexture, 0, 620, 1280, 50);
                    // Centres the text vertically in the 50-pixel bar at y 620. With a LineSpacing
                    // of 30, it is drawn at 620 + 10 = 630.
                    DrawText(mMessageFont, mensaje, centeredText, 620 + (50 - mMessageFont.LineSpacing) / 2);
                    mSpriteBatch.End();
                }
            }

            base.Draw(gameTime);
        }
        #endregion

        public static void saveGame()
        {
            // Returns with no save when no gamer is signed in at the player index, or when a
            // current player exists whose name differs from that gamer's name.
            if (Gamer.SignedInGamers[hStaticVars.playerIndex] == null || (hPlayers.Player != null && Gamer.SignedInGamers[hStaticVars.playerIndex].ToString() != hPlayers.Player.Name))
                return;

            mAction = enumAction.Save;
            // The action and timer are set before the lockMemory check, so a locked save still
            // restarts the message countdown.
            mTimeMessage = TIMEMESSAGE;
            
            if (lockMemory)
                return;

            gameData.volumeFX = Helpers.hSound.volumeFX;
            gameData.volumeMusic = Helpers.hSound.volumeMusic;
            gameData.stage = hStaticVars.stage;
            gameData.level = hStaticVars.level;
            gameData.sublevel = hStaticVars.sublevel;
            gameData.score = hStaticVars.mScore;
            gameData.perfects = hStaticVars.mPerfects;
            gameData.time = hStaticVars.mTime;

            //Set default values for TrialMode
            if (Guide.IsTrialMode)
            {
                gameData.stage = 1;
                gameData.level = 0;
                gameData.sublevel = 0;
                gameData.score = 0;
                gameData.perfects = 0;
                gameData.time = 0;
            }

            // While a save is pending, a repeat call only refreshes the values in gameData. The
            // pending save writes whatever gameData holds when it runs.
            if (!saveRequested)
            {
                saveRequested = true;

                // doSaveGame clears saveRequested itself. A save that went through sets Ok, here
                // as in the selector callback, so an earlier Disconnected is not shown for it.
                if (device == null)
                {
                    // The selector runs asynchronously. AsyncCallbackSave does the write once the
                    // player has chosen a device.
                    Guide.BeginShowStorageDeviceSelector(AsyncCallbackSave, null);
                }
                else if (device.IsConnected)
                {
                    doSaveGame(device);
                    mState = enumState.Ok;
                }
                else
                {
                    mState = enumState.Disconnected;
                    saveRequested = false;
                }
            }
        }

        public static void loadGame()
        {
            mAction = enumAction.Load;
            mTimeMessage = TIMEMESSAGE;            

            if (lockMemory)
                return;

            // A second load while one is pending does nothing beyond resetting the message timer.
            if (!loadRequested)
            {
                loadRequested = true;

                if (device == null)
                {
                    Guide.BeginShowStorageDeviceSelector(AsyncCallbackLoad, null);
                }
                else if (device.IsConnected)
                {
                    doLoadGame(device);
                }
                else
                {
                    mState = enumState.Disconnected;
                    loadRequested = false;
                }
            }
        }

        private static void AsyncCallbackSave(IAsyncResult ar)
        {
            result = ar;
            // The chosen device is kept in the static field, so later saves and loads skip the
            // selector.
            device = Guide.EndShowStorageDeviceSelector(result);

            // A null device means the selector closed without a choice. Storage access is then
            // locked until Init.
            if (device == null)
            {
                mState = enumState.NotSelected;
                lockMemory = true;
                
                return;
            }

            if (device.IsConnected)
            {
                doSaveGame(device);
                mState = enumState.Ok;
            }
            else
                mState = enumState.Disconnected;
        }

        private static void AsyncCallbackLoad(IAsyncResult ar)
        {
            result = ar;
            // Fills the same static device field as the save callback, so either path serves both
            // operations.
            device = Guide.EndShowStorageDeviceSelector(result);

            if (device == null)
            {
                mState = enumState.NotSelected;
                lockMemory = true;
                
                return;
            }

            if (device.IsConnected)
            {
                doLoadGame(device);
                mState = enumState.Ok;
            }
            else
                mState = enumState.Disconnected;
        }

        private static void doSaveGame(StorageDevice device)
        {
            // Each player's file lives in the "Avatar Quest" container and is named after the
            // current player, for example "Ana.sav". hPlayers.Player must therefore be non-null
            // here.
            StorageContainer container = device.OpenContainer("Avatar Quest");

            string filename = Path.Combine(container.Path, hPlayers.Player.Name + ".sav");

            FileStream file;

            // Truncate empties an existing file, so a shorter XML text leaves no old bytes at the
            // end. CreateNew is used when there is no file yet.
            if (File.Exists(filename))
            {
                file = File.Open(filename, FileMode.Truncate);
            }
            else
            {
                file = File.Open(filename, FileMode.CreateNew);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(cGameData));
            serializer.Serialize(file, gameData);

            file.Close();
            container.Dispose();
            // Clearing the flag last lets Update resume the message countdown only after the file
            // is written.
            saveRequested = false;
        }

        private static void doLoadGame(StorageDevice device)
        {
            StorageContainer container = device.OpenContainer("Avatar Quest");

            string filename = Path.Combine(container.Path, hPlayers.Player.Name + ".sav");

            // Check to see whether the save exists.
            if (!File.Exists(filename))
            {
                // If not, dispose of the container and return
                container.Dispose();
                loadRequested = false;
                return;
            }

            // Open the file
            FileStream file = File.Open(filename, FileMode.Open, FileAccess.Read);

            // Read the data from the file
            XmlSerializer serializer = new XmlSerializer(typeof(cGameData));
            // Replaces the shared gameData, so a later save starts from the loaded values. XML
            // elements missing from the file keep the cGameData constructor defaults.
            gameData = (cGameData)serializer.Deserialize(file);

            // Close the file
            file.Close();

            // Copies the loaded values back into the sound and game globals, mirroring the order
            // saveGame reads them in.
            Helpers.hSound.volumeFX = gameData.volumeFX;
            Helpers.hSound.volumeMusic = gameData.volumeMusic;
            hStaticVars.stage = gameData.stage;
            hStaticVars.level = gameData.level;
            hStaticVars.sublevel = gameData.sublevel;
            hStaticVars.mScore = gameData.score;
            hStaticVars.mPerfects = gameData.perfects;
            hStaticVars.mTime = gameData.time;

            container.Dispose(); // Dispose of the container

            loadRequested = false;
        }

        /// <summary>
        /// Plain public fields and a public parameterless constructor let XmlSerializer read and
        /// write this class. The constructor values are used for a new game and for any field the
        /// file lacks.
        /// </summary>
        public class cGameData
        {
            public byte volumeMusic;
            public byte volumeFX;
            public int stage;
            public int level; // Last level load
            public int sublevel;
            public int score;
            public int perfects;
            public int time;

            public cGameData()
            {
                stage = 1;
                level = 0;
                sublevel = 0;
                perfects = 0;
                score = 0;
                time = 0;
                volumeMusic = 10;
                volumeFX = 10;
            }
        }

        /// <summary>
        /// Selects the message set in Draw. It stays NoAction until the first save or load call.
        /// </summary>
        private enum enumAction
        {
            NoAction,
            Save,
            Load
        }
    }
}
