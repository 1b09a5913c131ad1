/*
 * Drives the game through the Play harness with pad commands and frame steps, then checks both the
 * static hStaticVars fields and the lines the stub renderer listed for a frame. Each test starts
 * either from the main menu or, through PlayFrom, straight at a given stage, level and sublevel,
 * and disposes the Play at the end. Expected draw strings follow the SpriteBatch line format,
 * `texture NAME x,y WxH` or `text "…" FONT x,y`, plus a ` tint` part for any colour but white; pad
 * motor lines are added at frame end. Since the game state is static, each test sets the values it
 * depends on instead of relying on another test.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarQuest.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// The spaces on both sides make this the whole font field of a `text` line, between the
        /// closing quote and the position.
        /// </summary>
        const string Interface = " Content/GamePlay/Fonts/Interface ";

        /// <summary>
        /// The statics are set after ToMainMenu and before StartPlaying, so play begins at any
        /// stage, level and sublevel with the given score and perfect count already counted.
        /// </summary>
        static Play PlayFrom(int stage, int level, int sublevel, int score = 0, int perfects = 0)
        {
            Play play = new Play();
            play.ToMainMenu();
            hStaticVars.stage = stage;
            hStaticVars.level = level;
            hStaticVars.sublevel = sublevel;
            hStaticVars.mScore = score;
            hStaticVars.mPerfects = perfects;
            play.StartPlaying();
            return play;
        }

        [Fact]
        public void Sublevel_TutorialThenAPerfectGivesTheTimeBonus()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                play.Input("A");
                play.Until(() => play.Game.Components.Contains(hStaticVars.gamePlay) && play.State == cGameplay.EnumGamePlay.TUTORIAL);
                // One more frame, so that the tutorial's frame is complete and listed before Drawn
                // looks at it.
                play.Frames(1);
                Assert.True(play.Drawn("Content/Gameplay/help1ingame "));
                // la columna 1 está marcada
                Assert.True(play.Drawn("608,264 64x64 tint 255,255,255,128"));
                Assert.True(play.Drawn("608,392 64x64 tint 255,255,255,128"));
                play.Input("A");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                // Nine runes are expected once the first sublevel is in play.
                Assert.Equal(9, play.Game.Components.OfType<cRune>().Count());

                play.Walk("Right", "Up", "Up", "Up", "Up");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PERFECT);
                // The time is read on reaching PERFECT, before the bonus is added; if it is 55
                // here, the PLAY frame after the bonus must show "65".
                int time = hStaticVars.mTime;
                play.Frames(1);
                Assert.True(play.Drawn("Content/Gameplay/timeBonus1 "));
                // Sounds appear in Output as `sound NAME` lines.
                Assert.Contains("sound Timebonus", play.Output);

                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                play.Frames(1);
                Assert.True(play.Drawn("text \"2/2\""));
                Assert.True(play.Drawn("text \"" + (time + 10) + "\"" + Interface));
            }
        }

        [Fact]
        public void Sublevel_LeavingWithRunesLeftIsAMiss()
        {
            using (Play play = PlayFrom(1, 0, 0))
            {
                // A Up jumps two rows (the jump test finds 3 to 1), so one square is passed over
                // instead of stepped on and the character leaves with runes still on the board.
                play.Walk("Right", "Up", "Up", "A Up");
                play.Until(() => play.State == cGameplay.EnumGamePlay.MISS);
                play.Frames(1);
                Assert.True(play.Drawn("Content/Gameplay/missed1 320,240 640x240 tint 197,43,12,255"));
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                play.Frames(1);
                Assert.True(play.Drawn("text \"2/2\""));
            }
        }

        [Fact]
        public void Sublevel_AnotherColourIsRefusedAndYRestarts()
        {
            using (Play play = PlayFrom(1, 0, 0))
            {
                play.Walk("Right", "Up");
                // The start square is column 0, row 3, as the Y restart below shows, so Right then
                // Up puts the character at row 2.
                Assert.Equal(2, hStaticVars.character.getPosY());
                play.Walk("Left");
                // Left is refused: x stays 1, where Right put it.
                Assert.Equal(1, hStaticVars.character.getPosX());
                play.Walk("Up");
                Assert.True(play.Drawn("text \"x01\""));

                play.Input("Y");
                // Y puts the character back on its start square, and the checks after it expect
                // the marks of the previous walk to be gone.
                Assert.Equal(3, hStaticVars.character.getPosY());
                Assert.Equal(0, hStaticVars.character.getPosX());
                Assert.False(play.Drawn("64x64 tint 128,128,128,255"));
                Assert.False(play.Drawn("text \"x0"));
            }
        }

        [Fact]
        public void Character_JumpsWithTheJumpAnimationAndStandsWithAnIdleOne()
        {
            using (Play play = PlayFrom(1, 0, 0))
            {
                // Reads cKeko's private currentType by reflection and compares its ToString, so
                // renaming that field or its values breaks this test.
                System.Reflection.FieldInfo animation = typeof(cKeko).GetField("currentType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                play.Input("A Up");
                // Ten frames in, the jump must still be running.
                play.Frames(10);
                Assert.Equal(hStaticVars.EnumKekoState.JUMPING, hStaticVars.character.getState());
                Assert.Equal("Jump", animation.GetValue(hStaticVars.character).ToString());
                play.Until(() => hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY);
                // The jump from row 3 lands on row 1, two rows up.
                Assert.Equal(1, hStaticVars.character.getPosY());
                Assert.StartsWith("Idle", animation.GetValue(hStaticVars.character).ToString());
            }
        }

        [Fact]
        public void Sublevel_TransporterCarriesTheCharacterToItsTwin()
        {
            using (Play play = PlayFrom(1, 1, 0))
            {
                play.Walk("Up", "Right", "Right");
                Assert.Contains("sound Teleport", play.Output);
                // The teleport sound and the position (0,0) both show the transporter moved the
                // character during the walk.
                Assert.Equal(0, hStaticVars.character.getPosX());
                Assert.Equal(0, hStaticVars.character.getPosY());
                play.Walk("Right", "Right", "Up");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PERFECT);
            }
        }

        [Fact]
        public void Sublevel_RainbowLetsTheCharacterOntoTheSecondColour()
        {
            using (Play play = PlayFrom(1, 2, 0))
            {
                play.Walk("Right", "Up", "Up", "Up");
                Assert.Equal(0, hStaticVars.character.getPosY());
                play.Walk("Up");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PERFECT);
            }
        }

        [Fact]
        public void LevelEnd_ScoreScreenAddsTimeAndPerfectPointsThenTheMap()
        {
            using (Play play = PlayFrom(3, 0, 14, 0, 2))
            {
                // Walk takes the moves RouteToExit gives for the loaded sublevel, here the last
                // one (14) of the level, so the walk ends the level.
                play.Walk(play.RouteToExit());
                play.Until(() => play.State == cGameplay.EnumGamePlay.RESUME);
                play.Frames(1);
                // puntos: segundos que quedaban x 100 + perfectos x 50
                int perfects = (hStaticVars.mScore - hStaticVars.mTime * 100) / 50;
                Assert.True(perfects >= 2);
                Assert.True(play.Drawn("text \"" + perfects * 50 + "\""));
                Assert.True(play.Drawn("text \"" + hStaticVars.mTime * 100 + "\""));

                // The first A leaves the score screen for the map, where the hat marks the next
                // level; the second A starts that level.
                play.Input("A");
                Assert.True(play.Drawn("Content/GamePlay/Map/hat 838,207"));
                play.Input("A");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                Assert.Equal(1, hStaticVars.level);
            }
        }

        [Fact]
        public void Stages_TheEndOfStage1LeadsToTheForest()
        {
            using (Play play = PlayFrom(1, 2, 1, 0, 2))
            {
                // Sublevel 1 of level 2 is the last of stage 1, so this explicit walk ends the
                // stage instead of only the level.
                play.Walk("Right", "Right", "Up", "Up", "Left", "Left", "Up", "Up");
                play.Until(() => play.State == cGameplay.EnumGamePlay.RESUME);
                play.Frames(1);
                // el fin de stage también cuenta los perfectos del level
                int perfects = (hStaticVars.mScore - hStaticVars.mTime * 100) / 50;
                Assert.True(perfects >= 2);
                Assert.True(play.Drawn("text \"" + perfects * 50 + "\""));
                play.Input("A");
                play.Input("A");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                play.Frames(1);
                Assert.Equal(2, hStaticVars.stage);
                Assert.Equal(16, play.Game.Components.OfType<cRune>().Count());
                Assert.True(play.Drawn("Content/Gameplay/backgrounds/background_2 "));
                Assert.True(play.Drawn("particles cRain"));
                Assert.Contains("sound Music2", play.Output);
            }
        }

        [Fact]
        public void Stages_InTrialStage2Level0LeadsToStage4Level1()
        {
            using (Play play = PlayFrom(2, 0, 14))
            {
                play.Walk(play.RouteToExit());
                play.Until(() => play.State == cGameplay.EnumGamePlay.RESUME);
                play.Input("A");
                // The hat stands at another point than after stage 3 because in trial mode the
                // game goes on at stage 4 level 1, as checked below.
                Assert.True(play.Drawn("Content/GamePlay/Map/hat 812,403"));
                play.Input("A");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                play.Frames(1);
                Assert.Equal(4, hStaticVars.stage);
                Assert.Equal(1, hStaticVars.level);
                Assert.Equal(36, play.Game.Components.OfType<cRune>().Count());
                // stage 4 level 1 es de arcoíris, sin transportadores
                Assert.Contains(play.Game.Components.OfType<cRune>(), rune => rune.getType() == hStaticVars.EnumRuneType.RAINBOW);
                Assert.DoesNotContain(play.Game.Components.OfType<cRune>(), rune => rune.getType() == hStaticVars.EnumRuneType.TRANSPORTER);
                Assert.True(play.Drawn("particles cNiebla"));
            }
        }

        [Fact]
        public void Stages_InTrialTheDemoEndsAfterStage4Sublevel5()
        {
            using (Play play = PlayFrom(4, 1, 4))
            {
                play.Walk(play.RouteToExit());
                play.Until(() => play.Drawn("Content/Menus/Textures/purchaseWindow "));
                // Once the purchase window is shown, the character is no longer a game component.
                Assert.DoesNotContain(hStaticVars.character, play.Game.Components);
            }
        }

        [Fact]
        public void Tutorial_YSkipsTheTutorialsOfTheNextLevels()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                play.Input("A");
                play.Until(() => play.Game.Components.Contains(hStaticVars.gamePlay) && play.State == cGameplay.EnumGamePlay.TUTORIAL);
                play.Input("Y");
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                play.Walk(play.RouteToExit());
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                play.Walk(play.RouteToExit());
                play.Until(() => play.State == cGameplay.EnumGamePlay.RESUME);
                play.Input("A");
                play.Input("A");
                // Waiting for either state makes a wrongly shown tutorial fail the assert below
                // rather than stall the wait.
                play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY || play.State == cGameplay.EnumGamePlay.TUTORIAL);
                Assert.Equal(cGameplay.EnumGamePlay.PLAY, play.State);
                Assert.Equal(1, hStaticVars.level);
            }
        }

        [Fact]
        public void End_TheLastLevelShowsTheCongratulationsThenGameOver()
        {
            // The full game is needed to reach the last level; the finally block puts trial mode
            // back so the trial tests still see it.
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
            try
            {
                using (Play play = PlayFrom(4, 2, 14, 1000))
                {
                    play.Walk(play.RouteToExit());
                    play.Until(() => play.State == cGameplay.EnumGamePlay.RESUME);
                    Assert.Contains("sound Gamecomplete", play.Output);
                    play.Input("A");
                    Assert.True(play.Drawn("Content/Gameplay/congrats "));
                    play.Input("A");
                    Assert.True(play.Drawn("Content/Gameplay/gameover "));
                    play.Input("A");
                    play.Until(() => play.Drawn("Content/Menus/Textures/main "));
                    Assert.Equal(1, hStaticVars.stage);
                    Assert.Equal(0, hStaticVars.level);
                }
            }
            finally
            {
                Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void Clock_WarnsInTheLastSecondsThenGameOverSendsTheScore()
        {
            using (Play play = PlayFrom(1, 0, 1, 500, 2))
            {
                // Nothing is walked, so the clock runs down from the start of sublevel 1.
                play.Until(() => hStaticVars.mTime == 5);
                play.Frames(1);
                // At five seconds left the time is drawn in the Interface font at 969,350 with a
                // tint, and pad 1 vibrates in the same frame.
                Assert.True(play.Drawn("text \"5\"" + Interface + "969,350 tint 197,43,12,255"));
                Assert.True(play.Drawn("pad 1 motors 0.15 0.2"));
                play.Until(() => play.State == cGameplay.EnumGamePlay.PREDEAD);
                play.Frames(1);
                // Only whole lines equal to "sound Time" are counted, so "sound Timebonus" lines
                // would not change the expected six.
                Assert.Equal(6, play.Output.Split('\n').Count(line => line == "sound Time"));
                Assert.True(play.Drawn("Content/Gameplay/gameover "));
                // Game over removes every rune from the components.
                Assert.Empty(play.Game.Components.OfType<cRune>());

                play.Input("A");
                play.Until(() => play.Drawn("Content/Menus/Textures/main "));
                // Back at the menu the score and sublevel are reset; the score lives on only in
                // the high score list.
                Assert.Equal(0, hStaticVars.mScore);
                Assert.Equal(0, hStaticVars.sublevel);
                Highscore[] scores = new Highscore[50];
                // GetHighscores fills the 50-slot array and returns how many entries it wrote: one
                // overall and one for player one.
                Assert.Equal(1, hStaticVars.highscore.GetHighscores(scores));
                Assert.Equal(1, hStaticVars.highscore.GetHighscores(scores, PlayerIndex.One));
                // 50 por perfecto
                Assert.Equal(600, scores[0].Score);
            }
        }

        [Fact]
        public void Pause_OnDisconnectVolumesHelpResumeAndExitToTheMenu()
        {
            using (Play play = PlayFrom(1, 0, 1))
            {
                // Disconnecting the pad pauses play at once, and reconnecting it leaves the pause
                // screen up.
                play.Input("disconnect");
                Assert.Equal(cGameplay.EnumGamePlay.PAUSE, play.State);
                play.Input("connect");
                Assert.True(play.Drawn("Content/Gameplay/pause "));
                play.Input("Left");
                // Left on the pause menu's first row lowers the music volume and reports it in
                // Output.
                Assert.Contains("volume Music 0.89", play.Output);
                play.Input("Down");
                play.Input("Down");
                play.Input("A");
                Assert.True(play.Drawn("Content/Menus/Textures/help1 "));
                play.Input("A");
                Assert.True(play.Drawn("Content/Menus/Textures/help2 "));
                play.Input("B");
                play.Input("B");
                Assert.Equal(cGameplay.EnumGamePlay.PLAY, play.State);
                // After leaving the pause, the signed-in profile's save file holds the new music
                // level.
                Assert.Contains("<volumeMusic>9</volumeMusic>", System.IO.File.ReadAllText(play.SaveFile("Ann")));

                // Start pauses again; Up then A leaves to the main menu, which removes all rune
                // and cKeko components.
                play.Input("Start");
                play.Input("Up");
                play.Input("A");
                play.Until(() => play.Drawn("Content/Menus/Textures/main "));
                Assert.Empty(play.Game.Components.OfType<cRune>());
                Assert.Empty(play.Game.Components.OfType<cKeko>());
            }
        }

        [Fact]
        public void Vibration_StopsByItselfAfterItsTime()
        {
            using (Play play = PlayFrom(1, 0, 1))
            {
                play.Input("Right");
                Assert.True(play.Drawn("pad 1 motors 0.15 0.2"));
                // Twelve frames after the move, the recorder no longer writes a pad 1 line, which
                // it does only while a motor is above zero.
                play.Frames(12);
                Assert.False(play.Drawn("pad 1 motors"));
            }
        }

        [Fact]
        public void SignOut_DuringPlayGoesToTheMenuAndOnToPressStart()
        {
            using (Play play = PlayFrom(1, 0, 1))
            {
                play.Input("signout");
                play.Until(() => play.Drawn("Content/Menus/Textures/start "));
                Assert.DoesNotContain(hStaticVars.character, play.Game.Components);
                play.Frames(1);
                // One frame on the press-start screen is enough for the guide's sign-in request to
                // appear in Output.
                Assert.Contains("guide: sign in", play.Output);

                // Scores (Down, Down, A) y fin de demo (Up, A; luego Y): también vuelven a press-start
                foreach (string[] screen in new[] { new[] { "Down", "Down", "A" }, new[] { "Up", "A" } })
                {
                    // Each pass signs in again and presses Start, because the previous pass ended
                    // on the press-start screen.
                    play.Input("signin Ann");
                    play.Input("Start");
                    play.Until(() => play.Drawn("Content/Menus/Textures/main "));
                    foreach (string line in screen)
                        play.Input(line);
                    // A few frames let the chosen screen open before the sign-out, and again
                    // before Y is pressed.
                    play.Frames(5);
                    play.Input("signout");
                    play.Frames(5);
                    play.Input("Y");
                    play.Until(() => play.Drawn("Content/Menus/Textures/start "));
                }
            }
        }
    }
}
