// Stand-in for XNA Framework 3.1: avatars. The renderer draws nothing and records the avatar's
// world position for the `screen` command; animations only keep time and identity bones.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        internal AvatarDescription()
        {
        }

        public bool IsValid
        {
            get { return true; }
        }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }
    }

    public struct AvatarExpression
    {
    }

    public enum AvatarAnimationPreset
    {
        Stand0,
        Stand1,
        Stand2,
        Stand3
    }

    public class AvatarRenderer : IDisposable
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        /// <summary>
        /// The bones and expression are ignored and nothing is drawn, while XNA poses the avatar
        /// with them.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
            ScreenRecorder.Add("avatar " + World.Translation);
        }

        public void Dispose()
        {
        }
    }

    public class AvatarAnimation
    {
        private const int BoneCount = 71;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Length = PresetLength(animationPreset);
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                bones[i] = Matrix.Identity;
            }
            // These stay identity at every position, while in XNA the bone transforms follow the
            // animation.
            BoneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition { get; set; }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        /// <summary>
        /// Without loop the position stops exactly at Length; with loop it wraps around.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            if (loop)
            {
                position = TimeSpan.FromTicks(position.Ticks % Length.Ticks);
            }
            else if (position > Length)
            {
                position = Length;
            }
            CurrentPosition = position;
        }

        /// <summary>
        /// Stand0 is 2 s, each next stand half a second longer.
        /// </summary>
        private static TimeSpan PresetLength(AvatarAnimationPreset preset)
        {
            return TimeSpan.FromMilliseconds(2000 + 500 * (int)preset);
        }
    }
}
