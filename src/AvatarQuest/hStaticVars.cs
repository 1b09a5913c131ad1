/*
 * Holds game-wide state as public static fields shared by the gameplay classes, plus the enums
 * they use. cRune reads the grid origin, the shared character and currentType/lastType to judge
 * moves. When a rune is cleared, cRune writes the rune counters, those types and runeLeft.
 * Textures live here so components such as cRune, cTimeBonus and cTutorial can draw them. Fields
 * without an initializer hold their defaults (0, null, or the first enum member) until assigned.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using DPSF.ParticleSystems;
using CustomAvatarAnimation;

namespace AvatarQuest
{
    public class hStaticVars
    {
        public enum EnumLevelSize
        {
            THREE,
            FOUR,
            SIX
        }

        public enum EnumLevelType
        {
            NORMAL,
            TRANSPORTER,
            RAINBOW,
            TRANSPORTERRAINBOW
        }

        /// <summary>
        /// EMPTY is the first member, so currentType and lastType default to EMPTY, meaning no rune
        /// has been cleared yet. In that state cRune relaxes both its reach and its type checks.
        /// cRune assigns lastType only from a currentType that is not RAINBOW or TRANSPORTER.
        /// </summary>
        public enum EnumRuneType
        {
            EMPTY,
            BLUE,
            RED,
            YELLOW,
            GREEN,
            RAINBOW,
            TRANSPORTER
        }

        public enum EnumKekoDirection
        {
            UP,
            DOWN,
            LEFT,
            RIGHT
        }

        /// <summary>
        /// cRune lets moveTo proceed only when the character is in STANDBY, and jumpTo when it is
        /// in STANDBY or PREMOVING.
        /// </summary>
        public enum EnumKekoState
        {
            STANDBY,
            PRETRANSPORT,
            TRANSPORT,
            PREMOVING,
            MOVING,
            JUMPING,
            ROTATING,
            RESTART
        }

        /// <summary>
        /// Cell size in pixels.
        /// </summary>
        public const int SIZE = 64;
        /// <summary>
        /// Pixel origin of the grid. A cell's pixel position is this origin plus the cell index
        /// times SIZE.
        /// </summary>
        public static int startX;
        public static int startY;

        /// <summary>
        /// numRunesLeft counts the runes left in the current colour series. cRune adds a colour's
        /// whole count when a new series starts and subtracts one per colour rune cleared. Each
        /// per-type count drops by one per clear of that type.
        /// </summary>
        public static int numRunesLeft;
        public static int numBlue;
        public static int numRed;
        public static int numYellow;
        public static int numGreen;
        public static int numRainbow;
        public static int numTransporter;

        /// <summary>
        /// currentType is the type of the rune last cleared or transported to. lastType keeps the
        /// colour in force before a rainbow or transporter, and correctType checks it after a
        /// transporter.
        /// </summary>
        public static hStaticVars.EnumRuneType currentType;
        public static hStaticVars.EnumRuneType lastType;

        /// <summary>
        /// The player character whose state and cell cRune reads, and whose Move and transport
        /// cRune calls.
        /// </summary>
        public static cKeko character;

        public static Texture2D textureCharacter;
        /// <summary>
        /// Each type has a texture for an available rune and a 2-suffixed texture that cRune draws,
        /// tinted gray, once the rune is cleared.
        /// </summary>
        public static Texture2D blueRune;
        public static Texture2D redRune;
        public static Texture2D yellowRune;
        public static Texture2D greenRune;
        public static Texture2D rainbowRune;
        public static Texture2D transporterRune;
        public static Texture2D blueRune2;
        public static Texture2D redRune2;
        public static Texture2D yellowRune2;
        public static Texture2D greenRune2;
        public static Texture2D rainbowRune2;
        public static Texture2D transporterRune2;

        public static AvatarRenderer avatarRenderer;
        public static AvatarDescription avatarDescription;
        public static AvatarAnimation[] idleAnimations = new AvatarAnimation[4];
        public static CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimationPlayer[5];
        public static AvatarExpression customExpression;

        /// <summary>
        /// The controller that receives vibration from cRune and cTimeBonus.
        /// </summary>
        public static PlayerIndex playerIndex = PlayerIndex.One;
        public static PlayerIndex playerIndexToPurchase = PlayerIndex.Four;
        /// <summary>
        /// cTimeBonus draws index 0 as the top piece and index 1 as the bottom piece.
        /// </summary>
        public static Texture2D[] mTimeBonus;
        public static Texture2D mMenuBackground;

        /// <summary>
        /// cTutorial takes its centring and button offsets from the sizes of help1 and help3, but
        /// draws the ingame pages.
        /// </summary>
        public static Texture2D main,
                                start,
                                play, 
                                gameover,
                                pause,
                                options,
                                help1, help2, help3,
                                help1ingame, help2ingame, help3ingame,
                                credits,
                                volume,
                                dot,
                                scores,
                                buttonBack,
                                buttonContinue,
                                buttonNext,
                                buttonSkip,
                                buttonPlay,
                                buttonOptions,
                                buttonScores,
                                buttonExit,
                                buttonExit2,
                                buttonPurchase,
                                trial,
                                purchaseWindow;
            


        public static bool purchasing = false;

        public static Game Game;
        public static HighscoreComponent highscore;


        public static Texture2D mLevelCompleted,
                                        mInterface;
        public static int mScore,
                                stage,
                                level,
                                sublevel,
                                mPerfects,
                                mTime,
                                mMusic;

        public static bool mEndDemo;

        public static cRain mRain;
        public static cSnow mSnow;
        public static cNiebla mNiebla;
        

        public static AnimatedSpriteParticleSystem mBeach;

        public static cGameplay gamePlay;
        /// <summary>
        /// Set by cRune.clear to the texture of the last colour rune cleared.
        /// </summary>
        public static Texture2D runeLeft;

        public static Texture2D[] mMissed;

        public static NetworkSession multiplayerSession = null;
        public static AvailableNetworkSessionCollection availableSessions = null;


    }
}
