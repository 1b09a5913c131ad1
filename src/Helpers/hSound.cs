using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Helpers
{
    class hSound : GameComponent
    {
        /// <summary>
        /// Both flags gate playback: mFX for effects in Play, mMusic for the music cue in Play and
        /// playMusic.
        /// </summary>
        static bool mFX = true;
        static bool mMusic = true;

        // XACT3 Audio variables
        private static AudioEngine audioEngine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;

        /// <summary>
        /// Volume levels run 1 to 10; level 1 means muted and maps to category volume 0, level 10
        /// to full volume 1.0.
        /// </summary>
        private static byte mFXVolume,
                    mMusicVolume;

        /// <summary>
        /// Four reusable cue slots, one each for the "GameA", "GameB", "GameX" and "GameY" sounds;
        /// stopSounds and Dispose assume exactly four.
        /// </summary>
        static Cue[] mSounds;
        /// <summary>
        /// Kept so the current song can be stopped, resumed or recreated by name in playMusic.
        /// </summary>
        static Cue mMusicCue = null;

        /// <summary>
        /// XACT3 Sound Cues.
        /// @THIS ENUM - changing the entries/order will break other static code.
        /// </summary>
        public enum Sounds
        {
            //-------------
            // FX
            //-------------
            MenuAccept,
            Victory,
            Lost,
            Teleport,
            Jump,
            Clear,
            Gamecomplete,
            Timebonus,
            Time,

            //-------------
            // Music
            //-------------
            Music1 = 50,
            Music2,
            Music3,
            Music4
        }

        public hSound(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Any failure loading the XACT files is swallowed, leaving soundBank null so every Play,
        /// stopMusic and playMusic call returns early.
        /// </summary>
        public override void Initialize()
        {
            // Allocated before the try, so stopSounds and Dispose find it even if audio fails.
            mSounds = new Cue[4];
            try
            {
                // XACT3
                audioEngine = new AudioEngine(@"Content/Shared/Sounds.xgs");
                waveBank = new WaveBank(audioEngine, @"Content/Shared/Wave Bank.xwb");
                if (waveBank != null)
                    soundBank = new SoundBank(audioEngine, @"Content/Shared/Sound Bank.xsb");

                mFXVolume = 10;
                mMusicVolume = 10;
            }
            catch//not initialize audio
            {
            }
            base.Initialize();
        }


        /// <summary>
        /// Without a loaded audioEngine only the level is kept.
        /// </summary>
        public static byte volumeMusic
        {
            get { return mMusicVolume;}
            set {

                mMusicVolume = value;
                if (audioEngine == null)
                    return;
                // Level 1 turns music off; any other level turns it on and resumes the stored cue.
                if (value == 1)
                {
                    mMusic = false;
                    AudioCategory categoria = audioEngine.GetCategory("Music");
                    categoria.SetVolume(0.0F);
                    stopMusic();
                }
                else
                {
                    mMusic = true;
                    playMusic();
                }
                // Maps level 1..10 to 0..1, e.g. level 4 gives (4 - 1) / 9 = 0.33.
                audioEngine.GetCategory("Music").SetVolume((float)(value - 1) / 9);

            }
        }

        public static byte volumeFX
        {
            get { return mFXVolume; }
            set {

                mFXVolume = value;
                if (audioEngine == null)
                    return;

                // Level 1 turns effects off; the category volume below is still set from the same
                // 1..10 scale.
                if (value == 1)
                    mFX = false;
                else
                {
                    playMusic();
                    mFX = true;
                }
                audioEngine.GetCategory("Default").SetVolume((float)(value - 1) / 9);
            }
        }

        /// <summary>
        /// Plays a XACT3 sound, or a song (if music is true).
        /// </summary>
        /// <param name="soundName">The Sound Cue name to play the sound.</param>
        /// <param name="music">Set this to true if the Sound Cue is to play a song.</param>
        public static void Play(string soundName, bool music)
        {
            if (soundBank == null)
                return;

            try
            {
                if (music)
                {
                    // Only one song plays: the current cue is stopped and disposed (a stopped cue
                    // cannot be replayed in XACT) and a fresh cue is fetched by name.
                    if (mMusicCue != null)
                    {
                        mMusicCue.Stop(AudioStopOptions.Immediate);
                        mMusicCue.Dispose();
                    }

                    mMusicCue = soundBank.GetCue(soundName);
                    // The cue is still stored when music is off, so playMusic can start it once
                    // music is turned back on.
                    if(mMusic)
                        mMusicCue.Play();
                }
                else if (mFX)
                {
                    // Only these four names keep a handle so they can be stopped later; other
                    // effects play without a handle.
                    switch (soundName)
                    {
                        case "GameA":
                            {
                                if (mSounds[0] != null && mSounds[0].IsStopped)
                                    mSounds[0].Dispose();
                                mSounds[0] = soundBank.GetCue(soundName);
                                mSounds[0].Play();
                            }
                            break;

                        case "GameB":
                            {
                                if (mSounds[1] != null && mSounds[1].IsStopped)
                                    mSounds[1].Dispose();
                                mSounds[1] = soundBank.GetCue(soundName);
                                mSounds[1].Play();
                            }
                            break;

                        case "GameX":
                            {
                                if (mSounds[2] != null && mSounds[2].IsStopped)
                                    mSounds[2].Dispose();
                                mSounds[2] = soundBank.GetCue(soundName);
                                mSounds[2].Play();
                            }
                            break;

                        case "GameY":
                            {
                                if (mSounds[3] != null && mSounds[3].IsStopped)
                                    mSounds[3].Dispose();
                                mSounds[3] = soundBank.GetCue(soundName);
                                mSounds[3].Play();
                            }
                            break;

                        default:
                            // PlayCue gives no handle, so stopSounds cannot stop these sounds.
                            soundBank.PlayCue(soundName);
                            break;
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Only cues that are still playing are stopped and released; stopped ones stay in their
        /// slot until replaced or disposed.
        /// </summary>
        public static void stopSounds()
        {
            for (int i = 0; i < 4; i++)
            {
                if (mSounds[i] != null && mSounds[i].IsPlaying == true)
                {
                    mSounds[i].Stop(AudioStopOptions.Immediate);
                    mSounds[i].Dispose();
                    mSounds[i] = null;
                }
            }
        }

        /// <summary>
        /// Plays a XACT3 sound.
        /// (Note that this function uses a cuecode to determine if the sound is a streamed song.)
        /// </summary>
        /// <param name="sound">The Sounds enum cue name.</param>
        public static void Play(Sounds sound)
        {
            // Music entries start at 50 so this one comparison tells songs from effects; new
            // effects must stay below 50.
            if (sound >= Sounds.Music1)
            {
                // The enum name is used as the XACT cue name, so entries must match cue names
                // exactly.
                Play(sound.ToString(), true);
            }
            else Play(sound.ToString(), false);
        }

        public static void stopMusic()
        {
            if (soundBank == null)
                return;

            try
            {
                if (mMusicCue != null) mMusicCue.Stop(AudioStopOptions.Immediate);
            }
            catch
            {
            }
        }

        public static void playMusic()
        {
            if (soundBank == null)
                return;

            try
            {
                if (mMusicCue != null && mMusic == true)
                    if (mMusicCue.IsStopped)
                    {
                        // The name is read before the stopped cue is disposed, to fetch a fresh cue
                        // with the same name.
                        string name = mMusicCue.Name;
                        mMusicCue.Dispose();
                        mMusicCue = soundBank.GetCue(name);
                        mMusicCue.Play();
                    }
                    else if (mMusicCue.IsPrepared)
                        mMusicCue.Play();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the XACT3 AudioEngine (audioEngine).
        /// USAGE: this function must be called because XACT 3 automatic loop sounds
        ///               are performed at this time.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (audioEngine != null)
                audioEngine.Update();

            
        }

        /// <summary>
        /// Released in reverse order of creation: cues first, then banks, then the engine.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (mMusicCue != null)
                mMusicCue.Dispose();

            for (int i = 0; i < 4;i++)
                if (mSounds[i] != null )
                        mSounds[i].Dispose();

            if (soundBank != null)
                soundBank.Dispose();

            if (waveBank != null)
                waveBank.Dispose();

            if (audioEngine != null)
                audioEngine.Dispose();

            base.Dispose(disposing);
        }
    }
}
