using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using DPSF;
using DPSF.ParticleSystems;
using CustomAvatarAnimation;
using Helpers;

namespace AvatarQuest
{
    /// <summary>
    /// The game: creates the helpers and the menus, loads the shared textures and hands the
    /// screen over between the menus and the gameplay.
    /// </summary>
    public class Avatarquest : Game
    {
        GraphicsDeviceManager graphics;
        cMenus mMenus;

        public Avatarquest()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            hStaticVars.Game = this;
        }

        /// <summary>
        /// The textures go first: the first screen copies the menu background when it loads.
        /// </summary>
        protected override void Initialize()
        {
            LoadTextures();
            //sin partida guardada se empieza en el stage 1
            hStaticVars.stage = 1;

            //efectos de cada stage, los añaden y quitan los menus y el gameplay
            hStaticVars.mBeach = new AnimatedSpriteParticleSystem(this);
            hStaticVars.mBeach.AutoInitialize(GraphicsDevice, Content);
            hStaticVars.mRain = new cRain(this);
            hStaticVars.mRain.AutoInitialize(GraphicsDevice, Content);
            hStaticVars.mSnow = new cSnow(this);
            hStaticVars.mSnow.AutoInitialize(GraphicsDevice, Content);
            hStaticVars.mNiebla = new cNiebla(this);
            hStaticVars.mNiebla.AutoInitialize(GraphicsDevice, Content);

            //animaciones del avatar
            hStaticVars.idleAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            hStaticVars.idleAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            hStaticVars.idleAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            hStaticVars.idleAnimations[3] = new AvatarAnimation(AvatarAnimationPreset.Stand3);
            CustomAvatarAnimationData walk = Content.Load<CustomAvatarAnimationData>(@"Content/Avatar/Walk");
            CustomAvatarAnimationData jump = Content.Load<CustomAvatarAnimationData>(@"Content/Avatar/Jump");
            hStaticVars.customAnimations[0] = new CustomAvatarAnimationPlayer(walk.Name, walk.Length);
            hStaticVars.customAnimations[1] = new CustomAvatarAnimationPlayer(jump.Name, jump.Length);
            hStaticVars.customExpression = new AvatarExpression();

            // The input is read before the screens; the save message is drawn above them.
            Components.Add(new hInput(this));
            Components.Add(new hSound(this));
            Components.Add(new hVibration(this));
            hSaveGameManager saveGameManager = new hSaveGameManager(this);
            saveGameManager.DrawOrder = 1;
            Components.Add(saveGameManager);
            mMenus = new cMenus(this, Components);
            Components.Add(mMenus);

            base.Initialize();
        }

        private void LoadTextures()
        {
            hStaticVars.blueRune = Content.Load<Texture2D>(@"Content/Gameplay/runes/blue");
            hStaticVars.redRune = Content.Load<Texture2D>(@"Content/Gameplay/runes/red");
            hStaticVars.yellowRune = Content.Load<Texture2D>(@"Content/Gameplay/runes/yellow");
            hStaticVars.greenRune = Content.Load<Texture2D>(@"Content/Gameplay/runes/green");
            hStaticVars.rainbowRune = Content.Load<Texture2D>(@"Content/Gameplay/runes/rainbow");
            hStaticVars.transporterRune = Content.Load<Texture2D>(@"Content/Gameplay/runes/transporter");
            hStaticVars.blueRune2 = Content.Load<Texture2D>(@"Content/Gameplay/runes/blue2");
            hStaticVars.redRune2 = Content.Load<Texture2D>(@"Content/Gameplay/runes/red2");
            hStaticVars.yellowRune2 = Content.Load<Texture2D>(@"Content/Gameplay/runes/yellow2");
            hStaticVars.greenRune2 = Content.Load<Texture2D>(@"Content/Gameplay/runes/green2");
            hStaticVars.rainbowRune2 = Content.Load<Texture2D>(@"Content/Gameplay/runes/rainbow2");
            hStaticVars.transporterRune2 = Content.Load<Texture2D>(@"Content/Gameplay/runes/transporter2");

            hStaticVars.mTimeBonus = new Texture2D[2];
            hStaticVars.mTimeBonus[0] = Content.Load<Texture2D>(@"Content/Gameplay/timeBonus1");
            hStaticVars.mTimeBonus[1] = Content.Load<Texture2D>(@"Content/Gameplay/timeBonus2");
            hStaticVars.mMissed = new Texture2D[3];
            hStaticVars.mMissed[0] = Content.Load<Texture2D>(@"Content/Gameplay/missed1");
            hStaticVars.mMissed[1] = Content.Load<Texture2D>(@"Content/Gameplay/missed2");
            hStaticVars.mMissed[2] = Content.Load<Texture2D>(@"Content/Gameplay/missed3");
            hStaticVars.mLevelCompleted = Content.Load<Texture2D>(@"Content/Gameplay/levelCompleted");
            hStaticVars.mInterface = Content.Load<Texture2D>(@"Content/Gameplay/interface");
            hStaticVars.gameover = Content.Load<Texture2D>(@"Content/Gameplay/gameover");
            hStaticVars.pause = Content.Load<Texture2D>(@"Content/Gameplay/pause");
            hStaticVars.help1ingame = Content.Load<Texture2D>(@"Content/Gameplay/help1ingame");
            hStaticVars.help2ingame = Content.Load<Texture2D>(@"Content/Gameplay/help2ingame");
            hStaticVars.help3ingame = Content.Load<Texture2D>(@"Content/Gameplay/help3ingame");

            hStaticVars.mMenuBackground = Content.Load<Texture2D>(@"Content/Menus/Textures/background");
            hStaticVars.main = Content.Load<Texture2D>(@"Content/Menus/Textures/main");
            hStaticVars.start = Content.Load<Texture2D>(@"Content/Menus/Textures/start");
            hStaticVars.play = Content.Load<Texture2D>(@"Content/Menus/Textures/play");
            hStaticVars.options = Content.Load<Texture2D>(@"Content/Menus/Textures/options");
            hStaticVars.help1 = Content.Load<Texture2D>(@"Content/Menus/Textures/help1");
            hStaticVars.help2 = Content.Load<Texture2D>(@"Content/Menus/Textures/help2");
            hStaticVars.help3 = Content.Load<Texture2D>(@"Content/Menus/Textures/help3");
            hStaticVars.credits = Content.Load<Texture2D>(@"Content/Menus/Textures/credits");
            hStaticVars.volume = Content.Load<Texture2D>(@"Content/Menus/Textures/volume");
            hStaticVars.dot = Content.Load<Texture2D>(@"Content/Menus/Textures/dot");
            hStaticVars.scores = Content.Load<Texture2D>(@"Content/Menus/Textures/scores");
            hStaticVars.trial = Content.Load<Texture2D>(@"Content/Menus/Textures/trial");
            hStaticVars.purchaseWindow = Content.Load<Texture2D>(@"Content/Menus/Textures/purchaseWindow");
            hStaticVars.buttonBack = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonBack");
            hStaticVars.buttonContinue = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonContinue");
            hStaticVars.buttonNext = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonNext");
            hStaticVars.buttonSkip = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonSkip");
            hStaticVars.buttonPlay = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonPlay");
            hStaticVars.buttonOptions = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonOptions");
            hStaticVars.buttonScores = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonScores");
            hStaticVars.buttonExit = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonExit");
            hStaticVars.buttonPurchase = Content.Load<Texture2D>(@"Content/Menus/Textures/buttonPurchase");
        }

        /// <summary>
        /// Hands the screen from the menus to the gameplay and back, and quits on Salir.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (Components.Contains(mMenus))
            {
                if (mMenus.accion() == enumAcciones.GamePlay)
                {
                    // Los menus salen con su niebla
                    Components.Remove(mMenus);
                    Components.Remove(hStaticVars.mNiebla);
                    Components.Add(hStaticVars.gamePlay);
                }
                else if (mMenus.accion() == enumAcciones.Salir)
                {
                    Exit();
                }
            }
            else if (hStaticVars.gamePlay.state() == cGameplay.EnumGamePlay.MENU)
            {
                // La partida sale con lo que dejó: runas, personaje, efectos
                foreach (IGameComponent component in new List<IGameComponent>(Components))
                {
                    if ((component is hRender && !(component is hSaveGameManager)) || component is DefaultPointSpriteParticleSystem)
                    {
                        Components.Remove(component);
                    }
                }
                hStaticVars.gamePlay = new cGameplay(this);
                mMenus.mainMenu();
                mMenus.Reset();
                Components.Add(mMenus);
            }
            base.Update(gameTime);
        }
    }
}
