/*
 * Drives the game's menus end to end through the Play harness. Each test starts a fresh game and
 * moves it frame by frame with typed input lines. It then checks what the last frame drew, what
 * the game wrote to the console (sounds, volumes, guide calls) and the static state in
 * hStaticVars, hPlayers, hSound and hSaveGameManager. The tests cover the splash, press-start with
 * sign-in, the main menu, the trial purchase flow, and the play, options, help, credits and scores
 * screens. Guide.SimulateTrialMode is static, so a test that turns it off sets it back to true in
 * finally, because the other tests expect trial mode.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Helpers;
using Xunit;

namespace AvatarQuest.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The draw log appends this fragment to the button under the cursor, so joining it to a
        /// button's name, position and size tells which entry is selected.
        /// </summary>
        const string Selected = "tint 192,255,0,255";

        [Fact]
        public void Start_SplashThenVideoThenPressStartWithMusic()
        {
            using (Play play = new Play())
            {
                // Forty frames in, the splash particle system is still drawn, and Until then
                // allows up to 300 frames for the logo video to take over.
                play.Frames(40);
                Assert.True(play.Drawn("particles DPSFSplashScreenParticleSystem"));
                play.Until(() => play.Drawn("texture video Content/logo"), 300);
                // No highscore component exists before press-start; the checks after ToPressStart
                // show it is created and added to Game.Components by then.
                Assert.Null(hStaticVars.highscore);

                play.ToPressStart();
                Assert.Contains("sound Music4", play.Output);
                Assert.Contains(hStaticVars.highscore, play.Game.Components);
                Assert.NotNull(hStaticVars.gamePlay);
            }
        }

        [Fact]
        public void Start_AOrStartSkipsTheSplash()
        {
            using (Play play = new Play())
            {
                play.Frames(40);
                // Start pressed during the splash, at the same frame count where the particles
                // were seen, brings up the logo video one frame after the input's own two frames.
                play.Input("Start");
                play.Frames(1);
                Assert.True(play.Drawn("texture video Content/logo"));
            }
        }

        [Fact]
        public void PressStart_GuideOpensThenStartMakesThePlayerAndLoadsTheSave()
        {
            using (Play play = new Play())
            {
                // Ann's save exists before she signs in; its level 1 differs from the 0 the Play
                // constructor sets, so the asserts after Start prove the file was read.
                Directory.CreateDirectory(Path.GetDirectoryName(play.SaveFile("Ann")));
                File.WriteAllText(play.SaveFile("Ann"), "<cGameData><volumeMusic>5</volumeMusic><volumeFX>10</volumeFX><stage>1</stage><level>1</level><sublevel>1</sublevel></cGameData>");
                play.ToPressStart();
                // With nobody signed in, reaching press-start opens the guide for sign-in.
                Assert.True(Guide.IsVisible);
                Assert.Contains("guide: sign in", play.Output);

                play.Input("signin Ann");
                Assert.False(Guide.IsVisible);
                // El aviso parpadea: 750 ms visible, 400 ms oculto
                play.Frames(46);
                // The two checks fall first in the hidden phase and then in the next visible phase
                // of the blink.
                Assert.False(play.Drawn("Content/Menus/Textures/start "));
                play.Frames(25);
                Assert.True(play.Drawn("Content/Menus/Textures/start "));

                // Start makes the player from the signed-in gamer and loads that gamer's save
                // before the main menu appears.
                play.Input("Start");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/main "));
                Assert.Equal("Ann", hPlayers.Player.Name);
                Assert.Equal(5, hSound.volumeMusic);
                Assert.Equal(1, hStaticVars.level);
                Assert.NotNull(hStaticVars.avatarRenderer);
            }
        }

        [Fact]
        public void PressStart_StartOnAControllerNobodyUsesSignsInThere()
        {
            using (Play play = new Play())
            {
                // Ann signs in on controller one, but Start comes from controller two (the "2:"
                // prefix), which opens the guide again; signing Bob in there makes controller two
                // the player's.
                play.ToPressStart();
                play.Input("signin Ann");
                play.Input("2:Start");
                Assert.True(Guide.IsVisible);
                play.Input("2:signin Bob");
                play.Frames(2);
                Assert.Equal(PlayerIndex.Two, hStaticVars.playerIndex);
                Assert.Equal("Bob", hPlayers.Player.Name);
                Assert.True(play.Drawn("Content/Menus/Textures/main "));
            }
        }

        [Fact]
        public void PressStart_NoStorageGoesOnWithStorageLocked()
        {
            // An empty storage string gives no storage device, so the main menu is reached with no
            // device selected and saving locked.
            using (Play play = new Play(""))
            {
                play.ToMainMenu();
                Assert.Equal(hSaveGameManager.enumState.NotSelected, hSaveGameManager.State);
                Assert.True(hSaveGameManager.lockMemory);
                // With the lock on, saveGame must not create a Storage folder beside the test
                // binaries.
                hSaveGameManager.saveGame();
                Assert.False(Directory.Exists(Path.Combine(System.AppContext.BaseDirectory, "Storage")));
            }
        }

        [Fact]
        public void MainMenu_CursorWrapsAndRepeatsWhileHeld()
        {
            using (Play play = new Play())
            {
                // The cursor starts on Play, so Up wraps to Exit, the last of four entries spaced
                // 60 pixels apart (280, 340, 400, 460).
                play.ToMainMenu();
                play.Input("Up");
                Assert.True(play.Drawn("buttonExit 540,460 200x48 " + Selected));

                // Abajo mantenido: Play al pulsar, luego repite tras 400 ms cada 100 ms
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, Buttons.DPadDown));
                // With Down held, the first frame moves at once from Exit round to Play; 25 more
                // frames pass the repeat delay and reach Options, and 7 more give one repeat step
                // to Scores.
                play.Frames(1);
                Assert.True(play.Drawn("buttonPlay 540,280 200x48 " + Selected));
                play.Frames(25);
                Assert.True(play.Drawn("buttonOptions 540,340 200x48 " + Selected));
                play.Frames(7);
                Assert.True(play.Drawn("buttonScores 540,400 200x48 " + Selected));
                // Releases the pad so the held button does not carry into later input.
                GamePad.SetState(PlayerIndex.One, new GamePadState(true));
            }
        }

        [Fact]
        public void MainMenu_TrialBadgeAndYBuysAfterResettingTheProgress()
        {
            using (Play play = new Play())
            {
                // In trial mode the main menu draws the trial badge and a purchase button.
                play.ToMainMenu();
                Assert.True(play.Drawn("Content/Menus/Textures/trial 585,305"));
                Assert.True(play.Drawn("Content/Menus/Textures/buttonPurchase "));
                // Progress is set by hand so the reset done before buying can be seen.
                hStaticVars.stage = 3;
                hStaticVars.mScore = 900;

                // Y resets stage to 1 and score to 0, saves Ann's file and opens the marketplace,
                // which the console reports as not purchased; cancelling leaves trial mode on.
                play.Input("Y");
                Assert.Equal(1, hStaticVars.stage);
                Assert.Equal(0, hStaticVars.mScore);
                Assert.True(File.Exists(play.SaveFile("Ann")));
                Assert.Contains("guide: marketplace, not purchased", play.Output);
                play.Input("cancel");
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void MainMenu_ExitOpensTheEndOfDemoInTrialAndQuitsOtherwise()
        {
            using (Play play = new Play())
            {
                // Exiting is hooked before the menus are reached so any exit request during the
                // test is recorded.
                bool exited = false;
                play.Game.Exiting += (sender, e) => exited = true;
                play.ToMainMenu();
                // Up wraps to Exit; A there in trial mode opens the end-of-demo purchase window
                // instead of quitting.
                play.Input("Up");
                play.Input("A");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/purchaseWindow "));
                Assert.False(exited);

                // B closes the window; with trial mode then off, the same A on Exit quits, and
                // finally turns trial mode back on for later tests.
                play.Input("B");
                play.Frames(2);
                Guide.SimulateTrialMode = false;
                try
                {
                    // el cursor sigue en Exit
                    play.Input("A");
                    play.Frames(2);
                    Assert.True(exited);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }

        [Fact]
        public void EndOfDemo_YBuysAQuitsBGoesBackAndLeavesOnceBought()
        {
            using (Play play = new Play())
            {
                bool exited = false;
                play.Game.Exiting += (sender, e) => exited = true;
                // Exit opens the end-of-demo window, where Y goes to the marketplace; after
                // cancel, B returns to the main menu.
                play.ToMainMenu();
                play.Input("Up");
                play.Input("A");
                play.Frames(2);
                play.Input("Y");
                Assert.Contains("guide: marketplace, not purchased", play.Output);
                play.Input("cancel");
                play.Input("B");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/main "));

                // Exit opens the window again; with trial off for three frames, the window closes
                // by itself and the main menu shows, as after a purchase.
                play.Input("A");
                play.Frames(2);
                Guide.SimulateTrialMode = false;
                try
                {
                    play.Frames(3);
                    Assert.True(play.Drawn("Content/Menus/Textures/main "));
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
                // Back in trial mode, A on Exit opens the window again and A there quits the game.
                play.Input("A");
                play.Frames(2);
                play.Input("A");
                play.Frames(2);
                Assert.True(exited);
            }
        }

        [Fact]
        public void MenuPlay_ContinueKeepsTheProgress()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // Level 1 counts as progress, so StartPlaying goes through the play menu and
                // continues; the level it opens has two transporter runes.
                hStaticVars.level = 1;
                play.StartPlaying();
                Assert.Equal(2, play.Runes.Cast<cRune>().Count(r => r.getType() == hStaticVars.EnumRuneType.TRANSPORTER));
                // La música del menú para antes de la de la playa
                Assert.Contains("stop Music4\nsound Music1", play.Output);
            }
        }

        [Fact]
        public void MenuPlay_NewGameAndALateTrialContinueStartOver()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // With progress set, A opens the play menu; B closes it and A opens it again. Down
                // then A chooses a new game, which starts the tutorial on a 3 by 3 grid and puts
                // level back to 0.
                hStaticVars.stage = 2;
                hStaticVars.level = 1;
                play.Input("A");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/play "));
                play.Input("B");
                play.Frames(2);
                play.Input("A");
                play.Frames(2);
                play.Input("Down");
                play.Input("A");
                play.Until(() => play.Game.Components.Contains(hStaticVars.gamePlay) && play.State == cGameplay.EnumGamePlay.TUTORIAL);
                Assert.Equal(3, play.Runes.GetLength(0));
                Assert.Equal(0, hStaticVars.level);

                // A leaves the tutorial as in StartPlaying, and Start, Up, A then lead back to the
                // main menu.
                play.Input("A");
                play.Input("Start");
                play.Input("Up");
                play.Input("A");
                play.Until(() => play.Drawn("Content/Menus/Textures/main "));
                // Stage 4 is past what trial mode lets Continue keep, so continuing starts over at
                // stage 1 on the 3 by 3 grid.
                hStaticVars.stage = 4;
                hStaticVars.level = 1;
                hStaticVars.sublevel = 5;
                play.StartPlaying();
                Assert.Equal(3, play.Runes.GetLength(0));
                Assert.Equal(1, hStaticVars.stage);
            }
        }

        [Fact]
        public void Options_VolumesTakeEffectAtOnceAndAreSaved()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // Down moves to Options, and each Left lowers a volume one step, applied at once
                // as the console shows: music going from 10 to 9 is heard as 0.89, and effects
                // going from 10 to 8 as 0.78.
                play.Input("Down");
                play.Input("A");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/options "));
                play.Input("Left");
                Assert.Contains("volume Music 0.89", play.Output);
                play.Input("Down");
                play.Input("Left");
                play.Input("Left");
                Assert.Contains("volume Default 0.78", play.Output);
                // 9 + 8 marcas encendidas
                Assert.Equal(17, play.Count("3x24 tint 230,230,230,255"));

                // Leaving options with B writes both levels, 9 and 8, to Ann's save.
                play.Input("B");
                string save = File.ReadAllText(play.SaveFile("Ann"));
                Assert.Contains("<volumeMusic>9</volumeMusic>", save);
                Assert.Contains("<volumeFX>8</volumeFX>", save);
            }
        }

        [Fact]
        public void Sound_MusicLevelOneStopsTheMusicAndTwoPlaysItAgain()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // Nine Lefts take music from 10 down to 1, the lowest level, which stops Music4
                // and sets its volume to 0.
                play.Input("Down");
                play.Input("A");
                for (int i = 0; i < 9; i++)
                    play.Input("Left");
                Assert.Contains("stop Music4", play.Output);
                Assert.Contains("volume Music 0", play.Output);
                // Output is cumulative, so only the text after this length is checked: one Right
                // to level 2 restarts Music4 at 0.11.
                int stopped = play.Output.Length;
                play.Input("Right");
                Assert.Contains("sound Music4", play.Output.Substring(stopped));
                Assert.Contains("volume Music 0.11", play.Output.Substring(stopped));
            }
        }

        [Fact]
        public void Help_ThreePagesInALoopAndCredits()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // Inside options, Down, Down, A opens the help pages.
                play.Input("Down");
                play.Input("A");
                play.Input("Down");
                play.Input("Down");
                play.Input("A");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/help1 "));
                // A mantenido pasa una sola página
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, Buttons.A));
                play.Frames(10);
                GamePad.SetState(PlayerIndex.One, new GamePadState(true));
                play.Frames(1);
                Assert.True(play.Drawn("Content/Menus/Textures/help2 "));
                // Right moves on to help3 and A wraps from help3 back to help1; Left from help1
                // wraps to help3.
                play.Input("Right");
                play.Input("A");
                Assert.True(play.Drawn("Content/Menus/Textures/help1 "));
                play.Input("Left");
                Assert.True(play.Drawn("Content/Menus/Textures/help3 "));

                // B returns to options, where Up from Help reaches Credits; B from credits goes
                // back to options, not to the main menu.
                play.Input("B");
                play.Frames(2);
                play.Input("Up");
                play.Input("A");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/credits "));
                play.Input("B");
                play.Frames(2);
                Assert.True(play.Drawn("Content/Menus/Textures/options "));
            }
        }

        [Fact]
        public void Scores_TablesSwitchScrollJumpAndHighlightTheGamer()
        {
            using (Play play = new Play())
            {
                // Each line of Highscores.txt holds a tab-separated score and name: P1 to P28
                // score 990 down to 720 in steps of 10, plus two lines for Ann at 855 and 700.
                Directory.CreateDirectory(Path.Combine(play.Storage, "Avatar Quest"));
                File.WriteAllLines(Path.Combine(play.Storage, "Avatar Quest", "Highscores.txt"),
                    Enumerable.Range(1, 28).Select(i => (1000 - i * 10) + "\tP" + i).Concat(new[] { "855\tAnn", "700\tAnn" }));
                play.ToMainMenu();
                play.Input("Down");
                play.Input("Down");
                play.Input("A");
                play.Frames(2);
                // global, centrada en Ann (puesto 15)
                Assert.True(play.Drawn("text \"Ann\" Content/Menus/Fonts/System 390,370 tint 255,210,0,255"));
                Assert.True(play.Drawn("text \"10.\""));
                Assert.False(play.Drawn("text \"9.\""));

                // X switches to a table of this gamer's scores only, with both Ann lines, 855
                // among them, and no P1.
                play.Input("X");
                Assert.Equal(2, play.Count("text \"Ann\""));
                Assert.True(play.Drawn("text \"855\""));
                Assert.False(play.Drawn("text \"P1\""));

                // X returns to the global table; Down brings row 20 in and drops row 10, RB jumps
                // to the end where row 30 is Ann's 700, and LT jumps back to the top. The quote in
                // each fragment keeps "1." from matching "11.".
                play.Input("X");
                play.Input("Down");
                Assert.True(play.Drawn("text \"20.\""));
                Assert.False(play.Drawn("text \"10.\""));
                play.Input("RB");
                Assert.True(play.Drawn("text \"30.\""));
                play.Input("LT");
                Assert.True(play.Drawn("text \"1.\""));
                Assert.False(play.Drawn("text \"11.\""));
            }
        }

        [Fact]
        public void Scores_NoScoresToShow()
        {
            using (Play play = new Play())
            {
                // With no Highscores.txt in storage, the scores screen shows the empty message in
                // both tables.
                play.ToMainMenu();
                play.Input("Down");
                play.Input("Down");
                play.Input("A");
                play.Frames(2);
                Assert.True(play.Drawn("text \"No scores to show\""));
                play.Input("X");
                Assert.True(play.Drawn("text \"No scores to show\""));
            }
        }
    }
}
