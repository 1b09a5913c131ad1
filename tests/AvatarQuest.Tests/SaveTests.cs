/*
 * Checks what the save file keeps and when. With trial mode off, progress and volumes survive
 * across two runs sharing one storage folder. In trial mode volumes are kept but progress is not,
 * another gamer signed in at the player's controller saves nothing, and a storage folder that
 * vanishes produces the disconnect message. Tests that change trial mode or share storage restore
 * both in finally.
 */
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Helpers;
using Xunit;

namespace AvatarQuest.Tests
{
    public class SaveTests
    {
        [Fact]
        public void Save_ProgressAndVolumesComeBackAfterARestart()
        {
            // The folder is made here, not by Play, so both runs share it, and finally deletes it.
            string storage = Play.NewStorage();
            Guide.SimulateTrialMode = false;
            try
            {
                using (Play play = new Play(storage))
                {
                    play.ToMainMenu();
                    // Lowers music to 9 in options, saves with B, and Up moves the cursor back to
                    // Play before playing.
                    play.Input("Down");
                    play.Input("A");
                    play.Input("Left");
                    play.Input("B");
                    play.Input("Up");
                    play.StartPlaying();
                    play.Walk("Right", "Up", "Up", "Up", "Up");
                    play.Until(() => play.State == cGameplay.EnumGamePlay.PLAY);
                }
                using (Play play = new Play(storage))
                {
                    play.ToMainMenu();
                    // The constructor reset sublevel to 0, so 1 here, like music 9, can only come
                    // from the file the first run wrote.
                    Assert.Equal(9, hSound.volumeMusic);
                    Assert.Equal(1, hStaticVars.sublevel);
                    play.StartPlaying();
                    play.Frames(1);
                    Assert.True(play.Drawn("text \"2/2\""));
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                Directory.Delete(storage, true);
            }
        }

        [Fact]
        public void Save_InTrialKeepsTheVolumesButNotTheProgress()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // Progress is set by hand, yet the file shows stage 1 and level 0 while keeping
                // music 9, because trial mode saves volumes only.
                hStaticVars.stage = 3;
                hStaticVars.level = 2;
                play.Input("Down");
                play.Input("A");
                play.Input("Left");
                play.Input("B");
                string save = File.ReadAllText(play.SaveFile("Ann"));
                Assert.Contains("<volumeMusic>9</volumeMusic>", save);
                Assert.Contains("<stage>1</stage>", save);
                Assert.Contains("<level>0</level>", save);
            }
        }

        [Fact]
        public void Save_AnotherGamerAtThePlayersControllerSavesNothing()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // A save made while Ann is the player gives the reference contents.
                hSaveGameManager.saveGame();
                string before = File.ReadAllText(play.SaveFile("Ann"));
                // Bob signs in at the controller Ann used; with a changed volume, saving writes no
                // file for Bob and leaves Ann's file unchanged.
                play.Input("signout");
                play.Input("signin Bob");
                hSound.volumeMusic = 3;
                hSaveGameManager.saveGame();
                Assert.False(File.Exists(play.SaveFile("Bob")));
                Assert.Equal(before, File.ReadAllText(play.SaveFile("Ann")));
            }
        }

        [Fact]
        public void Save_OnADisconnectedDeviceShowsTheMessage()
        {
            using (Play play = new Play())
            {
                play.ToMainMenu();
                // With the storage folder deleted, leaving options with B tries to save and finds
                // no device.
                Directory.Delete(play.Storage, true);
                play.Input("Down");
                play.Input("A");
                play.Input("B");
                Assert.Equal(hSaveGameManager.enumState.Disconnected, hSaveGameManager.State);
                Assert.True(play.Drawn("texture Content/Menus/Textures/bar 0,620 1280x50"));
                Assert.True(play.Drawn("text \"Device Disconnected. Save not Completed.\""));

                // Con el dispositivo de vuelta guarda sin aviso
                Directory.CreateDirectory(play.Storage);
                play.Input("A");
                play.Input("B");
                Assert.False(play.Drawn("Save not Completed"));
                Assert.True(File.Exists(play.SaveFile("Ann")));
            }
        }
    }
}
