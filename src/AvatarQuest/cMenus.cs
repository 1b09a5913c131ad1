/*
 * Runs the game's front-end menus as a small state machine. cMenus keeps one instance of every
 * screen and keeps only the current one, mMenuActivo, in the component collection it was given.
 * Each frame it reads that screen's accion(). A pending action removes the screen and then either
 * brings in the named screen (Init first, then added) or records GamePlay or Salir for the host to
 * read. All screens derive from cMenu, which shares static content (one ContentManager, the
 * background, a white dot texture, a font) and static flags, and which sends a screen back to
 * press-start when the signed-in gamer stops matching the claimed player. Progress counters, the
 * claimed pad, the purchase flag and the fog component mNiebla live in hStaticVars and are read
 * and written by several screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Helpers;

namespace AvatarQuest
{
    /// <summary>
    /// Outcomes reported to the host: NoAccion while the menus are still in charge, GamePlay when
    /// play should start, Salir when the player chose to quit. It is separate from
    /// cMenu.enumAcciones, which also names the screens to switch to.
    /// </summary>
    public enum enumAcciones
    {
        NoAccion = 0,
        GamePlay = 1,
        Salir = 2
    }

    /// <summary>
    /// Holds every screen and routes between them by polling. Apart from the frames after GamePlay
    /// or Salir, the screen referenced by mMenuActivo is the one registered in mComponents.
    /// </summary>
    public class cMenus : GameComponent
    {
        /// <summary>
        /// The collection screens are added to and removed from; only the current screen is meant
        /// to be in it at any time.
        /// </summary>
        GameComponentCollection mComponents;
        cMenuLogo mMenuLogo;
        cMenuPressStar mMenuPressStar;
        cMenuPrincipal mMenuPrincipal;
        cMenuOptions mMenuOptions;
        cMenuCredits mMenuCredits;
        cMenuHelp mMenuHelp;
        cMenuScores mMenuScores;
        cMenuPlay mMenuPlay;
        cMenuEndDemo mMenuEndDemo;
        /// <summary>
        /// Screen currently showing. It starts at the logo screen and is replaced in Update
        /// whenever that screen reports a screen-switching action.
        /// </summary>
        cMenu mMenuActivo;
        /// <summary>
        /// Host-facing outcome. Initialize sets it to NoAccion, and Update sets it only to GamePlay
        /// or Salir.
        /// </summary>
        enumAcciones mAccion;
        public cMenus(Game game, GameComponentCollection components)
            : base(game)
        {
                // The shared ContentManager has to exist before any screen loads content, because
                // every cMenu loads its font and the shared textures through the static mContent.
                cMenu.Init(game);
                mComponents = components;
                mMenuLogo = new cMenuLogo(game);
                mMenuPressStar = new cMenuPressStar(game);
                mMenuPrincipal = new cMenuPrincipal(game);
                mMenuOptions = new cMenuOptions(game);
                mMenuCredits = new cMenuCredits(game);
                mMenuHelp = new cMenuHelp(game);
                mMenuScores = new cMenuScores(game);
                mMenuPlay = new cMenuPlay(game);
                mMenuEndDemo = new cMenuEndDemo(game);
                // The logo screen goes first; it is registered and prepared in Initialize, not
                // here.
                mMenuActivo = mMenuLogo;
        }
        public override void Initialize()
        {
            mAccion = enumAcciones.NoAccion;
            // Registers the first screen, then calls Init, which gives the logo screen its short
            // start-up delay.
            mComponents.Add(mMenuActivo);
            mMenuActivo.Init();
            base.Initialize();
        }
        protected override void Dispose(bool disposing)
        {
            // Screens are disposed one by one before the static cleanup, and their references are
            // cleared so nothing else can reach them afterwards.
            mMenuLogo.Dispose();
            mMenuPressStar.Dispose();
            mMenuPrincipal.Dispose();
            mMenuOptions.Dispose();
            mMenuCredits.Dispose();
            mMenuHelp.Dispose();
            mMenuScores.Dispose();
            mMenuPlay.Dispose();
            mMenuEndDemo.Dispose();
            mMenuLogo = null;
            mMenuPressStar = null;
            mMenuPrincipal = null;
            mMenuOptions = null;
            mMenuCredits = null;
            mMenuHelp = null;
            mMenuScores = null;
            mMenuPlay = null;
            mMenuEndDemo = null;
            // Static teardown runs after the screens: it disposes the shared background and dot
            // textures and unloads everything loaded through the shared ContentManager.
            cMenu.disposeAll();
            mMenuActivo = null;
            base.Dispose(disposing);
        }
        public void mainMenu()
        {
            // Only changes the reference to the main menu; it neither calls Init nor adds the
            // screen to mComponents.
            mMenuActivo = mMenuPrincipal;
        }
        public override void Update(GameTime gameTime)
        {
            // Any pending action means the current screen is finished, so it leaves the collection
            // first. A screen change then registers the next screen, while GamePlay and Salir
            // leave no screen registered and only set mAccion.
            if (mMenuActivo.accion() != cMenu.enumAcciones.NoAccion)
            {
                mComponents.Remove(mMenuActivo);
            }

            // Each screen-change case keeps the same order: point mMenuActivo at the target, call
            // Init so it resets its own selection and per-visit state, then add it. Example: the
            // main menu reports Options, so it is removed, the options screen's Init copies the
            // current volumes, and that screen is added.
            switch (mMenuActivo.accion())
            {
                case cMenu.enumAcciones.PressStar:
                    mMenuActivo = mMenuPressStar;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                case cMenu.enumAcciones.MenuPrincipal:
                    mMenuActivo = mMenuPrincipal;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                case cMenu.enumAcciones.Options:
                    mMenuActivo = mMenuOptions;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                case cMenu.enumAcciones.Credits:
                    mMenuActivo = mMenuCredits;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                case cMenu.enumAcciones.Help:
                    mMenuActivo = mMenuHelp;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                // Salir and GamePlay keep mMenuActivo unchanged, so the finished screen stays
                // current with its action still set and this case runs again on later frames until
                // Reset clears that action.
                case cMenu.enumAcciones.Salir:
                    mAccion = enumAcciones.Salir;
                    break;
                case cMenu.enumAcciones.GamePlay:
                    mAccion = enumAcciones.GamePlay;
                    break;
                case cMenu.enumAcciones.Scores:
                    mMenuActivo = mMenuScores;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                case cMenu.enumAcciones.MenuPlay:
                    mMenuActivo = mMenuPlay;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
                case cMenu.enumAcciones.EndDemo:
                    mMenuActivo = mMenuEndDemo;
                    mMenuActivo.Init();
                    mComponents.Add(mMenuActivo);
                    break;
            }                       
            base.Update(gameTime);
        }
        public enumAcciones accion()
        {
            // Read by the host to learn whether the menus asked to start play or to quit.
            return mAccion;
        }
        public void Reset()
        {
            // Clears the pending action of the current screen only, which stops the GamePlay or
            // Salir case from repeating; the outer mAccion keeps its last value.
            mMenuActivo.Reset();
        }
        #region clases publicas
        /// <summary>
        /// Base of every screen. It supplies the background and text drawing helpers, the sign-in
        /// check, the purchase flow and the action value that cMenus polls. Static members are
        /// shared by all screens, while mFont, mFontName, mAllowAnonim and mAccion belong to each
        /// screen.
        /// </summary>
        public abstract class cMenu: hRender
        {
            /// <summary>
            /// One ContentManager for all screens, created by Init(game) and unloaded by
            /// disposeAll.
            /// </summary>
            protected static ContentManager mContent;
            /// <summary>
            /// Shared menu background, taken from hStaticVars.mMenuBackground by the first screen
            /// that loads content and disposed again by UnloadContent or disposeAll.
            /// </summary>
            protected static Texture2D mFondo;
            private static Texture2D mWhiteDot;
            protected SpriteFont mFont;
            protected string mFontName;
            /// <summary>
            /// Tint used for dimmed drawing while the screens are inactive; each colour channel is
            /// roughly halved.
            /// </summary>
            private static Color colorShadow = new Color(128, 128, 128);
            private static Color colorTexts = new Color(230, 230, 230);
            /// <summary>
            /// Actions a screen can report. Every value other than NoAccion, GamePlay and Salir
            /// names the screen cMenus should switch to next.
            /// </summary>
            public enum enumAcciones
            {
                NoAccion = 0,
                PressStar = 1,
                MenuPrincipal = 2,
                MenuPlay = 3,
                Options = 4,
                GamePlay = 5,
                Help = 6,
                Credits = 7,
                Salir = 8,
                Scores = 9,
                EndDemo = 10
            }

            /// <summary>
            /// Static, so a single flag covers all screens; Active combines it with whether the
            /// game window is active.
            /// </summary>
            private static bool mActive;
            /// <summary>
            /// While set, Update reads B and A as answers to the purchase prompt.
            /// </summary>
            private static bool mPurchaseShow;

            private static bool mClosedSession;

            /// <summary>
            /// Per screen: when true, the sign-in check in Update is skipped. The logo and
            /// press-start screens set it because no player has been claimed while they run.
            /// </summary>
            protected bool mAllowAnonim;

            public static void Init(Game game)
            {
                // Must run once before any screen's LoadContent, since both the per-screen font
                // and the shared textures load through mContent.
                mContent = new ContentManager(game.Services);
            }

            /// <summary>
            /// Screens built with allowAnonim are not sent back to press-start by the sign-in check.
            /// </summary>
            public cMenu(Game game, string fontName, bool allowAnonim)
                : base(game)
            {
                mAllowAnonim = allowAnonim;
                // Building any screen resets the shared static flags; cMenus builds every screen
                // in its constructor, before any of them updates.
                mActive = true;
                mPurchaseShow = false;
                mClosedSession = false;
                mFontName = fontName;
            }             
            public override void Initialize()
            {
                // Clears the action left over from this screen's previous visit, so the new visit
                // does not report it again at once.
                mAccion = enumAcciones.NoAccion;
                base.Initialize();
            }
            /// <summary>
            /// Lets the purchase prompt ignore input on its first frame, so the press that opened
            /// it is not also read as an answer.
            /// </summary>
            private static bool mFirstClick;
            private static SpriteFont mFontPurchase;
            /// <summary>
            /// Subclasses call base.Update at the end of their own Update, so a sign-out found here
            /// overrides whatever action the subclass set in the same frame.
            /// </summary>
            public override void Update(GameTime gameTime)
            {
                if (mPurchaseShow)
                {
                    // Purchase prompt: the first frame is skipped, then B closes it and A opens
                    // the marketplace for the claimed pad; either answer makes the screens active
                    // again.
                    if (mFirstClick)
                    {
                        mFirstClick = false;
                    }
                    else if (hInput.GamePadBJustPressed(hStaticVars.playerIndex))
                    {
                        mActive = true;
                        mPurchaseShow = false;
                    }
                    else if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadAJustPressed(hStaticVars.playerIndex))
                    {
                        Guide.ShowMarketplace(hStaticVars.playerIndex);
                        mActive = true;
                        mPurchaseShow = false;
                    }
                }
                // The sign-in check is skipped while a purchase sign-in is under way, for screens
                // that allow anonymous use, and once PressStar is already pending.
                if (!hStaticVars.purchasing && !mAllowAnonim && mAccion != enumAcciones.PressStar)
                {
                    // Goes back to press-start when no gamer is signed in at the claimed index, or
                    // when another gamer now holds it (their ToString compared with the stored
                    // player name; the name test is skipped while no player is stored).
                    if (Gamer.SignedInGamers[hStaticVars.playerIndex] == null || (hPlayers.Player != null && Gamer.SignedInGamers[hStaticVars.playerIndex].ToString() != hPlayers.Player.Name))
                    {
                        mAccion = enumAcciones.PressStar;
                        mPurchaseShow = false;
                        Back();
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                base.Draw(gameTime);
            }
            protected void Purchase(Vector2 position)
            {
                // Progress goes back to the start (stage 1, level 0, sublevel 0, with score,
                // perfects and time at zero) and is saved before the guide opens.
                hStaticVars.mScore = 0;
                hStaticVars.stage = 1;
                hStaticVars.level = 0;
                hStaticVars.sublevel = 0;
                hStaticVars.mPerfects = 0;
                hStaticVars.mTime = 0;
                hSaveGameManager.saveGame();
                // A gamer is signed in at playerIndex here: the sign-in check leaves the screen on
                // the first frame after a sign-out. A gamer who lacks purchase privileges gets a
                // sign-in prompt instead, and the purchasing flag makes the menu retry the
                // marketplace once the guide closes.
                if (Gamer.SignedInGamers[hStaticVars.playerIndex].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(hStaticVars.playerIndex);
                }
                else
                {                   
                    hStaticVars.purchasing = true;
                    Guide.ShowSignIn(1, true);
                }
            }
            /// <summary>
            /// False whenever the game is not the active application, otherwise the shared mActive
            /// flag. Screens use it to dim what they draw, and some use it to ignore input.
            /// </summary>
            protected static bool Active
            {
                get
                {
                    if (hStaticVars.Game.IsActive == false)
                    {
                        return false;
                    }
                    return mActive;
                }
            }

            protected void DrawFondo()
            {
                // The background is stretched over the full 1280x720 screen, with a grey tint
                // while inactive; in trial mode the trial badge is drawn on top at (585, 305).
                if (Active)
                {
                    DrawTexture(mFondo, 0, 0, 1280, 720);
                }
                else
                {
                    DrawTexture(mFondo, 0, 0, 1280, 720, colorShadow);
                }
                if (Guide.IsTrialMode)
                {                    
                    DrawTexture(hStaticVars.trial, 585, 305);
                }
            }

            /// <summary>
            /// These overloads draw with this screen's own font mFont, which LoadContent fills from
            /// the name given to the constructor.
            /// </summary>
            protected void DrawTextShadowed(string Text, float X, float Y)
            {
                DrawTextShadowed(mFont, Text, X, Y);
            }

            protected void DrawText(string Text, float X, float Y)
            {
                DrawText(mFont, Text, X, Y);
            }
            protected void DrawText(string Text, float X, float Y, Color color)
            {
                DrawText(mFont, Text, X, Y, color);
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }
            protected override void LoadContent()
            {
                // Loads the per-screen font named by mFontName, then clears the name.
                if (mFontName != "")
                {
                    mFont = mContent.Load<SpriteFont>(mFontName);
                    mFontName = "";
                }
                // mFondo acts as the flag for the whole shared set: the background, the purchase
                // font and the white dot are loaded together here and released together in
                // UnloadContent and disposeAll.
                if (mFondo == null)
                {
                    mFondo = hStaticVars.mMenuBackground;                    
                    mFontPurchase = mContent.Load<SpriteFont>(@"Content/Menus/Fonts/System");
                    mWhiteDot = mContent.Load<Texture2D>(@"Content/Menus/Textures/WhiteDot");
                }
                mFontName = null;
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                // Drops this screen's font reference. If the shared textures are loaded, it
                // disposes and clears them, so the next screen that runs LoadContent fills them
                // again.
                if (mFont != null)
                {
                    mFont = null;
                }
                if (mFontPurchase != null)
                {
                    mFontPurchase = null;
                }
                if (mFondo != null)
                {
                    mFondo.Dispose();
                    mWhiteDot.Dispose();
                    mFondo = null;
                    mWhiteDot = null;
                }
                base.UnloadContent();
            }
            public static void disposeAll()
            {
                // Static teardown called from cMenus.Dispose. It releases the shared textures the
                // same way as UnloadContent, then unloads every asset the shared ContentManager
                // loaded, including the screens' fonts.
                if (mFondo != null)
                {
                    mFondo.Dispose();
                    mWhiteDot.Dispose();
                    mFondo = null;
                    mWhiteDot = null;
                }
                mContent.Unload();
            }
            /// <summary>
            /// Static flag set by the press-start screen when a gamer claims a pad after first
            /// being prompted to sign in.
            /// </summary>
            protected static bool newSesion = false;
            protected enumAcciones mAccion;
            public virtual enumAcciones accion()
            {
                // Polled by cMenus every frame. Subclasses override it only to return this same
                // value.
                return mAccion;
            }
            /// <summary>
            /// Called by cMenus just before the screen is added to the collection. Subclasses use
            /// it to reset their selection, timers and other per-visit state.
            /// </summary>
            public virtual void Init()
            {
            }
            public void Reset()
            {
                // Clears the pending action; cMenus.Reset calls it on the current screen.
                mAccion = enumAcciones.NoAccion;
            }
            protected void Back()
            {
            }
            protected void Move()
            {
            }
            protected void Accept()
            {
                // Plays the menu-accept sound; screens call it when a choice is confirmed or a
                // sound level changes.
                hSound.Play(hSound.Sounds.MenuAccept);
            }
            protected Color ColorShadow()
            {
                // Shared colours: ColorShadow for dimmed content and ColorText for normal text.
                return colorShadow;
            }
            protected Color ColorText()
            {
                return colorTexts;
            }
        }
        #endregion
        #region clases privadas
        /// <summary>
        /// Start-up splash: a short delay, then a particle-system splash the player can skip with A
        /// or Start, then a video. When the video stops, it creates the shared highscore component
        /// and the gameplay object and reports PressStar. It allows anonymous use, so the sign-in
        /// check does not interrupt it.
        /// </summary>
        private class cMenuLogo : cMenu
        {
            VideoPlayer videoplayer = new VideoPlayer();
            bool started = false;
            Video logo;
            /// <summary>
            /// Delay in milliseconds before the splash starts; Init replaces the 2000 set here with
            /// 500, and cMenus calls Init before the first frame.
            /// </summary>
            int mTime = 2000;
            Texture2D mWhitedot;

            DPSF.ParticleSystems.DPSFSplashScreenParticleSystem mDPSFLogo;

            public cMenuLogo(Game game)
                : base(game, @"Content/Menus/Fonts/menuPressStart", true)
            {

            }
            public override void Init()
            {
                // Clearing started lets a new visit count the delay down again and replay the
                // video from the start.
                started = false;
                mTime = 500;
            }
            protected override void LoadContent()
            {
                logo = mContent.Load<Video>(@"Content/logo");

                //DPSF START
                mWhitedot = mContent.Load<Texture2D>(@"Content/Menus/Textures/WhiteDot");
                // The particle splash is created whenever content loads and destroyed once it
                // finishes. A null reference is how Update and Draw tell the video stage from the
                // splash stage.
                mDPSFLogo = new DPSF.ParticleSystems.DPSFSplashScreenParticleSystem(Game);
                mDPSFLogo.AutoInitialize(this.GraphicsDevice, mContent);
                //DPSF END

                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            /// <summary>
            /// Three stages, advanced only while the game window is active: count mTime down by
            /// each frame's elapsed milliseconds, run the particle splash until it ends or is
            /// skipped, then play the video once and wait for it to stop. Example: at 60 frames per
            /// second about 16 ms pass per frame, so the 500 ms delay lasts about 32 frames.
            /// </summary>
            public override void Update(GameTime gameTime)
            {
                if (hStaticVars.Game.IsActive)
                {
                    HighscoreComponent highScoreComponent;

                    if (mTime > 0 && !started)
                    {
                        mTime -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        //DPSF START ************************************************
                        if (mDPSFLogo != null)
                        {
                            if (!mDPSFLogo.SplashScreenIsDonePlaying)
                            {
                                mDPSFLogo.Update((float)(gameTime.ElapsedGameTime.TotalSeconds));
                                if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                                {
                                    // Skipping only marks the splash as done; the else branch
                                    // destroys it on the next frame.
                                    mDPSFLogo.SplashScreenIsDonePlaying = true;
                                }
                            }
                            else
                            {
                                mDPSFLogo.Destroy();
                                // With the reference null, later frames go to the video stage.
                                mDPSFLogo = null;
                            }
                        }
                        else
                        //DPSF END ************************************************
                        {
                            // Play is called once; started then keeps later frames waiting for the
                            // player to reach MediaState.Stopped.
                            if (!started)
                            {
                                videoplayer.Play(logo);
                                started = true;
                            }
                            else if (videoplayer.State == MediaState.Stopped)
                            {
                                // The null check keeps a single highscore component in the game's
                                // collection and in hStaticVars, even if this stage runs more than
                                // once.
                                if (hStaticVars.highscore == null)
                                {
                                    highScoreComponent = new HighscoreComponent(hStaticVars.Game, null, @"Avatar Quest");
                                    hStaticVars.Game.Components.Add(highScoreComponent);
                                    hStaticVars.highscore = highScoreComponent;
                                }

                                // Reporting PressStar lets cMenus swap in the press-start screen;
                                // the menu music and a new cGameplay are started at the same
                                // moment.
                                mAccion = enumAcciones.PressStar;
                                hSound.Play(hSound.Sounds.Music4);
                                hStaticVars.gamePlay = new cGameplay(hStaticVars.Game);
                            }
                        }
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                // Drawing order: the stretched white dot as a plain backdrop, then the particle
                // splash during its stage, then the current video frame over everything once the
                // video has started.
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);


                DrawTexture(mWhitedot, 0, 0, 1280, 720);
                if (mTime > 0 && !started)
                {
                }
                else
                {
                    //DPSF START ************************************************
                    if (mDPSFLogo != null)
                    {
                        // Create our standard world, view, and projection matrices
                        Matrix worldMatrix;
                        Matrix viewMatrix;
                        Matrix projectionMatrix;

                        // Create the view and projection matrices
                        viewMatrix = Matrix.CreateLookAt(mDPSFLogo.CameraPosition, mDPSFLogo.CameraLookAtPosition, mDPSFLogo.CameraUpDirection);
                        projectionMatrix = Matrix.CreatePerspectiveFieldOfView(mDPSFLogo.CameraFieldOfView,
                                                                        mDPSFLogo.CameraAspectRatio,
                                                                        1, 10000);
                        worldMatrix = Matrix.Identity;

                        // Set the world, projection and view Matrix so the Particle System knows what to use when it draws itself.
                        mDPSFLogo.SetWorldViewProjectionMatrices(worldMatrix, viewMatrix, projectionMatrix);

                        // Draw the splash screen Particle System
                        mDPSFLogo.Draw();
                    }
                    //DPSF END ************************************************
                }
                if (started)
                {
                    // The video frame is stretched to 1280x720 and drawn last, so it covers the
                    // splash.
                    Texture2D texture = videoplayer.GetTexture();
                    DrawTexture(texture, 0, 0, 1280, 720);
                }
                mSpriteBatch.End();
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }

        /// <summary>
        /// Title screen that waits for a player to claim the game. A claim binds a pad as
        /// hStaticVars.playerIndex, loads that player's save data, creates an avatar and reports
        /// MenuPrincipal. It allows anonymous use, since making the claim is its job.
        /// </summary>
        private class cMenuPressStar : cMenu
        {

            /// <summary>
            /// Blink timing for the start prompt, in milliseconds: shown for 750, hidden for 400.
            /// </summary>
            private const int VISIBLE = 750;
            private const int HIDE = 400;
            private bool mVisible = true;
            private int mTime = VISIBLE;
            /// <summary>
            /// Index of a pad that pressed Start while signed out; 5 means none, because pads run
            /// from 0 to 3.
            /// </summary>
            private byte mStartPressed;
            private SpriteFont mFont2;
            public cMenuPressStar(Game game)
                : base(game, @"Content/Menus/Fonts/menuPressStart", true)
            {
            }
            public override void Init()
            {
                // The save manager is set up again on each visit, so every claim starts from its
                // initial state.
                hSaveGameManager.Init();
                mStartPressed = 5;
                mAllowAnonim = true;
                // Each screen's Init removes the shared fog component hStaticVars.mNiebla, and its
                // Update adds it back on the first frame that runs (here only while Active).
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                mFont2 = mContent.Load<SpriteFont>(@"Content/Menus/Fonts/System");
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                if (mFont2 != null)
                {
                    mFont2 = null;
                }
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                // Checks run in order: the save manager is already Ok, so the claim is finished;
                // no save device is chosen, so A continues anyway and B retries init and load;
                // nobody is signed in, so the sign-in guide opens; otherwise all four pads are
                // scanned.
                if (Active)
                {
                    if (!Game.Components.Contains(hStaticVars.mNiebla))
                    {
                        Game.Components.Add(hStaticVars.mNiebla);
                    }
                    if (hSaveGameManager.State == hSaveGameManager.enumState.Ok)
                    {
                        LoadAvatar(gameTime);
                        mAccion = enumAcciones.MenuPrincipal;
                    }
                    else if (hSaveGameManager.State == hSaveGameManager.enumState.NotSelected)
                    {
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex))
                        {
                            LoadAvatar(gameTime);
                            mAccion = enumAcciones.MenuPrincipal;
                        }
                        else if (hInput.GamePadBJustPressed(hStaticVars.playerIndex))
                        {
                            hSaveGameManager.Init();
                            hSaveGameManager.loadGame();
                        }
                    }
                    else if (Gamer.SignedInGamers.Count == 0)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                    else
                    {
                        // For each pad from 0 to 3: the pad stored in mStartPressed is claimed as
                        // soon as a gamer is signed in there and is forgotten on any frame when
                        // none is. Any other pad that presses Start is claimed if signed in, or
                        // gets the sign-in guide and is stored. Example: pad 2 presses Start while
                        // signed out, so the guide opens and mStartPressed becomes 2; on a later
                        // frame with a gamer at index 2, that pad is claimed and newSesion is set.
                        for (byte i = 0; i < 4; i++)
                        {
                            if (i == mStartPressed)
                            {
                                if (Gamer.SignedInGamers[(PlayerIndex)i] != null)
                                {
                                    mAccion = enumAcciones.MenuPrincipal;
                                    // playerIndex has to be set before LoadAvatar, which reads the
                                    // signed-in gamer at that index.
                                    hStaticVars.playerIndex = (PlayerIndex)i;
                                    hPlayers.InitPlayers();
                                    hSaveGameManager.loadGame();
                                    newSesion = true;
                                    LoadAvatar(gameTime);
                                }
                                else
                                {
                                    mStartPressed = 5;
                                }
                            }
                            else if (hInput.GamePadStartJustPressed((PlayerIndex)i))
                            {
                                if (Gamer.SignedInGamers[(PlayerIndex)i] == null)
                                {
                                    Guide.ShowSignIn(1, false);
                                    mStartPressed = i;
                                }
                                else
                                {
                                    mAccion = enumAcciones.MenuPrincipal;
                                    hStaticVars.playerIndex = (PlayerIndex)i;
                                    hPlayers.InitPlayers();
                                    hSaveGameManager.loadGame();
                                    LoadAvatar(gameTime);
                                }
                            }
                        }

                        // The blink timer runs only in this waiting branch. When it runs out it is
                        // refilled with the other phase's length and visibility flips. Example:
                        // after about 47 frames of 16 ms the 750 ms visible phase ends and the
                        // prompt hides for 400 ms.
                        mTime -= gameTime.ElapsedGameTime.Milliseconds;
                        if (mTime <= 0)
                        {
                            if (mVisible)
                            {
                                mTime = HIDE;
                            }
                            else
                            {
                                mTime = VISIBLE;
                            }
                            mVisible = !mVisible;
                        }
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                DrawFondo();
                // The prompt is hidden while the save-device choice is pending and during the
                // blink's hidden phase. It is centred horizontally and sits 100 px below the
                // vertical centre; a 400x80 texture lands at (440, 420).
                if (hSaveGameManager.State != hSaveGameManager.enumState.NotSelected && mVisible)
                {
                    DrawTexture(hStaticVars.start, (1280 - hStaticVars.start.Width) / 2, (720 - hStaticVars.start.Height) / 2 + 100);
                }
                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            private void LoadAvatar(GameTime gameTime)
            {
                // Creates an avatar for the claimed gamer, with a random avatar as the fallback.
                bool avatarLoaded = TryToLoadUserAvatar();

                if (!avatarLoaded)
                {
                    LoadRandomAvatar();
                }
            }

            /// <summary>
            /// Disposes the old renderer first, then builds one from the gamer's own avatar when
            /// its description is valid and a random one otherwise. A gamer must be signed in at
            /// playerIndex.
            /// </summary>
            private bool TryToLoadUserAvatar()
            {
                UnloadAvatar();

                hStaticVars.avatarDescription = Gamer.SignedInGamers[hStaticVars.playerIndex].Avatar;

                if (hStaticVars.avatarDescription.IsValid)
                {
                    hStaticVars.avatarRenderer = new AvatarRenderer(hStaticVars.avatarDescription);
                }
                else
                {
                    LoadRandomAvatar();
                }
                return true;
            }

            /// <summary>
            /// Replaces any current renderer with one built from a freshly generated random
            /// description.
            /// </summary>
            private void LoadRandomAvatar()
            {
                UnloadAvatar();

                hStaticVars.avatarDescription = AvatarDescription.CreateRandom();
                hStaticVars.avatarRenderer = new AvatarRenderer(hStaticVars.avatarDescription);
            }

            /// <summary>
            /// Disposes and clears the shared renderer, so the previous avatar's resources are
            /// released before a new one is assigned.
            /// </summary>
            private void UnloadAvatar()
            {
                if (hStaticVars.avatarRenderer != null)
                {
                    hStaticVars.avatarRenderer.Dispose();
                    hStaticVars.avatarRenderer = null;
                }
            }

            public override enumAcciones accion()
            {
                return base.accion();
            }
        }

        /// <summary>
        /// Main menu with four entries that wrap from top to bottom. It also runs the trial
        /// purchase button and goes to the end-of-demo screen when hStaticVars.mEndDemo is set.
        /// </summary>
        private class cMenuPrincipal : cMenu
        {
            private enum enumSeleccionado
            {
                Play = 0,
                HelpOptions = 1,
                Scores = 2,
                Exit = 3
            }
            private enumSeleccionado mSeleccionado;
            public cMenuPrincipal(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                // This screen checks for a sign-out itself before anything else, skipping the
                // check while a purchase sign-in is under way, and compares directly against
                // hPlayers.Player.Name.
                if (!hStaticVars.purchasing && (Gamer.SignedInGamers[hStaticVars.playerIndex] == null || Gamer.SignedInGamers[hStaticVars.playerIndex].ToString() != hPlayers.Player.Name))
                {
                    mAccion = enumAcciones.PressStar;
                }
                else if (Active)
                {
                    if (!Game.Components.Contains(hStaticVars.mNiebla))
                    {
                        Game.Components.Add(hStaticVars.mNiebla);
                    }
                    // Input is ignored while the system guide is open, so presses made inside it
                    // do not move the menu.
                    if (!Guide.IsVisible)
                    {
                        // Priority: Y in trial mode starts Purchase; next, a pending purchase
                        // sign-in is finished once the guide has closed (marketplace if the gamer
                        // may buy, flag cleared either way); next, a pending end of demo; only
                        // then does navigation run.
                        if (hInput.GamePadYJustPressed(hStaticVars.playerIndex) && Guide.IsTrialMode)
                        {
                            Purchase(new Vector2(138, 218));
                        }
                        else if (hStaticVars.purchasing && !Guide.IsVisible)
                        {
                            if (Gamer.SignedInGamers[hStaticVars.playerIndex].Privileges.AllowPurchaseContent)
                            {
                                Guide.ShowMarketplace(hStaticVars.playerIndex);
                            }
                            hStaticVars.purchasing = false;
                        }
                        else if (hStaticVars.mEndDemo)
                        {
                            hStaticVars.mEndDemo = false;
                            mAccion = enumAcciones.EndDemo;
                        }
                        else
                        {
                            // Up from Play wraps to Exit and Down from Exit wraps to Play;
                            // otherwise the index moves by one. Example: Up on Scores (2) selects
                            // HelpOptions (1).
                            if (hInput.GamePadUpRepeat(hStaticVars.playerIndex, true))
                            {
                                if (mSeleccionado == enumSeleccionado.Play)
                                {
                                    mSeleccionado = enumSeleccionado.Exit;
                                }
                                else
                                {
                                    mSeleccionado = (enumSeleccionado)((int)(mSeleccionado) - 1);
                                }
                            }
                            else if (hInput.GamePadDownRepeat(hStaticVars.playerIndex, true))
                            {
                                if (mSeleccionado == enumSeleccionado.Exit)
                                {
                                    mSeleccionado = enumSeleccionado.Play;
                                }
                                else
                                {
                                    mSeleccionado = (enumSeleccionado)((int)(mSeleccionado) + 1);
                                }
                            }
                            if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                            {
                                switch (mSeleccionado)
                                {
                                    case enumSeleccionado.Play:                                        
                                        // When progress is still at the very start, the
                                        // continue-or-new screen is skipped: fog is removed,
                                        // counters are zeroed and play starts. Any other progress
                                        // opens MenuPlay so the player can choose.
                                        if (hStaticVars.stage == 1 && hStaticVars.level == 0 && hStaticVars.sublevel == 0)
                                        {
                                            Game.Components.Remove(hStaticVars.mNiebla);
                                            hStaticVars.stage = 1;
                                            hStaticVars.level = 0;
                                            hStaticVars.sublevel = 0;
                                            hStaticVars.mPerfects = 0;
                                            hStaticVars.mScore = 0;
                                            hStaticVars.mTime = 0;
                                            mAccion = enumAcciones.GamePlay;
                                        }
                                        else
                                        {
                                            mAccion = enumAcciones.MenuPlay;
                                            Accept();
                                        }
                                        break;
                                    case enumSeleccionado.HelpOptions:
                                        Accept();
                                        mAccion = enumAcciones.Options;
                                        break;
                                    case enumSeleccionado.Scores:
                                        Accept();
                                        mAccion = enumAcciones.Scores;
                                        break;
                                    case enumSeleccionado.Exit:
                                        Accept();
                                        // In trial mode, Exit leads to the end-of-demo purchase
                                        // screen instead of quitting.
                                        if (Guide.IsTrialMode)
                                        {
                                            mAccion = enumAcciones.EndDemo;
                                        }
                                        else
                                        {
                                            mAccion = enumAcciones.Salir;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                // Draws the background, then the menu panel centred and 120 px below centre, then
                // four buttons with the selected one tinted (192, 255, 0). Button rows are placed
                // from the panel height, 60 px apart. Example: a panel 400 high puts the rows at y
                // 320, 380, 440 and 500, and the trial purchase button at 560.
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                Color mEnableColor = new Color(255, 210, 0);
                Color mDisableColor;

                if (Active)
                {
                    mDisableColor = ColorText();
                }
                else
                {
                    mDisableColor = ColorShadow();
                }
                Color colorSolitaryCubeOff;
                Color colorSolitaryCubeOn;
                if (Active)
                {
                    colorSolitaryCubeOff = ColorText();
                    colorSolitaryCubeOn = new Color(255, 210, 0);
                }
                else
                {
                    colorSolitaryCubeOff = ColorShadow();
                    colorSolitaryCubeOn = ColorShadow();
                }
                DrawFondo();
                DrawTexture(hStaticVars.main, (1280 - hStaticVars.main.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 120);
                switch (mSeleccionado)
                {
                    case enumSeleccionado.Play:
                        DrawTexture(hStaticVars.buttonPlay, (1280 - hStaticVars.buttonPlay.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 160, hStaticVars.buttonPlay.Width, hStaticVars.buttonPlay.Height, new Color(192, 255, 0, 255));
                        DrawTexture(hStaticVars.buttonOptions, (1280 - hStaticVars.buttonOptions.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 220);
                        DrawTexture(hStaticVars.buttonScores, (1280 - hStaticVars.buttonScores.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 280);
                        DrawTexture(hStaticVars.buttonExit, (1280 - hStaticVars.buttonExit.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 340);
                        break;
                    case enumSeleccionado.HelpOptions:
                        DrawTexture(hStaticVars.buttonPlay, (1280 - hStaticVars.buttonPlay.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 160);
                        DrawTexture(hStaticVars.buttonOptions, (1280 - hStaticVars.buttonOptions.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 220, hStaticVars.buttonOptions.Width, hStaticVars.buttonOptions.Height, new Color(192, 255, 0, 255));
                        DrawTexture(hStaticVars.buttonScores, (1280 - hStaticVars.buttonScores.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 280);
                        DrawTexture(hStaticVars.buttonExit, (1280 - hStaticVars.buttonExit.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 340);
                        break;
                    case enumSeleccionado.Scores:
                        DrawTexture(hStaticVars.buttonPlay, (1280 - hStaticVars.buttonPlay.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 160);
                        DrawTexture(hStaticVars.buttonOptions, (1280 - hStaticVars.buttonOptions.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 220);
                        DrawTexture(hStaticVars.buttonScores, (1280 - hStaticVars.buttonScores.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 280, hStaticVars.buttonScores.Width, hStaticVars.buttonScores.Height, new Color(192, 255, 0, 255));
                        DrawTexture(hStaticVars.buttonExit, (1280 - hStaticVars.buttonExit.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 340);
                        break;
                    case enumSeleccionado.Exit:
                        DrawTexture(hStaticVars.buttonPlay, (1280 - hStaticVars.buttonPlay.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 160);
                        DrawTexture(hStaticVars.buttonOptions, (1280 - hStaticVars.buttonOptions.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 220);
                        DrawTexture(hStaticVars.buttonScores, (1280 - hStaticVars.buttonScores.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 280);
                        DrawTexture(hStaticVars.buttonExit, (1280 - hStaticVars.buttonExit.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 340, hStaticVars.buttonExit.Width, hStaticVars.buttonExit.Height, new Color(192, 255, 0, 255));
                        break;
                }
                if (Guide.IsTrialMode)
                {
                    DrawTexture(hStaticVars.buttonPurchase, (1280 - hStaticVars.buttonPurchase.Width) / 2, (720 - hStaticVars.main.Height) / 2 + 400);
                }
                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }
        /// <summary>
        /// Continue or new game choice, reached from the main menu when saved progress is past the
        /// very start.
        /// </summary>
        private class cMenuPlay : cMenu
        {
            private enum enumSeleccionado
            {
                Continue = 0,
                Newgame = 1
            }
            private enumSeleccionado mSeleccionado;
            public cMenuPlay(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                // Each visit starts on Continue.
                mSeleccionado = enumSeleccionado.Continue;
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                if (Active)
                {
                    if (!Game.Components.Contains(hStaticVars.mNiebla))
                    {
                        Game.Components.Add(hStaticVars.mNiebla);
                    }

                    if (!Guide.IsVisible)
                    {
                        // Two entries; Up and Down both wrap between them.
                        if (hInput.GamePadUpRepeat(hStaticVars.playerIndex, true))
                        {
                            if (mSeleccionado == enumSeleccionado.Continue)
                            {
                                mSeleccionado = enumSeleccionado.Newgame;
                            }
                            else
                            {
                                mSeleccionado = (enumSeleccionado)((int)(mSeleccionado) - 1);
                            }
                        }
                        else if (hInput.GamePadDownRepeat(hStaticVars.playerIndex, true))
                        {
                            if (mSeleccionado == enumSeleccionado.Newgame)
                            {
                                mSeleccionado = enumSeleccionado.Continue;
                            }
                            else
                            {
                                mSeleccionado = (enumSeleccionado)((int)(mSeleccionado) + 1);
                            }
                        }
                        if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                        {
                            // The fog is removed before play starts, and both entries end in
                            // GamePlay.
                            Game.Components.Remove(hStaticVars.mNiebla);
                            switch (mSeleccionado)
                            {
                                case enumSeleccionado.Newgame:
                                    // A new game zeroes score, perfects and time and goes back to
                                    // stage 1, level 0, sublevel 0.
                                    hStaticVars.mScore = 0;
                                    hStaticVars.stage = 1;
                                    hStaticVars.level = 0;
                                    hStaticVars.sublevel = 0;
                                    hStaticVars.mPerfects = 0;
                                    hStaticVars.mTime = 0;
                                    break;
                                case enumSeleccionado.Continue:
                                    // In trial mode, continuing from stage 4, sublevel 5 or later
                                    // restarts from the beginning instead of resuming.
                                    if (Guide.IsTrialMode && hStaticVars.stage == 4 && hStaticVars.sublevel >= 5)
                                    {
                                        hStaticVars.mScore = 0;
                                        hStaticVars.stage = 1;
                                        hStaticVars.level = 0;
                                        hStaticVars.sublevel = 0;
                                        hStaticVars.mPerfects = 0;
                                        hStaticVars.mTime = 0;
                                    }
                                    break;
                            }
                            mAccion = enumAcciones.GamePlay;
                        }
                        else if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                        {
                            // B or Back returns to the main menu without touching progress.
                            mAccion = enumAcciones.MenuPrincipal;
                        }
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                Color mEnableColor = new Color(230, 230, 230);
                Color mDisableColor;
                if (Active)
                {
                    mDisableColor = ColorText();
                }
                else
                {
                    mDisableColor = ColorShadow();
                }
                Color colorSolitaryCubeOff;
                Color colorSolitaryCubeOn;
                if (Active)
                {
                    colorSolitaryCubeOff = ColorText();
                    colorSolitaryCubeOn = new Color(255, 210, 0);
                }
                else
                {
                    colorSolitaryCubeOff = ColorShadow();
                    colorSolitaryCubeOn = ColorShadow();
                }

                DrawFondo();
                DrawTexture(hStaticVars.play, (1280 - hStaticVars.play.Width) / 2, (720 - hStaticVars.play.Height) / 2);

                // Marker rune, 20x20, placed 10 px inside the panel's left edge; its row is 75 px
                // below the panel top plus 30 px per entry. Example: Continue (0) is at +75 and
                // New game (1) at +105.
                DrawTexture(hStaticVars.transporterRune, (1280 - hStaticVars.play.Width) / 2 + 10, (720 - hStaticVars.play.Height) / 2+ 75 +30*(int)mSeleccionado, 20, 20);

                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }

        /// <summary>
        /// Options screen: music and sound volume, plus entries that lead to help and credits.
        /// Volume changes reach hSound at once, and leaving or confirming calls saveGame.
        /// </summary>
        private class cMenuOptions : cMenu
        {

            private enum enumSeleccionado
            {
                Music = 0,
                Sounds = 1,
                Help = 2,
                Credits = 3
            }
            private enumSeleccionado mSeleccionado = enumSeleccionado.Sounds;
            /// <summary>
            /// Volume levels drawn as ten bars; the arrow handling keeps them between 1 and 10.
            /// </summary>
            private byte mVolSound;
            private byte mVolMusic;
            public cMenuOptions(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                // The screen starts from the live volumes in hSound, with Music selected.
                mVolSound = hSound.volumeFX;
                mVolMusic = hSound.volumeMusic;
                mSeleccionado = enumSeleccionado.Music;
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                // This Update runs whether or not the game is active; only an open guide blocks
                // input.
                if (!Game.Components.Contains(hStaticVars.mNiebla))
                {
                    Game.Components.Add(hStaticVars.mNiebla);
                }

                if (!Guide.IsVisible)
                {
                    if (hInput.GamePadUpRepeat(hStaticVars.playerIndex, true))
                    {
                        if (mSeleccionado == enumSeleccionado.Music)
                        {
                            mSeleccionado = enumSeleccionado.Credits; 
                        }
                        else
                        {
                            mSeleccionado = (enumSeleccionado)((int)(mSeleccionado) - 1);
                        }
                    }
                    else if (hInput.GamePadDownRepeat(hStaticVars.playerIndex, true))
                    {
                        if (mSeleccionado == enumSeleccionado.Credits)
                        {
                            mSeleccionado = enumSeleccionado.Music; 
                        }
                        else
                        {
                            mSeleccionado = (enumSeleccionado)((int)(mSeleccionado) + 1);
                        }
                    }
                    // Right raises the selected volume by one, capped at 10, and passes it to
                    // hSound. On the Sounds row the accept sound plays, so the new level can be
                    // heard. Help and Credits ignore left and right.
                    if (hInput.GamePadRightRepeat(hStaticVars.playerIndex, true))
                    {
                        switch (mSeleccionado)
                        {
                            case enumSeleccionado.Sounds:
                                mVolSound++;
                                if (mVolSound > 10)
                                {
                                    mVolSound = 10;
                                }
                                hSound.volumeFX = mVolSound;
                                Accept();
                                break;
                            case enumSeleccionado.Music:
                                mVolMusic++;
                                if (mVolMusic > 10)
                                {
                                    mVolMusic = 10;
                                }
                                hSound.volumeMusic = mVolMusic;
                                break;
                        }
                    }
                    // Left lowers the selected volume by one, with a floor of 1. Example: music at
                    // 1 drops to 0 and is clamped back to 1, so it cannot be silenced from here.
                    if (hInput.GamePadLeftRepeat(hStaticVars.playerIndex, true))
                    {
                        switch (mSeleccionado)
                        {
                            case enumSeleccionado.Sounds:
                                mVolSound--;
                                if (mVolSound < 1)
                                {
                                    mVolSound = 1;
                                }
                                hSound.volumeFX = mVolSound;
                                Accept();
                                break;
                            case enumSeleccionado.Music:
                                mVolMusic--;
                                if (mVolMusic < 1)
                                {
                                    mVolMusic = 1;
                                }
                                hSound.volumeMusic = mVolMusic;
                                Move();
                                break;
                        }
                    }
                    // A or Start on Help or Credits switches screen; on either volume row nothing
                    // else happens. Every confirm calls saveGame and plays the accept sound.
                    if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || 
                        hInput.GamePadStartJustPressed(hStaticVars.playerIndex))
                    {
                        switch (mSeleccionado)
                        {
                            case enumSeleccionado.Help:
                                mAccion = enumAcciones.Help;
                                break;
                            case enumSeleccionado.Credits:
                                mAccion = enumAcciones.Credits;
                                break;
                            case enumSeleccionado.Music:
                                break;
                            case enumSeleccionado.Sounds:
                                break;
                        }
                        hSaveGameManager.saveGame();
                        Accept();
                    }
                    else if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                    {
                        // Leaving for the main menu also calls saveGame, so changes made on this
                        // screen go through it first.
                        mAccion = enumAcciones.MenuPrincipal;
                        hSaveGameManager.saveGame();
                        Back();
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                Color mEnableColor;
                if (Active)
                {
                    mEnableColor = ColorText();
                }
                else
                {
                    mEnableColor = ColorShadow();
                }

                DrawFondo();
                DrawTexture(hStaticVars.options, (1280 - hStaticVars.options.Width) / 2, (720 - hStaticVars.options.Height) / 2);

                DrawTexture(hStaticVars.transporterRune, (1280 - hStaticVars.options.Width) / 2 + 10, (720 - hStaticVars.options.Height) / 2 + 75 + 30 * (int)mSeleccionado, 20, 20);

                // Each volume row has ten 3x24 bars spaced 11 px apart from x 645; the first n use
                // the text colour and the rest dark grey. Music sits at +75 and Sounds at +105,
                // the same rows as their rune positions. Example: music at 4 lights bars at x 645,
                // 656, 667 and 678 and greys those from 689 to 744.
                for (int i = 0; i < mVolSound; i++)
                {
                    DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 105, 3, 24, mEnableColor);
                }
                for (int i = mVolSound; i < 10; i++)
                {
                    DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 105, 3, 24, new Color(64, 64, 64, 230));
                }
                for (int i = 0; i < mVolMusic; i++)
                {
                    DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 75, 3, 24, mEnableColor);
                }
                for (int i = mVolMusic; i < 10; i++)
                {
                    DrawTexture(hStaticVars.volume, 645 + i * 11, (720 - hStaticVars.options.Height) / 2 + 75, 3, 24, new Color(64, 64, 64, 230));
                }

                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }

        /// <summary>
        /// Credits screen: a single centred image; B or Back returns to Options.
        /// </summary>
        private class cMenuCredits : cMenu
        {
            public cMenuCredits(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                if (!Game.Components.Contains(hStaticVars.mNiebla))
                {
                    Game.Components.Add(hStaticVars.mNiebla);
                }

                if (!Guide.IsVisible)
                {
                    if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                    {
                        mAccion = enumAcciones.Options;
                        Back();
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                DrawFondo();
                DrawTexture(hStaticVars.credits, (1280 - hStaticVars.credits.Width) / 2, (720 - hStaticVars.credits.Height) / 2);

                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }

        /// <summary>
        /// Help screen with three pages that wrap: A or Right goes forward (3 to 1), Left goes back
        /// (1 to 3), and B or Back returns to Options.
        /// </summary>
        private class cMenuHelp : cMenu
        {
            int page;
            public cMenuHelp(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                // Every visit starts on page 1.
                page = 1;
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                if (!Game.Components.Contains(hStaticVars.mNiebla))
                {
                    Game.Components.Add(hStaticVars.mNiebla);
                }

                if (!Guide.IsVisible)
                {
                    if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                    {
                        mAccion = enumAcciones.Options;
                        Back();
                    }
                    else if (hInput.GamePadAJustPressed(hStaticVars.playerIndex) || hInput.GamePadRightJustPressed(hStaticVars.playerIndex))
                    {
                        page += 1;
                        if (page > 3)
                        {
                            page = 1;
                        }
                    }
                    else if (hInput.GamePadLeftJustPressed(hStaticVars.playerIndex))
                    {
                        page -= 1;
                        if (page < 1)
                        {
                            page = 3;
                        }
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                if (Active)
                {
                    ColorText();
                }
                else
                {
                    ColorShadow();
                }

                DrawFondo();
                // Update keeps page between 1 and 3, so exactly one page is drawn.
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
                // The back button sits 50 px in from help1's right edge and the next button 50 px
                // in from its left edge, both 70 px above help3's bottom edge.
                DrawTexture(hStaticVars.buttonBack, 1280 - (1280 - hStaticVars.help1.Width) / 2 - hStaticVars.buttonBack.Width-50, 720 - (720 - hStaticVars.help3.Height) / 2 - 70);
                DrawTexture(hStaticVars.buttonNext, (1280 - hStaticVars.help1.Width) / 2+50, 720 - (720 - hStaticVars.help3.Height) / 2 - 70);

                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }
        /// <summary>
        /// High score table with a local list (this pad's) and a global list of up to 50 entries
        /// each, shown ten rows at a time. X switches lists, Up and Down scroll by one, and
        /// shoulders or triggers jump to the top or the bottom.
        /// </summary>
        private class cMenuScores : cMenu
        {
            private int numScoresLocal;
            private int numScoresGlobal;
            /// <summary>
            /// Fixed buffers of 50; GetHighscores fills them, and its return value is used as the
            /// number of valid entries.
            /// </summary>
            private Highscore[] scoresLocal = new Highscore[50];
            private Highscore[] scoresGlobal = new Highscore[50];
            /// <summary>
            /// local picks the list to show; search makes Draw centre the global list on the
            /// player's entry.
            /// </summary>
            private bool local = true;
            private bool search = true;
            /// <summary>
            /// Index of the first row shown. Update moves it freely and Draw clamps it into range.
            /// </summary>
            private int startingScore;
            private SpriteFont mFont2;
            public cMenuScores(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                // Each visit opens on the global list centred on the player, with both lists
                // fetched fresh from hStaticVars.highscore.
                startingScore = 0;
                search = true;
                local = false;
                Game.Components.Remove(hStaticVars.mNiebla);
                numScoresLocal = hStaticVars.highscore.GetHighscores(scoresLocal, hStaticVars.playerIndex);
                numScoresGlobal = hStaticVars.highscore.GetHighscores(scoresGlobal);
            }
            protected override void LoadContent()
            {
                mFont2 = mContent.Load<SpriteFont>(@"Content/Menus/Fonts/System");
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                if (mFont2 != null)
                {
                    mFont2 = null;
                }
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {
                if (!Game.Components.Contains(hStaticVars.mNiebla))
                {
                    Game.Components.Add(hStaticVars.mNiebla);
                }

                if (!Guide.IsVisible)
                {
                    if (hInput.GamePadBJustPressed(hStaticVars.playerIndex) || hInput.GamePadBackJustPressed(hStaticVars.playerIndex))
                    {
                        mAccion = enumAcciones.MenuPrincipal;
                        Back();
                    }
                    else if (hInput.GamePadXJustPressed(hStaticVars.playerIndex))
                    {
                        // Switching lists goes back to the top and asks for the player's entry to
                        // be found again.
                        local = !local;
                        startingScore = 0;
                        search = true;
                        Accept();
                    }
                    else if (hInput.GamePadUpRepeat(hStaticVars.playerIndex, true))
                    {
                        // Scrolling clears search, which Draw would otherwise repeat every frame,
                        // pulling the view back to the player.
                        startingScore--;
                        search = false;
                        Move();
                    }
                    else if (hInput.GamePadDownRepeat(hStaticVars.playerIndex, true))
                    {
                        startingScore++;
                        search = false;
                        Move();
                    }
                    else if (hInput.GamePadLeftShoulderJustPressed(hStaticVars.playerIndex) || hInput.GamePadLeftTriggerJustPressed(hStaticVars.playerIndex))
                    {
                        startingScore = 0;
                        search = false;
                    }
                    else if (hInput.GamePadRightShoulderJustPressed(hStaticVars.playerIndex) || hInput.GamePadRightTriggerJustPressed(hStaticVars.playerIndex))
                    {
                        // 50 is beyond any valid start; Draw clamps it to the last full page.
                        startingScore = 50;
                        search = false;
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // The player's own entries are picked out by the name of the player who claimed the game.
                string gamertag = hPlayers.Player.Name;
                int numToGo = 0;
                Color mEnableColor;
                Color mEnableColor2;
                if (Active)
                {
                    mEnableColor = ColorText();
                }
                else
                {
                    mEnableColor = ColorShadow();
                }
                if (Active)
                {
                    mEnableColor2 = new Color(255, 210, 0);
                }
                else
                {
                    mEnableColor2 = ColorShadow();
                }
                DrawFondo();
                DrawTexture(hStaticVars.scores, (1280 - hStaticVars.scores.Width) / 2, (720 - hStaticVars.scores.Height) / 2);

                if (local)
                {
                    if (numScoresLocal > 0)
                    {
                        // Clamps the window: start at most count minus 10 and at least 0, end at
                        // start plus 10 or count. Example: 23 entries with a start of 50 gives
                        // start 13 and ranks 14 to 23; 7 entries gives 7 minus 10 = -3, clamped to
                        // 0, so all seven show.
                        if (startingScore > numScoresLocal - 10) { startingScore = numScoresLocal - 10; }
                        if (startingScore < 0) { startingScore = 0; }

                        numToGo = startingScore + 10;
                        if (numToGo > numScoresLocal) { numToGo = numScoresLocal; }

                        for (int x = startingScore; x < numToGo; x++)
                        {
                            // Rows are 24 px apart, starting 70 px below the panel top. The rank
                            // is index plus 1, the name sits 50 px in, and the score is
                            // right-aligned 30 px inside the panel's right edge using its measured
                            // width.
                            DrawText(mFont, (x + 1).ToString() + ".", (1280 - hStaticVars.scores.Width) / 2 + 20, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor);
                            DrawText(mFont, scoresLocal[x].Gamer, (1280 - hStaticVars.scores.Width) / 2 + 50, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor);
                            DrawText(mFont, scoresLocal[x].Score.ToString(), 1280 - (1280 - hStaticVars.scores.Width) / 2 - 30 - (int)mFont.MeasureString(scoresLocal[x].Score.ToString()).X, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor);
                        }
                    }
                    else
                    {
                        DrawText(mFont, "No scores to show", (1280 - hStaticVars.scores.Width) / 2 + 20, (720 - hStaticVars.scores.Height) / 2 + 70, mEnableColor);
                    }
                }
                else
                {
                    if (numScoresGlobal > 0)
                    {
                        // Finds the first global entry with the player's name and starts five rows
                        // earlier, so it lands mid-page. When the name is absent, startingScore
                        // stays -1, becomes -6 and clamps to 0. Example: a find at index 12 gives
                        // start 7, showing ranks 8 to 17 with the player on the sixth row.
                        if (search)
                        {
                            startingScore = -1;
                            for (int i = 0; i < numScoresGlobal; i++)
                            {
                                if (startingScore < 0 && gamertag == scoresGlobal[i].Gamer)
                                {
                                    startingScore = i;
                                }
                            }
                            startingScore -= 5;
                        }
                       
                        if (startingScore > numScoresGlobal - 10) { startingScore = numScoresGlobal - 10; }
                        if (startingScore < 0) { startingScore = 0; }

                        numToGo = startingScore + 10;
                        if (numToGo > numScoresGlobal) { numToGo = numScoresGlobal; }

                        for (int x = startingScore; x < numToGo; x++)
                        {
                            if (gamertag == scoresGlobal[x].Gamer)  // highlight the player's score
                            {
                                DrawText(mFont, (x + 1).ToString() + ".", (1280 - hStaticVars.scores.Width) / 2 + 20, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor2);
                                DrawText(mFont, scoresGlobal[x].Gamer, (1280 - hStaticVars.scores.Width) / 2 + 50, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor2);
                                DrawText(mFont, scoresGlobal[x].Score.ToString(), 1280 - (1280 - hStaticVars.scores.Width) / 2 - 30 - (int)mFont.MeasureString(scoresGlobal[x].Score.ToString()).X, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor2);
                            }
                            else
                            {
                                DrawText(mFont, (x + 1).ToString() + ".", (1280 - hStaticVars.scores.Width) / 2 + 20, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor);
                                DrawText(mFont, scoresGlobal[x].Gamer, (1280 - hStaticVars.scores.Width) / 2 + 50, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor);
                                DrawText(mFont, scoresGlobal[x].Score.ToString(), 1280 - (1280 - hStaticVars.scores.Width) / 2 - 30 - (int)mFont.MeasureString(scoresGlobal[x].Score.ToString()).X, (720 - hStaticVars.scores.Height) / 2 + 70 + 24 * (x - startingScore), mEnableColor);
                            }
                        }
                    }
                    else
                    {
                        // A zero count draws only this line in place of the table.
                        DrawText(mFont, "No scores to show", (1280 - hStaticVars.scores.Width) / 2 + 20, (720 - hStaticVars.scores.Height) / 2 + 70, mEnableColor);
                    }
                }

                mSpriteBatch.End();
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }

        /// <summary>
        /// End-of-demo screen for trial mode, showing the purchase window: Y buys, A quits and B
        /// returns to the main menu. It also returns to the main menu by itself once the game is no
        /// longer in trial mode.
        /// </summary>
        private class cMenuEndDemo : cMenu
        {
            public cMenuEndDemo(Game game)
                : base(game, @"Content/Menus/Fonts/System", false)
            { }
            public override void Init()
            {
                Game.Components.Remove(hStaticVars.mNiebla);
            }
            protected override void LoadContent()
            {
                base.LoadContent();
            }
            protected override void UnloadContent()
            {
                base.UnloadContent();
            }
            public override void Update(GameTime gameTime)
            {

                if (!Game.Components.Contains(hStaticVars.mNiebla))
                {
                    Game.Components.Add(hStaticVars.mNiebla);
                }
                // Once trial mode ends, this screen leaves on its own.
                if (!Guide.IsTrialMode)
                {
                    mAccion = enumAcciones.MenuPrincipal;
                }
                else if (!Guide.IsVisible)
                {
                    if (hInput.GamePadYJustPressed(hStaticVars.playerIndex) && Guide.IsTrialMode)
                    {
                        Purchase(new Vector2(138, 218));
                    }
                    else if (hStaticVars.purchasing && !Guide.IsVisible)
                    {
                        if (Gamer.SignedInGamers[hStaticVars.playerIndex].Privileges.AllowPurchaseContent)
                        {
                            Guide.ShowMarketplace(hStaticVars.playerIndex);
                        }
                        hStaticVars.purchasing = false;
                    }
                    else if (hInput.GamePadAJustPressed(hStaticVars.playerIndex))
                    {
                        mAccion = enumAcciones.Salir;
                    }
                    else if (hInput.GamePadBJustPressed(hStaticVars.playerIndex))
                    {
                        mAccion = enumAcciones.MenuPrincipal;
                    }
                }
                base.Update(gameTime);
            }
            public override void Draw(GameTime gameTime)
            {
                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                Color mEnableColor2;
                if (Active)
                {
                    mEnableColor2 = ColorText();
                }
                else
                {
                    mEnableColor2 = ColorShadow();
                }
                DrawFondo();
                // Draws only the background and the centred purchase window.
                DrawTexture(hStaticVars.purchaseWindow, (1280 - hStaticVars.purchaseWindow.Width) / 2, (720 - hStaticVars.purchaseWindow.Height) / 2);
                mSpriteBatch.End(); 
                base.Draw(gameTime);
            }
            public override enumAcciones accion()
            {
                return base.accion();
            }
        }
        #endregion
    }
}
