// Stand-in for XNA Framework 3.1: video. Nothing is shown or heard: a video is a length read from
// a placeholder file, and the player is Playing for that much game time after Play.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing
    }

    public class Video
    {
        internal Video(string name, TimeSpan duration)
        {
            Name = name;
            Duration = duration;
        }

        internal string Name { get; private set; }

        public TimeSpan Duration { get; private set; }
    }

    public class VideoPlayer
    {
        private Video video;
        private Texture2D texture;
        private TimeSpan startTime;
        private bool stopped = true;

        /// <summary>
        /// Playing until the video's Duration of game time has passed since Play.
        /// </summary>
        public MediaState State
        {
            get
            {
                if (video == null || stopped || Game.Clock - startTime >= video.Duration)
                {
                    return MediaState.Stopped;
                }
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            texture = new Texture2D("video " + video.Name, 1280, 720);
            startTime = Game.Clock;
            stopped = false;
            Console.WriteLine("video " + video.Name);
        }

        /// <summary>
        /// A 1280x720 texture named `video NAME`, for the last video played.
        /// </summary>
        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}
