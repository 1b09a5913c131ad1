// Stand-in for XACT in XNA Framework 3.1: nothing is heard. The settings, wave bank and sound bank
// files are text placeholders (categories, and cues with their category), and playing, stopping
// and volume changes print one line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    public struct AudioCategory
    {
        internal AudioCategory(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void SetVolume(float volume)
        {
            Console.WriteLine("volume " + Name + " " + volume.ToString("0.##", CultureInfo.InvariantCulture));
        }
    }

    public class AudioEngine : IDisposable
    {
        private readonly List<string> categories;
        private readonly List<Cue> effectsPlaying = new List<Cue>();

        /// <summary>
        /// The settings file lists one category name a line.
        /// </summary>
        public AudioEngine(string settingsFile)
        {
            categories = XactFile.ReadLines(settingsFile);
        }

        /// <summary>
        /// Effect cues (any category but Music) played since the last update stop now.
        /// </summary>
        public void Update()
        {
            // Unlike XACT, where a cue keeps playing for its authored length, each effect cue here
            // ends at the first update after its Play; Music cues stay playing until Stop or
            // Dispose.
            foreach (Cue cue in effectsPlaying)
            {
                cue.Finish();
            }
            effectsPlaying.Clear();
        }

        public AudioCategory GetCategory(string name)
        {
            if (!HasCategory(name))
            {
                throw new InvalidOperationException("Invalid category name: " + name);
            }
            return new AudioCategory(name);
        }

        public void Dispose()
        {
            effectsPlaying.Clear();
        }

        internal bool HasCategory(string name)
        {
            return categories.Contains(name, StringComparer.Ordinal);
        }

        internal void Played(Cue cue)
        {
            effectsPlaying.Add(cue);
        }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            // The audio engine is not used, and no waves are loaded; the file is read only so that
            // a missing one throws FileNotFoundException.
            XactFile.ReadLines(nonStreamingWaveBankFilename);
        }

        public void Dispose()
        {
        }
    }

    public class SoundBank : IDisposable
    {
        private readonly AudioEngine engine;
        private readonly Dictionary<string, string> cueCategories = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// The sound bank file lists one cue a line as `NAME CATEGORY`.
        /// </summary>
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            engine = audioEngine;
            foreach (string line in XactFile.ReadLines(filename))
            {
                int space = line.LastIndexOfAny(new[] { ' ', '\t' });
                string name = space < 0 ? line : line.Substring(0, space).Trim();
                string category = space < 0 ? "Default" : line.Substring(space + 1);
                if (!engine.HasCategory(category))
                {
                    throw new InvalidOperationException("Cue " + name + " names the unknown category " + category + ".");
                }
                cueCategories[name] = category;
            }
        }

        public Cue GetCue(string name)
        {
            string category;
            if (name == null || !cueCategories.TryGetValue(name, out category))
            {
                throw new InvalidOperationException("Invalid cue name: " + name);
            }
            return new Cue(engine, name, category);
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }

        public void Dispose()
        {
        }
    }

    public class Cue : IDisposable
    {
        private readonly AudioEngine engine;
        private readonly bool music;
        private bool played;
        private string name;

        internal Cue(AudioEngine engine, string name, string category)
        {
            this.engine = engine;
            this.name = name;
            music = category == "Music";
            IsPrepared = true;
        }

        /// <summary>
        /// A disposed cue throws here, as it does in Play.
        /// </summary>
        public string Name
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("Cue");
                }
                return name;
            }
        }

        public bool IsPlaying { get; private set; }

        public bool IsStopped { get; private set; }

        public bool IsPrepared { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// A cue plays once; Play again throws, as XACT does.
        /// </summary>
        public void Play()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Cue");
            }
            if (played || IsStopped)
            {
                throw new InvalidOperationException("The cue " + Name + " has already been played.");
            }
            played = true;
            IsPrepared = false;
            IsPlaying = true;
            Console.WriteLine("sound " + Name);
            if (!music)
            {
                engine.Played(this);
            }
        }

        public void Stop(AudioStopOptions options)
        {
            // The options are ignored, so AsAuthored ends the cue at once just as Immediate does,
            // while XACT lets AsAuthored play out the authored fade or release.
            if (IsPlaying)
            {
                Console.WriteLine("stop " + Name);
            }
            Finish();
        }

        public void Dispose()
        {
            Finish();
            IsDisposed = true;
        }

        internal void Finish()
        {
            IsPlaying = false;
            IsPrepared = false;
            IsStopped = true;
        }
    }

    /// <summary>
    /// Reads an XACT placeholder found beside the program ignoring case; blank lines and lines
    /// starting with `;` or `#` are skipped.
    /// </summary>
    internal static class XactFile
    {
        internal static List<string> ReadLines(string file)
        {
            string path = ContentManager.FindBesideProgram(file);
            if (path == null || !File.Exists(path))
            {
                throw new FileNotFoundException("XACT file not found: " + file, file);
            }
            return File.ReadAllLines(path)
                .Select(line => line.Trim())
                .Where(line => line.Length > 0 && !line.StartsWith(";") && !line.StartsWith("#"))
                .ToList();
        }
    }
}
