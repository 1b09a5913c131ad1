/*
 * Runs one play session of a grid puzzle as a state machine that is stepped once per frame. Update
 * moves mState through the fade, load, optional tutorial, play, pause, help, scoring, map and
 * game-over screens, and Draw renders whichever screen matches the current state. loadLevel turns
 * a numeric layout into a size-by-size grid of cRune components registered in Game.Components and
 * fills the per-colour counters in hStaticVars that the perfect-clear test reads. updateStageLevel
 * advances the stage, level and sublevel after each board and picks the next screen. Progress,
 * score, remaining time and perfects are copied into hStaticVars, so saveGame and a later
 * Initialize can pick the session up again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DPSF;
using CustomAvatarAnimation;




namespace AvatarQuest
{
    using Helpers;

	/// <summary>
	/// This is a game component that implements IUpdateable.
	/// </summary>
	public class cGameplay : hRender
	{
        /// <summary>
        /// Pause-menu rows in on-screen order. drawPause moves its marker down 30 pixels per
        /// ordinal, and Update wraps Music up to Exit and Exit down to Music, so the declared order
        /// is also the navigation order.
        /// </summary>
        private enum enumSeleccionado
        {
            Music,
            Sounds,
            Help,
            Exit
        };

        /// <summary>
        /// Working copies of the effects and music volumes, taken from hSound each time pause
        /// opens. The pause handlers clamp them to 1..10 before writing them back, and drawPause
        /// draws one bright bar per unit.
        /// </summary>
        private byte mVolSound;
        private byte mVolMusic;

        /// <summary>
        /// Starting value only: it is set to Music every time pause opens from PLAY.
        /// </summary>
        private enumSeleccionado mSeleccionado = enumSeleccionado.Sounds;
        /// <summary>
        /// Help page shown by drawHelp, kept in 1..3 with wrap-around in both directions; nothing
        /// resets it, so help reopens on the last page viewed.
        /// </summary>
        private int page = 1;

        /// <summary>
        /// Screens of the session. The usual run for one board is NEXT, BLACK, LOAD, then TUTORIAL
        /// or WHITE, then PLAY, PREWIN, then PERFECT or MISS or straight to WIN, and back to NEXT.
        /// RESUME, MAP, FINAL, PREDEAD and MENU are reached at level ends, on completion, on
        /// time-out or on exit.
        /// </summary>
        public enum EnumGamePlay
        {
            WHITE,
            BLACK,
            LOAD,
            NEXT,
            TUTORIAL,
            PLAY,
            PAUSE,
            HELP,
            PREWIN,
            MISS,
            PERFECT,
            WIN,
            RESUME,
            MAP,
            PREDEAD,
            FINAL,
            MENU
        }

        /// <summary>
        /// The only value Update switches on, and Draw chooses what to render from it. Update has
        /// no MENU case, so once MENU is set this class stays there; state() exposes the value to
        /// outside code.
        /// </summary>
        private EnumGamePlay mState;

        /// <summary>
        /// Board cells indexed [x, y]: the first index is the column and matches
        /// character.getPosX(), the second is the row and matches getPosY().
        /// </summary>
        private cRune[,] mLevel;
        /// <summary>
        /// Board edge length in cells: 3 for stage 1, 4 for stages 2 and 3, 6 for stage 4.
        /// </summary>
        private int size;
        
        private hStaticVars.EnumLevelType levelType;
        private hStaticVars.EnumLevelSize levelSize;

        /// <summary>
        /// Current stage, 1 to 4. It also picks the background slot, music, effect component, time
        /// bonus and layout tables.
        /// </summary>
        private int mStage;
        
        /// <summary>
        /// Level within the stage, starting at 0, which indexes the STAGEnTIME, STAGEnSUBLEVELS and
        /// STAGEnLEVELSTYPE tables.
        /// </summary>
        private int mLevelNumber;
        /// <summary>
        /// One-based board number within the level while playing. Initialize loads the saved value,
        /// which is one less, and the first NEXT increments it back.
        /// </summary>
        private int mSubLevelNumber;
        /// <summary>
        /// Number of boards in the current level, shown as the denominator in drawInterface.
        /// </summary>
        private int mTotalSubLevels;
        /// <summary>
        /// Running count of boards across the whole game. Initialize rebuilds it from the sublevel
        /// tables and NEXT increments it once per board.
        /// </summary>
        private int mLevelCount;

        /// <summary>
        /// Seconds left on the clock. It carries over between boards of a level, so PERFECT bonuses
        /// accumulate, and it is replaced with a fresh table value when a level ends.
        /// </summary>
        private int mTime;
        /// <summary>
        /// Frame counter for the timed screens (BLACK, LOAD, MISS, PERFECT) and the first-frame
        /// flag for RESUME; each state that uses it resets it when entering or leaving.
        /// </summary>
        private int mCount;

        /// <summary>
        /// Perfect boards in the current level. At a level end updateStageLevel moves it into
        /// mCurrentPerfect and zeroes it, and a time-out turns it into 50 points each.
        /// </summary>
        private int mPerfect;
        /// <summary>
        /// Set when stage 4 is finished. It sends RESUME on to FINAL instead of MAP, and makes
        /// PREDEAD reset the saved stage and level to the start.
        /// </summary>
        private bool mWin;

        /// <summary>
        /// A ContentManager of this component's own, so Unload in UnloadContent releases every
        /// texture and font loaded through it.
        /// </summary>
        private ContentManager mContent;
        /// <summary>
        /// One background per stage, indexed stage - 1 and loaded lazily. A null slot means not
        /// loaded yet, and Draw then falls back to a black fill.
        /// </summary>
        private Texture2D[] mBackgrounds;
        /// <summary>
        /// Restart/exit texture slots: stage 1 uses slot 0, stages 2 and 3 share slot 1, stage 4
        /// uses slot 2.
        /// </summary>
        private Texture2D[] mStarts;
        private Texture2D[] mExits;

        /// <summary>
        /// Textures drawStartExit draws below and above the board; loadStage points them at the
        /// current stage's slot.
        /// </summary>
        private Texture2D mStart;
        private Texture2D mExit;

        /// <summary>
        /// Map screen textures, loaded together the first time RESUME leads to MAP.
        /// </summary>
        private Texture2D mMap;
        private Texture2D mPoint;
        private Texture2D mBigPoint;
        private Texture2D mHat;

        /// <summary>
        /// Fourteen screen positions on the map image. drawMap draws a point at each index below
        /// mShowMap and the hat at index mShowMap, so mShowMap must stay in 0..13.
        /// </summary>
        private Vector2[] mMapPoints;

        private SpriteFont mFont;
        private SpriteFont mFontScores;

        /// <summary>
        /// Milliseconds gathered towards the next one-second tick in PLAY and PREWIN; reset to 0 at
        /// each tick and on each new board.
        /// </summary>
        private int mMiliseconds;

        /// <summary>
        /// Number of map points reached, set to 1..13 by updateStageLevel when a level ends. A
        /// value above 0 sends RESUME to MAP, and MAP sets it back to 0.
        /// </summary>
        private int mShowMap;
        /// <summary>
        /// Stage whose background Draw shows, 1-based. It changes only in LOAD, after loadStage has
        /// loaded that background.
        /// </summary>
        private int mCurrentBackground;
        /// <summary>
        /// Perfects of the level just ended, used for the RESUME score bonus and in drawResume;
        /// cleared when RESUME moves on to MAP.
        /// </summary>
        private int mCurrentPerfect;
        private bool mLastLevel;

        /// <summary>
        /// Seconds left at the moment the last board was cleared, recorded in PREWIN before any
        /// perfect bonus is added; RESUME scores 100 points per second.
        /// </summary>
        private int mCurrentTime;

        /// <summary>
        /// Components created once in the constructor and added to or removed from Game.Components
        /// only around the screens that show them.
        /// </summary>
        private cTimeBonus mTimeBonus;
        private cBlow mBlow;

        /// <summary>
        /// Source for the rune colours; reseeded on every board in loadLevel.
        /// </summary>
        private Random r;

        /// <summary>
        /// Set when the player presses Y in a tutorial. BLACK then stops offering tutorials until
        /// Initialize clears the flag.
        /// </summary>
        private bool skiptutorial;

        /// <summary>
        /// Loaded when stage 4 is finished and drawn centred on the FINAL screen.
        /// </summary>
        private Texture2D congrats;

        /// <summary>
        /// Set in BLACK for the first board of each stage 1 level. LOAD reads it to route to
        /// TUTORIAL, and TUTORIAL clears it.
        /// </summary>
        private bool mTutorial;
        private cTutorial tutorial;

        private bool continuePlay;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game"></param>
        public cGameplay(Game game)
            : base(game)
		{
            // Textures and fonts go through this manager, which the constructor creates from the
            // game's service container.
            mContent = new ContentManager(game.Services);
            
            //Creacion de niveles
            Levels.initLevels();
            
            //cargamos el array de fondos
            mBackgrounds = new Texture2D[4];
            
            //cargamos los puntos del mapa
            mShowMap = 0;
            mCurrentPerfect = 0;
            mLastLevel = false;

            // Map positions in pixels on a 1280x720 screen, consumed only by drawMap.
            mMapPoints = new Vector2[14];
            mMapPoints[0] = new Vector2(421, 178);
            mMapPoints[1] = new Vector2(532, 270);
            mMapPoints[2] = new Vector2(467, 374);
            mMapPoints[3] = new Vector2(566, 496);
            mMapPoints[4] = new Vector2(596, 368);
            mMapPoints[5] = new Vector2(633, 272);
            mMapPoints[6] = new Vector2(615, 143);
            mMapPoints[7] = new Vector2(778, 148);
            mMapPoints[8] = new Vector2(845, 214);
            mMapPoints[9] = new Vector2(897, 293);
            mMapPoints[10] = new Vector2(776, 316);
            mMapPoints[11] = new Vector2(810, 403);
            mMapPoints[12] = new Vector2(824, 476);
            mMapPoints[13] = new Vector2(820, 535);

            // Three slots cover four stages because stages 2 and 3 share one, as loadStage shows.
            mStarts = new Texture2D[3];
            mExits = new Texture2D[3];

            // These components are built once and reused for every board. They are not added to
            // Game.Components here; BLACK, PREWIN and LOAD add them when needed.
            mTimeBonus = new cTimeBonus(Game);
            mBlow = new cBlow(Game);
            tutorial = new cTutorial(Game);
            

            mPerfect = 0;
            continuePlay = false;
        }

        /// <summary>
        /// Routine called by Initialize()
        /// </summary>
        public override void Initialize()
        {
            //pasamos a estado next
            mState = EnumGamePlay.NEXT;

            //Select the level to load
            mStage = hStaticVars.stage;
            // The background follows the saved stage from the start, so Draw shows the right slot
            // once loadStage fills it.
            mCurrentBackground = hStaticVars.stage;

            // The saved level and sublevel are read before the switch below, which uses them for
            // the board count and clock.
            mLevelNumber = hStaticVars.level;
            mSubLevelNumber = hStaticVars.sublevel; //después de nivelnumber
            
            //total sublevels
            mTotalSubLevels = Levels.STAGE1SUBLEVELS[0];
            
            // Derives board size, starting clock, level type and running board count from the
            // saved position. For example, stage 2, level 1, sublevel 3 gives size 4, mTime =
            // STAGE2TIME[1], TRANSPORTER and mLevelCount = 6 + STAGE2SUBLEVELS[0] + 3.
            switch (mStage)
            {
                // Stage 1 sets the level type here directly rather than from STAGE1LEVELSTYPE;
                // updateStageLevel uses the tables from then on.
                case 1:
                    size = 3;
                    mTime = Levels.STAGE1TIME[mLevelNumber];
                    switch (mLevelNumber)
                    {
                        case 0:
                            levelType = hStaticVars.EnumLevelType.NORMAL;
                            mLevelCount = mSubLevelNumber;
                            break;
                        case 1:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTER;
                            mLevelCount = 2 + mSubLevelNumber;
                            break;
                        case 2:
                            levelType = hStaticVars.EnumLevelType.RAINBOW;
                            mLevelCount = 4 + mSubLevelNumber;
                            break;
                    }
                    break;
                case 2:
                    size = 4;
                    mTime = Levels.STAGE2TIME[mLevelNumber];
                    switch (mLevelNumber)
                    {
                        case 0:
                            levelType = hStaticVars.EnumLevelType.NORMAL;
                            mLevelCount = 6 + mSubLevelNumber;
                            break;
                        case 1:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTER;
                            mLevelCount = 6 + Levels.STAGE2SUBLEVELS[0] + mSubLevelNumber;
                            break;
                        case 2:
                            levelType = hStaticVars.EnumLevelType.RAINBOW;
                            mLevelCount = 6 + Levels.STAGE2SUBLEVELS[0] + Levels.STAGE2SUBLEVELS[1] + mSubLevelNumber;
                            break;
                        case 3:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTERRAINBOW;
                            mLevelCount = 6 + Levels.STAGE2SUBLEVELS[0] + Levels.STAGE2SUBLEVELS[1] + Levels.STAGE2SUBLEVELS[2] + mSubLevelNumber;
                            break;
                    }
                    break;
                case 3:
                    size = 4;
                    mTime = Levels.STAGE3TIME[mLevelNumber];
                    // Stages 3 and 4 start from the boards of all earlier stages and then add the
                    // sublevel counts of earlier levels in the same stage in the inner switch.
                    mLevelCount = 6 + Levels.STAGE2SUBLEVELS[0] + Levels.STAGE2SUBLEVELS[1] + Levels.STAGE2SUBLEVELS[2] + Levels.STAGE2SUBLEVELS[3] + mSubLevelNumber;
                    switch (mLevelNumber)
                    {
                        case 0:
                            levelType = hStaticVars.EnumLevelType.NORMAL;
                            break;
                        case 1:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTER;
                            mLevelCount = mLevelCount + Levels.STAGE3SUBLEVELS[0];
                            break;
                        case 2:
                            levelType = hStaticVars.EnumLevelType.RAINBOW;
                            mLevelCount = mLevelCount + Levels.STAGE3SUBLEVELS[0] + Levels.STAGE3SUBLEVELS[1];
                            break;
                        case 3:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTERRAINBOW;
                            mLevelCount = mLevelCount + Levels.STAGE3SUBLEVELS[0] + Levels.STAGE3SUBLEVELS[1] + Levels.STAGE3SUBLEVELS[2];
                            break;
                    }
                    break;
                case 4:
                    size = 6;
                    mTime = Levels.STAGE4TIME[mLevelNumber];
                    // Stage 4 has no NORMAL level, so its level 0 is TRANSPORTER and the type list
                    // is shifted against stages 2 and 3.
                    mLevelCount = 6 + Levels.STAGE2SUBLEVELS[0] + Levels.STAGE2SUBLEVELS[1] + Levels.STAGE2SUBLEVELS[2] + Levels.STAGE2SUBLEVELS[3] + Levels.STAGE3SUBLEVELS[0] + Levels.STAGE3SUBLEVELS[1] + Levels.STAGE3SUBLEVELS[2] + Levels.STAGE3SUBLEVELS[3]+mSubLevelNumber;
                    switch (mLevelNumber)
                    {
                        case 0:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTER;
                            break;
                        case 1:
                            levelType = hStaticVars.EnumLevelType.RAINBOW;
                            mLevelCount = mLevelCount + Levels.STAGE4SUBLEVELS[0];
                            break;
                        case 2:
                            levelType = hStaticVars.EnumLevelType.TRANSPORTERRAINBOW;
                            mLevelCount = mLevelCount + Levels.STAGE4SUBLEVELS[0] + Levels.STAGE4SUBLEVELS[1];
                            break;
                    }
                    break;
            }

            // A positive saved time replaces the table time, so a board left through pause or exit
            // resumes with the clock it had; PLAY copies mTime into hStaticVars.mTime on every
            // tick.
            if (hStaticVars.mTime > 0)
            {
                mTime = hStaticVars.mTime;
                continuePlay = true;
            }
            
            // Perfects earned so far in the current level are restored from the save, so they
            // still count at the level end.
            mPerfect = hStaticVars.mPerfects;

            skiptutorial = false;

            // Completion and tutorial flags start clear on every Initialize, whatever the save
            // holds.
            mWin = false;
            mTutorial = false;

            base.Initialize();
		}

        /// <summary>
        /// Function that loads level content
        /// </summary>
        protected override void LoadContent()
        {
            // The interface font draws the board counter, clock, rune count and game-over score;
            // the scores font is used only by drawResume.
            mFont = mContent.Load<SpriteFont>("Content/GamePlay/Fonts/Interface");
            mFontScores = mContent.Load<SpriteFont>("Content/GamePlay/Fonts/scores");

            base.LoadContent();
        }

        /// <summary>
        /// Descargamos el contenido
        /// </summary>
        protected override void UnloadContent()
        {

            // Clears the font reference before the manager releases the assets it loaded.
            if (mFont != null)
            {
                mFont = null;
            }

            // Releases every asset loaded through mContent, including backgrounds, rune textures,
            // map images and congrats.
            mContent.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// En qué estado está el load
        /// </summary>
        /// <returns></returns>
        public EnumGamePlay state()
        {
            // Lets the owning code poll the current screen, for example to notice MENU.
            return mState;
        }

        /// <summary>
        /// Cargamos los assets de un stage
        /// </summary>
        public void loadStage()
        {

            // Loads the current stage's background and restart/exit textures on first use, and
            // starts its music. hStaticVars.mMusic records the track number, so a revisit restarts
            // music only when another track is playing. Example: returning to stage 2 with mMusic
            // already 2 neither reloads nor restarts anything.
            switch (mStage)
            {
                case 1: //beach
                    if (mBackgrounds[0] == null)
                    {
                        hSound.Play(hSound.Sounds.Music1);
                        hStaticVars.mMusic = 1;
                        mBackgrounds[0] = mContent.Load<Texture2D>("Content/Gameplay/backgrounds/background_1");
                    }
                    else if (hStaticVars.mMusic != 1)
                    {
                        hSound.Play(hSound.Sounds.Music1);
                        hStaticVars.mMusic = 1;
                    }

                    if (mStarts[0] == null)
                    {
                        mStarts[0] = mContent.Load<Texture2D>("Content/Gameplay/runes/restart1");
                        mExits[0] = mContent.Load<Texture2D>("Content/Gameplay/runes/exit1");
                    }

                    mStart = mStarts[0];
                    mExit = mExits[0];

                    break;
                case 2: //forest
                    if (mBackgrounds[1] == null)
                    {
                        hSound.Play(hSound.Sounds.Music2);
                        hStaticVars.mMusic = 2;
                        mBackgrounds[1] = mContent.Load<Texture2D>("Content/Gameplay/backgrounds/background_2");
                    }
                    else if (hStaticVars.mMusic != 2)
                    {
                        hSound.Play(hSound.Sounds.Music2);
                        hStaticVars.mMusic = 2;
                    }

                    if (mStarts[1] == null)
                    {
                        mStarts[1] = mContent.Load<Texture2D>("Content/Gameplay/runes/restart2");
                        mExits[1] = mContent.Load<Texture2D>("Content/Gameplay/runes/exit2");
                    }
                    mStart = mStarts[1];
                    mExit = mExits[1];

                    break;
                case 3://winter
                    if (mBackgrounds[2] == null)
                    {
                        hSound.Play(hSound.Sounds.Music3);
                        hStaticVars.mMusic = 3;
                        mBackgrounds[2] = mContent.Load<Texture2D>("Content/Gameplay/backgrounds/background_3");
                    }
                    else if (hStaticVars.mMusic != 3)
                    {
                        hSound.Play(hSound.Sounds.Music3);
                        hStaticVars.mMusic = 3;
                    }

                    // Stage 3 reuses the stage 2 restart and exit textures from slot 1.
                    if (mStarts[1] == null)
                    {
                        mStarts[1] = mContent.Load<Texture2D>("Content/Gameplay/runes/restart2");
                        mExits[1] = mContent.Load<Texture2D>("Content/Gameplay/runes/exit2");
                    }
                    mStart = mStarts[1];
                    mExit = mExits[1];
                    break;
                case 4: //castle
                    if (mBackgrounds[3] == null)
                    {
                        hSound.Play(hSound.Sounds.Music4);
                        hStaticVars.mMusic = 4;
                        mBackgrounds[3] = mContent.Load<Texture2D>("Content/Gameplay/backgrounds/background_4");
                    }
                    else if (hStaticVars.mMusic != 4)
                    {
                        hSound.Play(hSound.Sounds.Music4);
                        hStaticVars.mMusic = 4;
                    }

                    if (mStarts[2] == null)
                    {
                        mStarts[2] = mContent.Load<Texture2D>("Content/Gameplay/runes/restart3");
                        mExits[2] = mContent.Load<Texture2D>("Content/Gameplay/runes/exit3");
                    }
                    mStart = mStarts[2];
                    mExit = mExits[2];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cargamos los assets del nivel seleccionado
        /// </summary>
        public void loadLevel()
        {
            // Builds the board for the current stage, level and sublevel. It picks colours,
            // creates and registers one cRune per cell, counts runes per type, links transporters,
            // marks fixed cells on stage 1 tutorials and replaces the character. loadStage should
            // run first so the start and exit textures match.
            int [] level = null;
            hStaticVars.EnumRuneType pathType;
            hStaticVars.EnumRuneType altType;
            hStaticVars.EnumRuneType type;
            cRune firstTransporter = null;

            // Seeded from the current millisecond (0..999), so the colours differ from board to
            // board.
            r = new Random(DateTime.Now.Millisecond); //cogemos un random

            // The counters must be zero before the cell loop, because incrementRune only adds to
            // them.
            initializeRunes();

            //cogemos el tamaño del level para inicializar el array
            switch (size)
            {
                // Maps the numeric size onto the enum the layout tables are keyed by; any other
                // size leaves levelSize unchanged.
                case 3:
                    levelSize = hStaticVars.EnumLevelSize.THREE;
                    break;
                case 4:
                    levelSize = hStaticVars.EnumLevelSize.FOUR;
                    break;
                case 6:
                    levelSize = hStaticVars.EnumLevelSize.SIX;
                    break;
            }
         

            //cogemos el array del level
            mLevel = new cRune[size, size];
            
            // Centres the board on a 1280x720 screen by splitting the leftover width and height in
            // half. For size 3 the left edge is (1280 - 3 * SIZE) / 2.
            hStaticVars.startX = (1280 - size * hStaticVars.SIZE) / 2;
            hStaticVars.startY = (720 - size * hStaticVars.SIZE) / 2;

            //dependiendo del nivel
            if (mStage > 1)
                level = Levels.randomLevel(levelSize, levelType); //random
            else
                level = Levels.selectLevel(mSubLevelNumber - 1, levelType); //el que sea seleccionado

            // Path colour: one of the four colours, chosen evenly because both arguments are
            // EMPTY.
            pathType = randomRune(hStaticVars.EnumRuneType.EMPTY, hStaticVars.EnumRuneType.EMPTY);

            bool isRainbow = false;
            //posiciones arco iris
            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < size; i++)
                {
                    // The layout is scanned for any rainbow cell (code 2) before colours are
                    // picked, because an alternate colour is drawn only for boards that contain a
                    // rainbow.
                    if (level[i * size + j] == 2)
                    {
                        isRainbow = true;
                    }
                }
            }
            // With a rainbow, altType is a second colour different from pathType. Without one it
            // stays EMPTY, so filler cells only have to avoid the path colour.
            if (isRainbow == true)
                altType = randomRune(pathType, hStaticVars.EnumRuneType.EMPTY);
            else
                altType = hStaticVars.EnumRuneType.EMPTY;
 
            // Layout codes: 0 random filler avoiding pathType and altType, 1 pathType, 2 rainbow,
            // 3 transporter, 4 altType. The layout is row-major, so index i * size + j is row i,
            // column j, and it is stored at mLevel[j, i]. Example, size 3: index 5 is row 1,
            // column 2, stored at mLevel[2, 1].
            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < size; i++)
                {
                    if (level[i * size + j] == 0)
                    {
                        // Filler colours come from randomRune, so they never equal the path
                        // colour, nor the alternate one when it is set.
                        type = randomRune(pathType, altType);
                        incrementRune(type);
                        mLevel[j, i] = new cRune(Game, j, i, type);
                    }
                    else if (level[i * size + j] == 1)
                    {
                        incrementRune(pathType);
                        mLevel[j, i] = new cRune(Game, j, i, pathType);
                    }
                    else if (level[i * size + j] == 2)
                    {
                        incrementRune(hStaticVars.EnumRuneType.RAINBOW);
                        mLevel[j, i] = new cRune(Game, j, i, hStaticVars.EnumRuneType.RAINBOW);
                    }
                    else if (level[i * size + j] == 3) //transportador
                    {
                        incrementRune(hStaticVars.EnumRuneType.TRANSPORTER);
                        mLevel[j, i] = new cRune(Game, j, i, hStaticVars.EnumRuneType.TRANSPORTER);
                        // The first transporter is kept. Each later transporter is linked to it in
                        // both directions through newTransporter, so with two transporters they
                        // point at each other.
                        if (firstTransporter == null)
                        {
                            firstTransporter = mLevel[j, i];
                        }
                        else
                        {
                            firstTransporter.newTransporter(mLevel[j, i]);
                            mLevel[j, i].newTransporter(firstTransporter);
                        }
                    }
                    else if (level[i * size + j] == 4)
                    {
                        incrementRune(altType);
                        mLevel[j, i] = new cRune(Game, j, i, altType);
                    }
                    // Every cell becomes a game component so it updates and draws itself; WIN and
                    // the time-out paths dispose of them again.
                    Game.Components.Add(mLevel[j, i]);
                }
            }
            // Reset for the new board; drawInterface shows this count beside runeLeft.
            hStaticVars.numRunesLeft = 0;

            // Must run after the cell loop. It turns counts of zero into -1, so a colour that
            // never appeared can't be taken for a cleared one by oneCleared and twoCleared, which
            // test for exactly 0.
            initializeRunes2();

            // Both rune-type markers start empty so the first move on the new board has no earlier
            // type.
            hStaticVars.currentType = hStaticVars.EnumRuneType.EMPTY;
            hStaticVars.lastType = hStaticVars.EnumRuneType.EMPTY;

            //añadir la kekoEspatadada
            if (mStage == 1 && mLevelNumber == 0 && mSubLevelNumber == 1)
            {
                // The first board of each stage 1 level calls mark on fixed cells: level 0 and
                // level 2 mark column 1 in rows 0 to 2, and level 1 marks rows 0 and 2 across
                // columns 0 to 2.
                mLevel[1, 0].mark();
                mLevel[1, 1].mark();
                mLevel[1, 2].mark();
            }
            else if (mStage == 1 && mLevelNumber == 1 && mSubLevelNumber == 1)
            {
                mLevel[0, 0].mark();
                mLevel[1, 0].mark();
                mLevel[2, 0].mark();
                mLevel[0, 2].mark();
                mLevel[1, 2].mark();
                mLevel[2, 2].mark();
            }
            else if (mStage == 1 && mLevelNumber == 2 && mSubLevelNumber == 1)
            {
                mLevel[1, 0].mark();
                mLevel[1, 1].mark();
                mLevel[1, 2].mark();
            }

            // The previous board's character is removed from the component list and disposed
            // before a new one sized for this board is created and added.
            if (hStaticVars.character != null)
           {
                Game.Components.Remove(hStaticVars.character);
                hStaticVars.character.Dispose();
          }

            hStaticVars.character = new cKeko(Game, size);

            Game.Components.Add(hStaticVars.character);
            // Clears leftover milliseconds so the new board's first clock tick takes a full
            // second.
            mMiliseconds = 0;

        }

        /// <summary>
        /// Iniciamos el numero de piezas que tenemos
        /// </summary>
        private void initializeRunes()
        {
            // Zeroes every per-type counter; loadLevel and reStart then count the board again
            // through incrementRune.
            hStaticVars.numBlue = 0;
            hStaticVars.numRed = 0;
            hStaticVars.numYellow = 0;
            hStaticVars.numGreen = 0;
            hStaticVars.numRainbow = 0;
            hStaticVars.numTransporter = 0;
        }

        /// <summary>
        /// Iniciamos los -1 si no hay ese tipo de runa
        /// </summary>
        private void initializeRunes2()
        {
            // Marks absent types with -1 so that only a counter that reaches exactly 0 means every
            // rune of that type was cleared.
            if (hStaticVars.numBlue == 0)
                hStaticVars.numBlue = -1;
            if (hStaticVars.numRed == 0)
                hStaticVars.numRed = -1;
            if (hStaticVars.numYellow == 0)
                hStaticVars.numYellow = -1;
            if (hStaticVars.numGreen == 0)
                hStaticVars.numGreen = -1;
            if (hStaticVars.numRainbow == 0)
                hStaticVars.numRainbow = -1;
            if (hStaticVars.numTransporter == 0)
                hStaticVars.numTransporter = -1;
        }

        /// <summary>
        /// incrementamos el tipo de runa que falta
        /// </summary>
        /// <param name="runeType">cambiamos el tipo a incrementar</param>
        private void incrementRune(hStaticVars.EnumRuneType runeType)
        {
            // Adds one to the counter for the given type. EMPTY and any other value are ignored,
            // so calling it with an unset altType changes nothing.
            switch (runeType)
            {
                case hStaticVars.EnumRuneType.BLUE:
                    hStaticVars.numBlue++;
                    break;
                case hStaticVars.EnumRuneType.RED:
                    hStaticVars.numRed++;
                    break;
                case hStaticVars.EnumRuneType.YELLOW:
                    hStaticVars.numYellow++;
                    break;
                case hStaticVars.EnumRuneType.GREEN:
                    hStaticVars.numGreen++;
                    break;
                case hStaticVars.EnumRuneType.RAINBOW:
                    hStaticVars.numRainbow++;
                    break;
                case hStaticVars.EnumRuneType.TRANSPORTER:
                    hStaticVars.numTransporter++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Picks a colour under three rules. With no path colour it picks any of the four. With a
        /// path colour only, it picks one of the other three. With both, it picks one of the two
        /// remaining. Example: path BLUE with alternate RED gives GREEN or YELLOW, each with even
        /// odds.
        /// </summary>
        private hStaticVars.EnumRuneType randomRune(hStaticVars.EnumRuneType runePath, hStaticVars.EnumRuneType runeAlternate)
        {
            int rand;

            if (runePath == hStaticVars.EnumRuneType.EMPTY)
            {
                // Next(4) returns 0..3, one value per colour.
                rand = r.Next(4);

                switch (rand)
                {
                    case 0:
                        return hStaticVars.EnumRuneType.BLUE;
                    case 1:
                        return hStaticVars.EnumRuneType.RED;
                    case 2:
                        return hStaticVars.EnumRuneType.YELLOW;
                    case 3:
                        return hStaticVars.EnumRuneType.GREEN;
                    default:
                        return hStaticVars.EnumRuneType.BLUE;
                }
            }
            else
            {
                if (runeAlternate == hStaticVars.EnumRuneType.EMPTY)
                {
                    // Next(3) returns 0..2, which indexes the three colours other than runePath in
                    // the nested switch.
                    rand = r.Next(3);

                    switch (runePath)
                    {
                        case hStaticVars.EnumRuneType.BLUE:
                            switch (rand)
                            {
                                case 0:
                                    return hStaticVars.EnumRuneType.RED;
                                case 1:
                                    return hStaticVars.EnumRuneType.YELLOW;
                                case 2:
                                    return hStaticVars.EnumRuneType.GREEN;
                            }
                            break;
                        case hStaticVars.EnumRuneType.RED:
                            switch (rand)
                            {
                                case 0:
                                    return hStaticVars.EnumRuneType.BLUE;
                                case 1:
                                    return hStaticVars.EnumRuneType.YELLOW;
                                case 2:
                                    return hStaticVars.EnumRuneType.GREEN;
                            }
                            break;
                        case hStaticVars.EnumRuneType.YELLOW:
                            switch (rand)
                            {
                                case 0:
                                    return hStaticVars.EnumRuneType.RED;
                                case 1:
                                    return hStaticVars.EnumRuneType.BLUE;
                                case 2:
                                    return hStaticVars.EnumRuneType.GREEN;
                            }
                            break;
                        case hStaticVars.EnumRuneType.GREEN:
                            switch (rand)
                            {
                                case 0:
                                    return hStaticVars.EnumRuneType.RED;
                                case 1:
                                    return hStaticVars.EnumRuneType.YELLOW;
                                case 2:
                                    return hStaticVars.EnumRuneType.BLUE;
                            }
                            break;
                    }
                }
                else
                {
                    // Next(2) chooses between the two colours left after removing the path and
                    // alternate colours.
                    rand = r.Next(2);
                    
                    if (runePath == hStaticVars.EnumRuneType.BLUE && runeAlternate == hStaticVars.EnumRuneType.RED)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.GREEN;
                        else
                            return hStaticVars.EnumRuneType.YELLOW;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.BLUE && runeAlternate == hStaticVars.EnumRuneType.GREEN)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.RED;
                        else
                            return hStaticVars.EnumRuneType.YELLOW;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.BLUE && runeAlternate == hStaticVars.EnumRuneType.YELLOW)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.RED;
                        else
                            return hStaticVars.EnumRuneType.GREEN;
                    }

                    else if (runePath == hStaticVars.EnumRuneType.RED && runeAlternate == hStaticVars.EnumRuneType.BLUE)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.GREEN;
                        else
                            return hStaticVars.EnumRuneType.YELLOW;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.RED && runeAlternate == hStaticVars.EnumRuneType.GREEN)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.BLUE;
                        else
                            return hStaticVars.EnumRuneType.YELLOW;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.RED && runeAlternate == hStaticVars.EnumRuneType.YELLOW)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.BLUE;
                        else
                            return hStaticVars.EnumRuneType.GREEN;
                    }

                    else if (runePath == hStaticVars.EnumRuneType.GREEN && runeAlternate == hStaticVars.EnumRuneType.RED)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.BLUE;
                        else
                            return hStaticVars.EnumRuneType.YELLOW;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.GREEN && runeAlternate == hStaticVars.EnumRuneType.BLUE)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.RED;
                        else
                            return hStaticVars.EnumRuneType.YELLOW;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.GREEN && runeAlternate == hStaticVars.EnumRuneType.YELLOW)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.RED;
                        else
                            return hStaticVars.EnumRuneType.BLUE;
                    }

                    else if (runePath == hStaticVars.EnumRuneType.YELLOW && runeAlternate == hStaticVars.EnumRuneType.RED)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.GREEN;
                        else
                            return hStaticVars.EnumRuneType.BLUE;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.YELLOW && runeAlternate == hStaticVars.EnumRuneType.GREEN)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.RED;
                        else
                            return hStaticVars.EnumRuneType.BLUE;
                    }
                    else if (runePath == hStaticVars.EnumRuneType.YELLOW && runeAlternate == hStaticVars.EnumRuneType.BLUE)
                    {
                        if (rand == 0)
                            return hStaticVars.EnumRuneType.RED;
                        else
                            return hStaticVars.EnumRuneType.GREEN;
                    }
                }
            }
            // Reached only when no branch above returns, for example when runePath is not one of
            // the four colours and no alternate is given.
            return hStaticVars.EnumRuneType.BLUE;
        }

        /// <summary>
        /// Reiniciamos el nivel en el ultimo punto en el que ha estado
        /// </summary>
        private void reStart()
        {
            // Only acts when the character accepts the move back to the start. Each cell is then
            // reset and its type counted again, so the counters describe the full board once more.
            if (hStaticVars.character.MoveStart() == true)
            //obtenemos el tipo de la pieza del principio y reiniciamos el ultimo tipo
            {
                // Clears the rune shown in the interface and the type markers, as on a fresh
                // board.
                hStaticVars.runeLeft = null;
                hStaticVars.currentType = hStaticVars.EnumRuneType.EMPTY;
                hStaticVars.lastType = hStaticVars.EnumRuneType.EMPTY;

                initializeRunes();
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < size; j++)
                    {
                        mLevel[i, j].reset();
                        incrementRune(mLevel[i, j].getType());
                    }
                }
                // Absent types go back to -1 and the remaining-run count to 0, matching the state
                // loadLevel leaves.
                initializeRunes2();

                hStaticVars.numRunesLeft = 0;
            }
        }

        /// <summary>
        /// Comprobamos si alguna de las runas estan ya completadas
        /// </summary>
        /// <returns>True o false</returns>
        private bool oneCleared()
        {
            // True when at least one colour counter is exactly 0. Colours marked -1 as absent are
            // ignored. Example: blue 0, red 3, yellow -1, green 2 gives true.
            if (hStaticVars.numBlue == 0 || hStaticVars.numRed == 0 || hStaticVars.numYellow == 0 || hStaticVars.numGreen == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Comprobamos si 2 de las runas estan ya completadas
        /// </summary>
        /// <returns>True o false</returns>
        private bool twoCleared()
        {
            // Checks all six colour pairs and is true when any two counters are exactly 0, which
            // means at least two present colours were fully cleared.
            if (hStaticVars.numBlue == 0 && hStaticVars.numRed == 0)
            {
                return true;
            }
            if (hStaticVars.numBlue == 0 && hStaticVars.numYellow == 0)
            {
                return true;
            }
            if (hStaticVars.numBlue == 0 && hStaticVars.numGreen == 0)
            {
                return true;
            }
            if (hStaticVars.numRed == 0 && hStaticVars.numYellow == 0)
            {
                return true;
            }
            if (hStaticVars.numRed == 0 && hStaticVars.numGreen == 0)
            {
                return true;
            }
            if (hStaticVars.numYellow == 0 && hStaticVars.numGreen == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Activar los efectos según el stage
        /// </summary>
        /// <param name="activate"></param>
        private void activateEffects(bool activate)
        {
            // Adds or removes the stage's own effect component (mBeach, mRain, mSnow or mNiebla)
            // in Game.Components; other stage numbers do nothing.
            switch (mStage)
            {
                case 1:
                    if (activate == true)
                        Game.Components.Add(hStaticVars.mBeach);
                    else
                        Game.Components.Remove(hStaticVars.mBeach);
                    break;
                case 2:
                    if (activate == true)
                        Game.Components.Add(hStaticVars.mRain);
                    else
                        Game.Components.Remove(hStaticVars.mRain);
                    break;
                case 3:
                    if (activate == true)
                        Game.Components.Add(hStaticVars.mSnow);
                    else
                        Game.Components.Remove(hStaticVars.mSnow);
                    break;
                case 4:
                    if (activate == true)
                        Game.Components.Add(hStaticVars.mNiebla);
                    else
                        Game.Components.Remove(hStaticVars.mNiebla);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Update function for the Gameplay
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Runs one frame of the session state machine; most states read the pad for
            // hStaticVars.playerIndex and ignore input while the Guide overlay is visible.
            switch (mState)
            {
                // Entry point for every board, including the first after Initialize. BLACK is set
                // before updateStageLevel so that a level end can overwrite it with RESUME, or a
                // trial end with MENU.
                case EnumGamePlay.NEXT:
                    mState = EnumGamePlay.BLACK;
                    mLevelCount++;

                    // Advances the sublevel first, so a save that stored sublevel n - 1 reloads
                    // board n.
                    updateStageLevel();

                    mCount = 0;
                    break;
                case EnumGamePlay.BLACK:
                    // On the first frame the fade component is added and started. Frames then
                    // count up to 20, so BLACK lasts 21 Update calls before LOAD.
                    if (mCount == 0)
                    {
                        mCount++;
                        Game.Components.Add(mBlow);
                        mBlow.Visible = true;
                        mBlow.start();

                        // For the first board of stage 1 levels 0 to 2, the stage 1 background,
                        // music and textures are loaded here and the tutorial is flagged. LOAD
                        // later calls loadStage, which finds them already present.
                        if (!skiptutorial)
                        {
                            if (mStage == 1)
                            {
                                if (mLevelNumber == 0 || mLevelNumber == 1 || mLevelNumber == 2)
                                {
                                    if (mSubLevelNumber == 1)
                                    {
                                        if (mBackgrounds[0] == null)
                                        {
                                            hSound.Play(hSound.Sounds.Music1);
                                            hStaticVars.mMusic = 1;
                                            mBackgrounds[0] = mContent.Load<Texture2D>("Content/Gameplay/backgrounds/background_1");
                                        }
                                        else if (hStaticVars.mMusic != 1)
                                        {
                                            hSound.Play(hSound.Sounds.Music1);
                                            hStaticVars.mMusic = 1;
                                        }

                                        if (mStarts[0] == null)
                                        {
                                            mStarts[0] = mContent.Load<Texture2D>("Content/Gameplay/runes/restart1");
                                            mExits[0] = mContent.Load<Texture2D>("Content/Gameplay/runes/exit1");
                                        }

                                        mStart = mStarts[0];
                                        mExit = mExits[0];

                                        mTutorial = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (mCount == 20)
                    {
                        mCount = 0;
                        mState = EnumGamePlay.LOAD;
                    }
                    else
                    {
                        mCount++;
                    }
                    break;
                case EnumGamePlay.LOAD:
                    // On the first LOAD frame the fade is ended, progress is saved, and the stage
                    // assets and the new board are loaded. At frame 20 the fade is hidden and
                    // removed, and play goes to TUTORIAL or WHITE.
                    if (mCount == 0)
                    {
                        mBlow.end();

                        //save game!
                        hStaticVars.stage = mStage;
                        hStaticVars.level = mLevelNumber;
                        // The save stores one less than the board being loaded, because
                        // Initialize's first NEXT increments it. Example: loading board 3 saves 2,
                        // and a restart reloads board 3. A sublevel of 0 is saved unchanged.
                        if (mSubLevelNumber > 0)
                            hStaticVars.sublevel = mSubLevelNumber - 1;
                        else
                            hStaticVars.sublevel = mSubLevelNumber;
                        hStaticVars.mPerfects = mPerfect;
                        hSaveGameManager.saveGame();

                        // loadStage must run before loadLevel so mStart and mExit match the stage
                        // when the board first draws.
                        loadStage();
                        loadLevel();
                        
                        // Removing and adding again puts mBlow at the end of the component list,
                        // after the rune and character components loadLevel just added.
                        Game.Components.Remove(mBlow);
                        Game.Components.Add(mBlow);

                        // The background switches only here, after loadStage has loaded it, so the
                        // BLACK fade after a stage change still shows the previous stage's
                        // background.
                        if (mCurrentBackground != mStage)
                        {
                            mCurrentBackground = mStage;
                        }
                    }
                    else if (mCount == 20)
                    {
                        mBlow.Visible = false;
                        Game.Components.Remove(mBlow);
                        if (mTutorial == true)
                        {
                            mState = EnumGamePlay.TUTORIAL;

                            Game.Components.Add(tutorial);
                            tutorial.show(mLevelNumber);
                        }
                        else
                        {
                            mState = EnumGamePlay.WHITE;
                        }
                    }
                    mCount++;
                    break;
                case EnumGamePlay.WHITE:
                    //activamos efectos
                    //añadir música, agua... 
                    activateEffects(false);
                    activateEffects(true);
                    mState = EnumGamePlay.PLAY;
                    mCount = 0;
                    break;
                case EnumGamePlay.TUTORIAL:
                    // The flag is cleared on the first tutorial frame, so the tutorial is
                    // requested only once per board. A, B or Start closes it, and Y closes it and
                    // also stops later tutorials.
                    mTutorial = false;
                    if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                    {
                        Game.Components.Remove(tutorial);
                        mState = EnumGamePlay.WHITE;
                        mCount = 0;
                    }
                    else if (hInput.GamePadYJustPressed(hStaticVars.playerIndex))
                    {
                        Game.Components.Remove(tutorial);
                        mState = EnumGamePlay.WHITE;
                        mCount = 0;
                        skiptutorial = true;
                    }
                    break;
                case EnumGamePlay.PLAY:

                    #region PLAY

                    //si el jugador ya no esta conectado volvemos a el state menu
                    if (Gamer.SignedInGamers[hStaticVars.playerIndex] == null || (hPlayers.Player != null && Gamer.SignedInGamers[hStaticVars.playerIndex].ToString() != hPlayers.Player.Name))
                    {
                        mState = EnumGamePlay.MENU;
                    }

                    // Adds each frame's milliseconds. Each full second takes one off mTime and
                    // copies it to hStaticVars.mTime for saving; the remainder is dropped.
                    // Example: 980 ms plus a 40 ms frame gives 1020, a tick, and a reset to 0.
                    mMiliseconds += gameTime.ElapsedGameTime.Milliseconds; //cogemos el tiempo passat
                    if (mMiliseconds >= 1000)
                    {
                        mTime--; //restamos
                        hStaticVars.mTime = mTime;
                        mMiliseconds = 0;
                    
                        // During the last five seconds each tick plays a warning sound and a short
                        // vibration.
                        if (mTime <= 5)
                        {
                            hSound.Play(hSound.Sounds.Time);
                            hVibration.setVibration(hStaticVars.playerIndex, 0.15f, 0.2f, 200);
                        }
                    }

                    // Time-out: every rune is disposed, the loss sound plays, the level's perfects
                    // are added at 50 points each, the character is hidden and the effects are
                    // removed before the game-over screen.
                    if (mTime == 0)
                    {
                        for (int i = 0; i < size; i++)
                        {
                            for (int j = 0; j < size; j++)
                            {
                                mLevel[i, j].Dispose();
                            }
                        }
                        hSound.Play(hSound.Sounds.Lost);
                        hStaticVars.mScore = hStaticVars.mScore + mPerfect * 50;
                        
                        hStaticVars.character.Visible = false;
                        mState = EnumGamePlay.PREDEAD;
                        activateEffects(false);
                    }
                    else
                    {
                        if (!Guide.IsVisible)
                        {
                            // Start, or a disconnected pad, pauses. It saves the clock, copies the
                            // volumes for editing, selects Music, and hides the board and
                            // character while the pause panel is drawn.
                            if (hInput.GamePadStartJustPressed(hStaticVars.playerIndex) || !hInput.IsGamePadConnected(hStaticVars.playerIndex))
                            {
                                hStaticVars.mTime = mTime;

                                hStaticVars.character.Visible = false;
                                mVolSound = hSound.volumeFX;
                                mVolMusic = hSound.volumeMusic;

                                mSeleccionado = enumSeleccionado.Music;

                                for (int i = 0; i < size; i++)
                                {
                                    for (int j = 0; j < size; j++)
                                    {
                                        mLevel[i, j].Visible = false;
                                    }
                                }
                                mState = EnumGamePlay.PAUSE;
                                activateEffects(false);
                            }
                            else if (hInput.GamePadYPressed(hStaticVars.playerIndex))
                            {
                                // Uses held rather than just-pressed, so reStart is tried on every
                                // frame Y is down; it only acts when the character accepts the
                                // move to the start.
                                reStart();
                            }
                            else if (hInput.GamePadAPressed(hStaticVars.playerIndex))
                            {
                                // A plus a direction jumps two cells. Up from row 2 or lower
                                // reaches posY - 2, and up from rows 0 or 1 takes the exit with
                                // MoveExit(true). Each jump needs the character in STANDBY or
                                // PREMOVING. Example: on a 3-wide board, A+Up from row 1 leaves
                                // through the exit.
                                if (hInput.GamePadUpPressed(hStaticVars.playerIndex))
                                {
                                    if (hStaticVars.character.getPosY() > 1)
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY || hStaticVars.character.getState() == hStaticVars.EnumKekoState.PREMOVING)
                                        {
                                            mLevel[hStaticVars.character.getPosX(), hStaticVars.character.getPosY() - 2].jumpTo();
                                        }
                                    }
                                    else if (hStaticVars.character.getPosY() < 2)
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY || hStaticVars.character.getState() == hStaticVars.EnumKekoState.PREMOVING)
                                        {
                                            hStaticVars.character.MoveExit(true);
                                            mState = EnumGamePlay.PREWIN;
                                        }
                                    }
                                }
                                else if (hInput.GamePadDownPressed(hStaticVars.playerIndex))
                                {
                                    // A jump down needs two rows below, so posY must be under size
                                    // - 2; there is no exit at the bottom.
                                    if (hStaticVars.character.getPosY() < size - 2)
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY || hStaticVars.character.getState() == hStaticVars.EnumKekoState.PREMOVING)
                                        {
                                            mLevel[hStaticVars.character.getPosX(), hStaticVars.character.getPosY() + 2].jumpTo();
                                        }
                                    }
                                }
                                else if (hInput.GamePadLeftPressed(hStaticVars.playerIndex))
                                {
                                    // Sideways jumps need the character on a board row (0..size-1)
                                    // and two columns of room on that side.
                                    if (hStaticVars.character.getPosY() < size && hStaticVars.character.getPosY() > -1)
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY || hStaticVars.character.getState() == hStaticVars.EnumKekoState.PREMOVING)
                                        {
                                            if (hStaticVars.character.getPosX() > 1)
                                            {
                                                mLevel[hStaticVars.character.getPosX() - 2, hStaticVars.character.getPosY()].jumpTo();
                                            }
                                        }
                                    }
                                }
                                else if (hInput.GamePadRightPressed(hStaticVars.playerIndex))
                                {
                                    if (hStaticVars.character.getPosY() < size && hStaticVars.character.getPosY() > -1)
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY || hStaticVars.character.getState() == hStaticVars.EnumKekoState.PREMOVING)
                                        {
                                            if (hStaticVars.character.getPosX() < size - 2)
                                            {
                                                mLevel[hStaticVars.character.getPosX() + 2, hStaticVars.character.getPosY()].jumpTo();
                                            }
                                        }
                                    }
                                }
                            }
                            else if (hInput.GamePadUpPressed(hStaticVars.playerIndex))
                            {
                                // A plain step up from row 0 leaves through the exit. That exit
                                // needs the character to be in STANDBY.
                                if (hStaticVars.character.getPosY() > 0)
                                {
                                    // A plain step asks the target cell to handle the move through
                                    // moveTo, rather than moving the character directly.
                                    mLevel[hStaticVars.character.getPosX(), hStaticVars.character.getPosY() - 1].moveTo();
                                }
                                else
                                {
                                    if (hStaticVars.character.getPosY() < 1)
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY)
                                        {
                                            hStaticVars.character.MoveExit(false);
                                            mState = EnumGamePlay.PREWIN;
                                        }
                                    }
                                }
                            }
                            else if (hInput.GamePadDownPressed(hStaticVars.playerIndex))
                            {
                                // A step down is only taken while a row exists below, that is posY
                                // < size - 1.
                                if (hStaticVars.character.getPosY() < size - 1)
                                {
                                    mLevel[hStaticVars.character.getPosX(), hStaticVars.character.getPosY() + 1].moveTo();
                                }
                            }
                            else if (hInput.GamePadLeftPressed(hStaticVars.playerIndex))
                            {
                                // On a board row the target cell handles the step. Off the board
                                // rows the character is moved directly with Move, and only when in
                                // STANDBY.
                                if (hStaticVars.character.getPosX() > 0)
                                {
                                    if (hStaticVars.character.getPosY() < size && hStaticVars.character.getPosY() > -1)
                                    {
                                        mLevel[hStaticVars.character.getPosX() - 1, hStaticVars.character.getPosY()].moveTo();
                                    }
                                    else
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY)
                                        {
                                            hStaticVars.character.Move(hStaticVars.character.getPosX() - 1, hStaticVars.character.getPosY(), null, false);
                                        }
                                    }
                                }
                            }
                            else if (hInput.GamePadRightPressed(hStaticVars.playerIndex))
                            {
                                // Mirrors the left step: the column must stay below size - 1, and
                                // off the board rows the character moves directly when in STANDBY.
                                if (hStaticVars.character.getPosX() < size - 1)
                                {
                                    //si estamos dentro del tablero
                                    if (hStaticVars.character.getPosY() < size && hStaticVars.character.getPosY() > -1)
                                    {
                                        mLevel[hStaticVars.character.getPosX() + 1, hStaticVars.character.getPosY()].moveTo();
                                    }
                                    else
                                    {
                                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY)
                                        {
                                            hStaticVars.character.Move(hStaticVars.character.getPosX() + 1, hStaticVars.character.getPosY(), null, false);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    break;
                #endregion PLAY
                case EnumGamePlay.PAUSE:

                    #region PAUSE

                    if (!Guide.IsVisible)
                    {
                        // Up and Down move the selection with auto-repeat and wrap between Music
                        // and Exit.
                        if (hInput.GamePadUpRepeat(hStaticVars.playerIndex, true))
                        {
                            if (mSeleccionado == enumSeleccionado.Music)
                                mSeleccionado = enumSeleccionado.Exit;
                            else
                                mSeleccionado -= 1;
                        }
                        else if (hInput.GamePadDownRepeat(hStaticVars.playerIndex, true))
                        {
                            if (mSeleccionado == enumSeleccionado.Exit)
                                mSeleccionado = enumSeleccionado.Music;
                            else
                                mSeleccionado += 1;
                        }

                        // Right raises and Left lowers the selected volume by one within 1..10 and
                        // writes it back to hSound at once. Example: 10 + 1 clamps to 10, and byte
                        // 1 - 1 = 0 clamps to 1. Only effects changes play a sample, at the new
                        // level.
                        if (hInput.GamePadRightRepeat(hStaticVars.playerIndex, true))
                        {
                            switch (mSeleccionado)
                            {
                                case enumSeleccionado.Sounds:
                                    mVolSound += 1;
                                    if (mVolSound > 10)
                                        mVolSound = 10;
                                    hSound.volumeFX = mVolSound;
                                    hSound.Play(hSound.Sounds.MenuAccept);
                                    break;
                                case enumSeleccionado.Music:
                                    mVolMusic += 1;
                                    if (mVolMusic > 10)
                                        mVolMusic = 10;
                                    hSound.volumeMusic = mVolMusic;
                                    break;
                            }
                        }
                        else if (hInput.GamePadLeftRepeat(hStaticVars.playerIndex, true))
                        {
                            switch (mSeleccionado)
                            {
                                case enumSeleccionado.Sounds:
                                    mVolSound -= 1;
                                    if (mVolSound < 1)
                                        mVolSound = 1;
                                    hSound.volumeFX = mVolSound;
                                    hSound.Play(hSound.Sounds.MenuAccept);
                                    break;
                                case enumSeleccionado.Music:
                                    mVolMusic -= 1;
                                    if (mVolMusic < 1)
                                        mVolMusic = 1;
                                    hSound.volumeMusic = mVolMusic;
                                    break;
                            }
                        }

                        // Confirming Music or Sounds resumes play with the board, character and
                        // effects restored, Help opens the help pages and Exit requests MENU. The
                        // game is saved in every case.
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                        {
                            switch (mSeleccionado)
                            {
                                case enumSeleccionado.Sounds:
                                    for (int i = 0; i < size; i++)
                                    {
                                        for (int j = 0; j < size; j++)
                                        {
                                            mLevel[i, j].Visible = true;
                                        }
                                    }
                                    hStaticVars.character.Visible = true;
                                    mState = EnumGamePlay.PLAY;
                                    activateEffects(true);
                                    break;
                                case enumSeleccionado.Music:
                                    for (int i = 0; i < size; i++)
                                    {
                                        for (int j = 0; j < size; j++)
                                        {
                                            mLevel[i, j].Visible = true;
                                        }
                                    }
                                    hStaticVars.character.Visible = true;
                                    mState = EnumGamePlay.PLAY;
                                    activateEffects(true);
                                    break;
                                case enumSeleccionado.Help:
                                    hSound.Play(hSound.Sounds.MenuAccept);
                                    mState = EnumGamePlay.HELP;
                                    break;
                                case enumSeleccionado.Exit:
                                    mState = EnumGamePlay.MENU;
                                    break;
                            }

                            //save game!
                            hSaveGameManager.saveGame();
                        }
                        else if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                        {
                            for (int i = 0; i < size; i++)
                            {
                                for (int j = 0; j < size; j++)
                                {
                                    mLevel[i, j].Visible = true;
                                }
                            }
                            hStaticVars.character.Visible = true;
                            mState = EnumGamePlay.PLAY;
                            //save game!
                            hSaveGameManager.saveGame();
                            activateEffects(true);
                        }
                    }

                    #endregion PAUSE
                    break;
                case EnumGamePlay.HELP:
                    if (!Guide.IsVisible)
                    {
                        // B or Back returns to pause; A or Right goes to the next page and Left to
                        // the previous one, wrapping from 3 to 1 and from 1 to 3.
                        if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                        {
                            mState = EnumGamePlay.PAUSE;
                        }
                        else if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadRightJustPressed(hStaticVars.playerIndex))
                        {
                            page++;
                            if (page > 3)
                                page = 1;
                        }
                        else if (hInput.GamePadLeftJustPressed(hStaticVars.playerIndex))
                        {
                            page--;
                            if (page < 1)
                                page = 3;
                        }
                    }
                    break;
                
                // The clock keeps running while the exit animation plays, so time can still run
                // out here. The result is judged only once the character is in STANDBY again.
                case EnumGamePlay.PREWIN:

                    #region PREWIN
                    //Check if the sublevel has finished winning, if so clearRQ
                    mMiliseconds += gameTime.ElapsedGameTime.Milliseconds;
                    // Same one-second tick as PLAY, without the last-seconds warning.
                    if (mMiliseconds >= 1000)
                    {
                        mTime--;
                        hStaticVars.mTime = mTime;
                        mMiliseconds = 0;
                    }

                    // A time-out during the exit counts as a loss, exactly as in PLAY.
                    if (mTime == 0)
                    {
                        for (int i = 0; i < size; i++)
                        {
                            for (int j = 0; j < size; j++)
                            {
                                mLevel[i, j].Dispose();
                            }
                        }
                        hSound.Play(hSound.Sounds.Lost);
                        hStaticVars.mScore = hStaticVars.mScore + mPerfect * 50;
                        
                        hStaticVars.character.Visible = false;
                        mState = EnumGamePlay.PREDEAD;
                        activateEffects(false);
                    }
                    else
                    {
                        if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY)
                        {
                            
                            // The clock is recorded before any perfect bonus, so RESUME scores
                            // only the time that was actually left.
                            mCurrentTime = mTime;

                            bool isPerfect = false;
                            //perfect sublevel
                            if (hStaticVars.numRainbow <= 0)
                            {
                                if (hStaticVars.numRainbow == 0 && twoCleared())
                                {
                                    isPerfect = true;
                                }
                                else if (hStaticVars.numRainbow != 0 || twoCleared())
                                {
                                    if (hStaticVars.numTransporter <= 0 && oneCleared())
                                    {
                                        isPerfect = true;
                                    }
                                }
                            }

                            // A perfect shows the time-bonus component and waits in PERFECT.
                            // Otherwise stage 1 hides the board and shows the missed banner in
                            // MISS, and later stages go straight to WIN; both of these remove the
                            // effects now.
                            if (isPerfect == true)
                            {
                                Game.Components.Add(mTimeBonus);
                                mTimeBonus.start();
                                mState = EnumGamePlay.PERFECT;
                                mCount = 0;
                            }
                            else
                            {
                                mState = EnumGamePlay.WIN;
                                
                                if (mStage == 1)
                                {
                                    for (int i = 0; i < size; i++)
                                    {
                                        for (int j = 0; j < size; j++)
                                        {
                                            mLevel[i, j].Visible = false;
                                        }
                                    }

                                    hStaticVars.character.Visible = false;

                                    mState = EnumGamePlay.MISS;
                                }
                                mCount = 0;
                                activateEffects(false);
                            }
                        }
                    }
                    break;
                #endregion PREWIN
                case EnumGamePlay.MISS:

                    #region MISS
                    // The missed banner stays for 181 Update calls. Setting -1 before the
                    // increment leaves mCount at 0 on entering WIN.
                    if (mCount == 180)
                    {
                        mCount = -1;
                        mState = EnumGamePlay.WIN;
                    }
                    mCount++;
                    break;

                #endregion MISS

                case EnumGamePlay.PERFECT:

                    #region PERFECT
                    // After 90 frames the stage's bonus seconds are added (10, 16, 14 or 30) and
                    // the perfect is counted. Example: stage 2 with 7 seconds left starts the next
                    // board with 23.
                    if (mCount == 90)
                    {
                        switch (mStage)
                        {
                            case 1:
                                mTime += 10;
                                break;
                            case 2:
                                mTime += 16;
                                break;
                            case 3:
                                mTime += 14;
                                break;
                            case 4:
                                mTime += 30;
                                break;
                        }
                        mPerfect++;
                        Game.Components.Remove(mTimeBonus);
                        mCount = -1;
                        mState = EnumGamePlay.WIN;
                        
                        activateEffects(false);
                    }
                    mCount++;
                    break;
                #endregion PERFECT
                case EnumGamePlay.WIN:

                    #region WIN
                    // Runs for a single frame: victory sound, dispose every rune of the board,
                    // hide the character, then NEXT picks the next board.
                    hSound.Play(hSound.Sounds.Victory);
                    mCount++;
                    for (int i = 0; i < size; i++)
                    {
                        for (int j = 0; j < size; j++)
                        {
                            mLevel[i, j].Dispose();
                        }
                    }
                    hStaticVars.character.Visible = false;
                    mState = EnumGamePlay.NEXT;
                    break;

                #endregion WIN

                case EnumGamePlay.RESUME:

                    #region RESUME
                    // Adds the level score once, on the first RESUME frame. Example: 12 seconds
                    // left and 3 perfects add 1200 + 150 = 1350.
                    if (mCount == 0)
                    {
                        mCount++;

                        //añadimos puntos
                        hStaticVars.mScore = hStaticVars.mScore + mCurrentTime * 100 + mCurrentPerfect * 50;
                    }

                    if (!Guide.IsVisible)
                    {
                        // A goes to FINAL after the last stage, otherwise to the map, whose
                        // textures are loaded on the first visit; the level's perfects are cleared
                        // on the way.
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex))
                        {
                            hStaticVars.character.Visible = false;

                            //pasamos al siguiente state
                            if (mWin)
                            {
                                mState = EnumGamePlay.FINAL;
                            }
                            else if (mShowMap > 0)
                            {
                                mCurrentPerfect = 0;

                                if (mMap == null)
                                {
                                    mMap = mContent.Load<Texture2D>("Content/GamePlay/Map/map");
                                    mPoint = mContent.Load<Texture2D>("Content/GamePlay/Map/point");
                                    mBigPoint = mContent.Load<Texture2D>("Content/GamePlay/Map/bigPoint");
                                    mHat = mContent.Load<Texture2D>("Content/GamePlay/Map/hat");
                                }
                                mState = EnumGamePlay.MAP;
                            }
                        }
                    }
                    break;
                #endregion RESUME

                case EnumGamePlay.MAP:
                    if (!Guide.IsVisible)
                    {
                        // A returns to BLACK with the counter reset rather than to NEXT, because
                        // updateStageLevel has already advanced to the next board.
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex))
                        {
                            mShowMap = 0;
                            mCount = 0;
                            mState = EnumGamePlay.BLACK;
                        }
                    }
                    break;
              
                case EnumGamePlay.PREDEAD:
                    #region PREDEAD
                    if (!Guide.IsVisible)
                    {
                        // Any of A, B or Start submits a positive score to the high-score table,
                        // resets score, sublevel and perfects, and saves. After a full completion
                        // the saved stage and level also go back to the start.
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                        {
                            if (hStaticVars.mScore > 0)
                            {
                                hStaticVars.highscore.SetNewScore(hStaticVars.playerIndex, hStaticVars.mScore, "");
                            }

                            hStaticVars.mScore = 0;
                            hStaticVars.sublevel = 0;
                            hStaticVars.mPerfects = 0;

                            if (mWin)
                            {
                                hStaticVars.stage = 1;
                                hStaticVars.level = 0;
                            }

                            mState = EnumGamePlay.MENU;

                            //save game!
                            hSaveGameManager.saveGame();
                        }
                    }
                    #endregion PREDEAD
                    break;
                case EnumGamePlay.FINAL:
                    if (!Guide.IsVisible)
                    {
                        // Leaving the congratulations screen goes through PREDEAD, so the final
                        // score is shown, recorded and reset the same way as after a loss.
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                        {
                            mWin = true;
                            mState = EnumGamePlay.PREDEAD;
                        }
                    }
                    break;
            }
            // Lets the base component run its own update after the state machine.
            base.Update(gameTime);
        }

        /// <summary>
        /// Cogemos el level y el stage en el que estamos en posiciones concretas de nuestro array
        /// </summary>
        private void updateStageLevel()
        {
            // Advances the sublevel. When it passes the level's count, the level goes up, the
            // sublevel goes back to 1, the perfects are set aside, a new clock and map index are
            // chosen and RESUME is set. When the level number passes the stage's last level, the
            // next stage begins with its size and tables. Example: with N boards in stage 1 level
            // 0, clearing board N makes the sublevel N + 1 > N, giving level 1, board 1.
            hStaticVars.runeLeft = null;
            mLastLevel = false;
            //updateamos a el siguiente nivel
            switch (mStage)
            {
                case 1:
                    mSubLevelNumber++;
                    if (mLevelNumber == 0 && mSubLevelNumber > Levels.STAGE1SUBLEVELS[0])
                    {
                        mLevelNumber++;
                        mSubLevelNumber = 1;

                        mState = EnumGamePlay.RESUME;

                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        //mostrar el mapa

                        mShowMap = 1;
                        mTime = Levels.STAGE1TIME[mLevelNumber];
                        mLastLevel = true;
                    }
                    else if (mLevelNumber == 1 && mSubLevelNumber > Levels.STAGE1SUBLEVELS[1])
                    {
                        mLevelNumber++;
                        mSubLevelNumber = 1;
                        mState = EnumGamePlay.RESUME;
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mShowMap = 2;
                        mTime = Levels.STAGE1TIME[mLevelNumber];
                        mLastLevel = true;
                    }
                    else if (mLevelNumber == 2 && mSubLevelNumber > Levels.STAGE1SUBLEVELS[2])
                    {
                        mLevelNumber++;
                        mSubLevelNumber = 1;
                        mShowMap = 3;
                        mLastLevel = true;
                        
                    }
                    // Stage 1 has levels 0 to 2, so level 3 means stage 2 begins on a 4-wide board
                    // with its first clock, sublevel count and type.
                    if (mLevelNumber == 3)
                    {
                        mState = EnumGamePlay.RESUME;

                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        
                        mTime = Levels.STAGE2TIME[0]; //lo cambiamos por el 1
                        mStage++;
                        mLevelNumber = 0;
                        mSubLevelNumber = 1;
                        size = 4; //cambiamos el tamaño
                        mTotalSubLevels = Levels.STAGE2SUBLEVELS[mLevelNumber]; //cogemos el total de sublevels
                        levelType = Levels.STAGE2LEVELSTYPE[0];
                        
                    }
                    else
                    {
                        // On every call without a stage change the sublevel total and level type
                        // are read from the tables again for the current level.
                        mTotalSubLevels = Levels.STAGE1SUBLEVELS[mLevelNumber];
                        levelType = Levels.STAGE1LEVELSTYPE[mLevelNumber];
                    }
                    break;
                case 2:
                    
                    mSubLevelNumber++;
                    if (mLevelNumber == 0 && mSubLevelNumber > Levels.STAGE2SUBLEVELS[0])
                    {
                        // In trial mode, finishing stage 2 level 0 jumps to stage 4 level 1 on a
                        // 6-wide board with a fixed board count and map index 11. The break skips
                        // the rest of case 2, since its tables are already set.
                        if (Guide.IsTrialMode)
                        {
                            //ir al ultimo nivel y finalizar
                            mState = EnumGamePlay.RESUME;

                            mCurrentPerfect = mPerfect;
                            mPerfect = 0;

                            mLevelNumber = 1;
                            mSubLevelNumber = 1;
                            mStage = 4;
                            mTime = Levels.STAGE4TIME[mLevelNumber];
                            mShowMap = 11;
                            mLastLevel = true;
                            size = 6;
                            mLevelCount = 142;
                            mTotalSubLevels = Levels.STAGE4SUBLEVELS[mLevelNumber];
                            levelType = Levels.STAGE4LEVELSTYPE[mLevelNumber];
                            break;
                        }
                        else
                        {
                            mState = EnumGamePlay.RESUME;
                            mCurrentPerfect = mPerfect;
                            mPerfect = 0;
                            mLevelNumber++;
                            mSubLevelNumber = 1;
                            mTime = Levels.STAGE2TIME[mLevelNumber];
                            mShowMap = 4;
                            mLastLevel = true;
                        }
                    }
                    else if (mLevelNumber == 1 && mSubLevelNumber > Levels.STAGE2SUBLEVELS[1])
                    {
                        mLevelNumber++;
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mSubLevelNumber = 1;
                        mState = EnumGamePlay.RESUME;
                        mTime = Levels.STAGE2TIME[mLevelNumber];
                        mShowMap = 5;
                        mLastLevel = true;
                    }
                    else if (mLevelNumber == 2 && mSubLevelNumber > Levels.STAGE2SUBLEVELS[2])
                    {
                        mLevelNumber++;
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mSubLevelNumber = 1;
                        mState = EnumGamePlay.RESUME;
                        mTime = Levels.STAGE2TIME[mLevelNumber];
                        mShowMap = 6;
                        mLastLevel = true;
                    }
                    else if (mLevelNumber == 3 && mSubLevelNumber > Levels.STAGE2SUBLEVELS[3])
                    {
                        mLevelNumber++;
                        mSubLevelNumber = 1;
                        mShowMap = 7;
                        mLastLevel = true;
                    }
                     // Stage 2 has levels 0 to 3, so level 4 moves to stage 3; the board size
                     // stays 4.
                     if (mLevelNumber == 4)
                    {
                        mState = EnumGamePlay.RESUME;

                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        
                        mTime = Levels.STAGE3TIME[0]; //lo cambiamos por el 1
                        mStage++;
                        mLevelNumber = 0;
                        mSubLevelNumber = 1;

                        size = 4; //cambiamos el tamaño
                        mTotalSubLevels = Levels.STAGE3SUBLEVELS[mLevelNumber]; //cogemos el total de sublevels
                        levelType = Levels.STAGE3LEVELSTYPE[0];
                        
                    }
                    else
                    {
                        mTotalSubLevels = Levels.STAGE2SUBLEVELS[mLevelNumber];
                        levelType = Levels.STAGE2LEVELSTYPE[mLevelNumber];
                    }
                    break;
                case 3:
                    mSubLevelNumber++;
                    if (mLevelNumber == 0 && mSubLevelNumber > Levels.STAGE3SUBLEVELS[0])
                    {
                        mLevelNumber++; //cambiamos de level
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mSubLevelNumber = 1; //seteamos el sublevel a 1
                        mState = EnumGamePlay.RESUME;
                        mShowMap = 8;
                        mTime = Levels.STAGE3TIME[mLevelNumber];
                        mLastLevel = true;
                    }
                    else if (mLevelNumber == 1 && mSubLevelNumber > Levels.STAGE3SUBLEVELS[1])
                    {
                        mLevelNumber++; //cambiamos de level
                        mCurrentPerfect = mPerfect; 
                        mPerfect = 0;
                        mSubLevelNumber = 1; //seteamos el sublevel a 1
                        mState = EnumGamePlay.RESUME;
                        mTime = Levels.STAGE3TIME[mLevelNumber];
                        mLastLevel = true;
                        mShowMap = 9;
                    }
                    else if (mLevelNumber == 2 && mSubLevelNumber > Levels.STAGE3SUBLEVELS[2])
                    {
                        mLevelNumber++; //cambiamos de level
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mSubLevelNumber = 1; //seteamos el sublevel a 1
                        mState = EnumGamePlay.RESUME;
                        mTime = Levels.STAGE3TIME[mLevelNumber];
                        mLastLevel = true;
                        mShowMap = 10;
                    }
                    else if (mLevelNumber == 3 && mSubLevelNumber > Levels.STAGE3SUBLEVELS[3])
                    {
                        mLevelNumber++;
                        mSubLevelNumber = 1;
                        mShowMap = 11;
                        mLastLevel = true;
                    }
                    // The end of stage 3 moves to stage 4 and grows the board to 6.
                    if (mLevelNumber == 4)
                    {
                        mState = EnumGamePlay.RESUME;

                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mTime = Levels.STAGE4TIME[0];
                        mStage++;
                        mLevelNumber = 0;
                        mSubLevelNumber = 1;
                        size = 6;
                        levelType = Levels.STAGE4LEVELSTYPE[0];
                        mTotalSubLevels = Levels.STAGE4SUBLEVELS[mLevelNumber];
                    }
                    else
                    {
                        mTotalSubLevels = Levels.STAGE3SUBLEVELS[mLevelNumber];
                        levelType = Levels.STAGE3LEVELSTYPE[mLevelNumber];
                    }
                    break;
                case 4:
                    // In trial mode, a stage 4 sublevel counter of 5 before this call's increment
                    // flags the demo end and requests MENU.
                    if (Guide.IsTrialMode && mSubLevelNumber == 5)
                    {
                        hStaticVars.mEndDemo = true;
                        mState = EnumGamePlay.MENU;
                    }

                    mSubLevelNumber++;
                    if (mLevelNumber == 0 && mSubLevelNumber > Levels.STAGE4SUBLEVELS[0])
                    {
                        mLevelNumber++; //cambiamos de level
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mSubLevelNumber = 1; //seteamos el sublevel a 1
                        mState = EnumGamePlay.RESUME;
                        mShowMap = 12;
                        mTime = Levels.STAGE4TIME[mLevelNumber];
                        mLastLevel = true;
                    }
                    else if (mLevelNumber == 1 && mSubLevelNumber > Levels.STAGE4SUBLEVELS[1])
                    {
                        mLevelNumber++; //cambiamos de level
                        mCurrentPerfect = mPerfect;
                        mPerfect = 0;
                        mSubLevelNumber = 1; //seteamos el sublevel a 1
                        mState = EnumGamePlay.RESUME;
                        mTime = Levels.STAGE4TIME[mLevelNumber];
                        mLastLevel = true;
                        mShowMap = 13;
                    }
                    else if (mLevelNumber == 2 && mSubLevelNumber > Levels.STAGE4SUBLEVELS[2])
                    {
                        mLevelNumber++;
                        mSubLevelNumber = 1;
                        mLastLevel = true;
                        
                    }

                    // Stage 4 has levels 0 to 2, so level 3 finishes the game: completion sound,
                    // congratulations texture, and counters back to stage 1, level 0, sublevel 0
                    // on a 3-wide board.
                    if (mLevelNumber == 3)
                    {
                        mWin = true;
                        mState = EnumGamePlay.RESUME;
                        mCurrentPerfect = mPerfect;
                        //sound final felicitación
                        hSound.Play(hSound.Sounds.Gamecomplete);
                        congrats = mContent.Load<Texture2D>("Content/Gameplay/congrats");
                        mStage = 1;
                        mLevelNumber = 0;
                        mSubLevelNumber = 0;
                        size = 3;
                        mTotalSubLevels = Levels.STAGE1SUBLEVELS[mLevelNumber];
                        levelType = Levels.STAGE1LEVELSTYPE[0];
                    }
                    else
                    {
                        mTotalSubLevels = Levels.STAGE4SUBLEVELS[mLevelNumber];
                        levelType = Levels.STAGE4LEVELSTYPE[mLevelNumber];
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the background and then the overlay for the current state. States without an
        /// overlay here, such as BLACK, TUTORIAL or WIN, show only the background while the rune,
        /// character, fade and tutorial components draw themselves.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            // mCurrentBackground must be 1..4 because it indexes the array at stage - 1; an
            // unloaded slot is drawn as a black 1280x720 fill.
            if (mBackgrounds[mCurrentBackground - 1] != null)
                DrawTexture(mBackgrounds[mCurrentBackground-1], 0, 0, 1280, 720);
            else
                DrawTexture(hStaticVars.dot, 0, 0, 1280, 720, new Color(0, 0, 0, 255));

            switch (mState)
            {
                case EnumGamePlay.LOAD:
                    drawInterface();
                    break;
                case EnumGamePlay.WHITE:
                    drawStartExit();
                    drawInterface();
                    break;
                case EnumGamePlay.PLAY:
                    drawStartExit();
                    drawInterface();
                    break;
                case EnumGamePlay.PAUSE:
                    drawPause();
                    break;
                case EnumGamePlay.HELP:
                    drawHelp();
                    break;
                case EnumGamePlay.MISS:
                    // The missed banner for the current level is centred on screen and tinted red.
                    DrawTexture(hStaticVars.mMissed[mLevelNumber], (1280 - hStaticVars.mMissed[mLevelNumber].Width) / 2, (720 - hStaticVars.mMissed[mLevelNumber].Height) / 2, hStaticVars.mMissed[mLevelNumber].Width, hStaticVars.mMissed[mLevelNumber].Height, new Color(197, 43, 12));
                    break;
                case EnumGamePlay.PERFECT:
                    drawStartExit();
                    drawInterface();
                    break;
                case EnumGamePlay.PREWIN:
                    drawInterface();
                    drawStartExit();
                    break;
                case EnumGamePlay.RESUME:
                    drawResume();
                    break;
                case EnumGamePlay.MAP:
                    drawMap();
                    break;
                case EnumGamePlay.PREDEAD:
                    drawGameOver();
                    break;
                case EnumGamePlay.FINAL:
                    // Centres the congratulations texture that updateStageLevel loaded when stage
                    // 4 ended.
                    DrawTexture(congrats, (1280 - congrats.Width) / 2, (720 - congrats.Height) / 2);
                    break;
            }
            mSpriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Pintar el start y el exit
        /// </summary>
        public void drawStartExit()
        {
            // The exit sits 63 pixels above the board's top edge and the restart pad 1 pixel below
            // its bottom edge, both aligned with the board's left edge.
            DrawTexture(mExit, hStaticVars.startX, hStaticVars.startY - 63);
            DrawTexture(mStart, hStaticVars.startX, hStaticVars.startY + hStaticVars.SIZE * size + 1);
        }

        /// <summary>
        /// Pintar la interface del juego
        /// </summary>
        public void drawInterface()
        {
            // Builds the sublevel text, such as "3/8", and the remaining-rune text padded to two
            // digits. Example: 7 gives "x07" and 12 gives "x12".
            string subLevel = mSubLevelNumber.ToString() + "/" + mTotalSubLevels.ToString();
            string numRunes ="x";
            if (hStaticVars.numRunesLeft < 10)
                numRunes = numRunes + "0";
            numRunes = numRunes + hStaticVars.numRunesLeft.ToString();
            // The side panel's left edge is 1152 - width - 100, centred vertically; the texts
            // below are centred on x = 977.
            DrawTexture(hStaticVars.mInterface, 1152 - hStaticVars.mInterface.Width - 100, (720 - hStaticVars.mInterface.Height) / 2);

            DrawTextShadowed(mFont, subLevel, 977 - mFont.MeasureString(subLevel).X / 2, 250);
            // In the last five seconds the clock is drawn red with a 2-pixel shadow offset,
            // matching the warning sound in Update.
            if (mTime > 5)
                DrawTextShadowed(mFont, mTime.ToString(), 977 - mFont.MeasureString(mTime.ToString()).X / 2, 350);
            else
                DrawTextShadowed(mFont, mTime.ToString(), 977 - mFont.MeasureString(mTime.ToString()).X / 2, 350, new Color(197, 43, 12), 2, 2);
            // The rune count and its icon appear only once hStaticVars.runeLeft is set; loadLevel
            // does not set it, and reStart and updateStageLevel clear it.
            if (hStaticVars.runeLeft != null)
            {
                DrawTextShadowed(mFont, numRunes, 959, 450);
                DrawTexture(hStaticVars.runeLeft, 924, 455, 32, 32);
            }
        }

        /// <summary>
        /// Pintar la pantalla de Pause
        /// </summary>
        public void drawPause()
        {
            // The selection marker moves down 30 pixels per menu ordinal from the panel's top plus
            // 75. Example: Help (ordinal 2) is drawn 135 pixels below the panel's top.
            DrawTexture(hStaticVars.pause, (1280 - hStaticVars.pause.Width) / 2, (720 - hStaticVars.pause.Height) / 2);

            DrawTexture(hStaticVars.transporterRune, (1280 - hStaticVars.pause.Width) / 2 + 10, (720 - hStaticVars.pause.Height) / 2 + 75 + 30 * (int)mSeleccionado, 20, 20);

            // Each volume draws one bright bar per unit and dim 3x24 bars for the rest up to 10,
            // spaced 11 pixels from x = 645. Example: volume 4 draws bright bars at 645, 656, 667
            // and 678 and dim bars from 689.
            for (int i = 0; i < mVolSound; i++)
            {
                DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 105);
            }
            for (int i = mVolSound; i < 10; i++)
            {
                DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 105, 3, 24, new Color(64, 64, 64, 230));
            }
 
            for (int i = 0; i < mVolMusic; i++)
            {
                DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 75);
            }
            for (int i = mVolMusic; i < 10; i++)
            {
                DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 75, 3, 24, new Color(64, 64, 64, 230));
            }
        }

        /// <summary>
        /// Draws the help page picked by page, with the Back and Next buttons placed from the page
        /// size.
        /// </summary>
        public void drawHelp()
        {
            switch (page)
            {
                case 1:
                    DrawTexture(hStaticVars.help1, (1280 - hStaticVars.help1.Width) / 2, (720 - hStaticVars.help1.Height) / 2);
                    break;
                case 2:
                    DrawTexture(hStaticVars.help2, (1280 - hStaticVars.help2.Width) / 2, (720 - hStaticVars.help2.Height) / 2);
                    break;
                case 3:
                    DrawTexture(hStaticVars.help3, (1280 - hStaticVars.help3.Width) / 2, (720 - hStaticVars.help3.Height) / 2);
                    break;
            }
            DrawTexture(hStaticVars.buttonBack, 1280 - (1280 - hStaticVars.help1.Width) / 2 - hStaticVars.buttonBack.Width - 50, 720 - (720 - hStaticVars.help3.Height) / 2 - 70);
            DrawTexture(hStaticVars.buttonNext, (1280 - hStaticVars.help1.Width) / 2 + 50, 720 - (720 - hStaticVars.help3.Height) / 2 - 70);
        }

        /// <summary>
        /// Pintar la pantalla entre niveles
        /// </summary>
        public void drawResume()
        {
            // Recomputes the same figures RESUME added to the score: 100 per second left and 50
            // per perfect. Each number's right edge and bottom are aligned to fixed points through
            // MeasureString.
            int timePoints = mCurrentTime * 100;
            int perfectPoints = mCurrentPerfect * 50;
            int levelScore = timePoints + perfectPoints;

            DrawTexture(hStaticVars.mLevelCompleted, (1280 - hStaticVars.mLevelCompleted.Width) / 2, (720 - hStaticVars.mLevelCompleted.Height) / 2);
            DrawTextShadowed(mFontScores, mCurrentTime.ToString(), 630 - mFontScores.MeasureString(mCurrentTime.ToString()).X, 336 - mFontScores.MeasureString(mCurrentTime.ToString()).Y);
            DrawTextShadowed(mFontScores, timePoints.ToString(), 810 - mFontScores.MeasureString(timePoints.ToString()).X, 336 - mFontScores.MeasureString(timePoints.ToString()).Y);
            DrawTextShadowed(mFontScores, mCurrentPerfect.ToString(), 640 - mFontScores.MeasureString(mCurrentPerfect.ToString()).X, 363 - mFontScores.MeasureString(mCurrentPerfect.ToString()).Y);
            DrawTextShadowed(mFontScores, perfectPoints.ToString(), 810 - mFontScores.MeasureString(perfectPoints.ToString()).X, 363 - mFontScores.MeasureString(perfectPoints.ToString()).Y);
            DrawTextShadowed(mFontScores, levelScore.ToString(), 810 - mFontScores.MeasureString(levelScore.ToString()).X, 395 - mFontScores.MeasureString(levelScore.ToString()).Y);

            // The running total already includes this level's score, because RESUME adds it on its
            // first frame, before this screen can show it.
            DrawTextShadowed(mFontScores, hStaticVars.mScore.ToString(), 810 - mFontScores.MeasureString(hStaticVars.mScore.ToString()).X, 422 - mFontScores.MeasureString(hStaticVars.mScore.ToString()).Y);
        }

        /// <summary>
        /// Pintar la pantalla del mapa
        /// </summary>
        public void drawMap()
        {
            // Draws the map, a point for each index below mShowMap, and the hat at index mShowMap.
            // Indexes 0, 3, 7 and 11 use the big point, and the hat shifts 2 pixels right on those
            // and 7 pixels up-left elsewhere. Example: mShowMap 4 draws big point 0, small points
            // 1 and 2, big point 3 and the hat at point 4.
            DrawTexture(mMap, 0, 0, 1280, 720);
            for (int i = 0; i < mShowMap; i++)
            {

                switch (i)
                {
                    case 0:
                    case 3:
                    case 7:
                    case 11:
                        //pintamos puntos grandes
                        DrawTexture(mBigPoint, mMapPoints[i].X, mMapPoints[i].Y);
                        break;
                    default:
                        DrawTexture(mPoint, mMapPoints[i].X, mMapPoints[i].Y);
                        break;
                }
            }
            if (mShowMap == 3 || mShowMap == 7 || mShowMap == 11)
            {
                DrawTexture(mHat, mMapPoints[mShowMap].X + 2, mMapPoints[mShowMap].Y);
            }
            else
            {
                DrawTexture(mHat, mMapPoints[mShowMap].X - 7, mMapPoints[mShowMap].Y - 7);
            }
            // The continue button's bottom-right corner sits at (1152, 648).
            DrawTexture(hStaticVars.buttonContinue, 1152 - hStaticVars.buttonContinue.Width, 648-hStaticVars.buttonContinue.Height);
        }

        /// <summary>
        /// Pintar la pantalla del gameover
        /// </summary>
        public void drawGameOver()
        {
            // The game-over banner is centred, and the score is centred horizontally at y = 360.
            DrawTexture(hStaticVars.gameover, (1280 - hStaticVars.gameover.Width) / 2, (720 - hStaticVars.gameover.Height) / 2);
            DrawTextShadowed(mFont, hStaticVars.mScore.ToString(), (1280 - mFont.MeasureString(hStaticVars.mScore.ToString()).X) / 2, 360);
        }
    }
}
