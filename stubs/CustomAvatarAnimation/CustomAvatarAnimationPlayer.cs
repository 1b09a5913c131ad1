// Stand-in for the custom avatar animation sample: an animation is a name and a length (read from
// its content placeholder); the player keeps the position in it. Bones stay at rest: nothing is
// rendered.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationData
    {
        public string Name { get; private set; }
        public TimeSpan Length { get; private set; }

        public CustomAvatarAnimationData(string name, TimeSpan length)
        {
            Name = name;
            Length = length;
        }
    }

    public class CustomAvatarAnimationPlayer : CustomAvatarAnimationData
    {
        private const int BONES = 71;

        private Matrix[] boneTransforms = new Matrix[BONES];

        public CustomAvatarAnimationPlayer(string name, TimeSpan length)
            : base(name, length)
        {
            for (int i = 0; i < BONES; i++)
            {
                boneTransforms[i] = Matrix.Identity;
            }
        }

        public TimeSpan CurrentPosition { get; set; }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return new ReadOnlyCollection<Matrix>(boneTransforms); }
        }

        /// <summary>
        /// Moves on by the elapsed time; without loop it stops at Length, with loop it starts over.
        /// </summary>
        public void Update(TimeSpan elapsedTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedTime;
            if (position >= Length)
            {
                position = loop && Length > TimeSpan.Zero ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
            }
            CurrentPosition = position;
        }
    }
}
