// Stand-in for XNA Framework 3.1: gamers signed in by the `signin NAME` input line instead of a
// real profile; nobody is signed in at start.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public override string ToString()
        {
            return Gamertag;
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag)
            : base(gamertag)
        {
            Avatar = new AvatarDescription();
            Privileges = new GamerPrivileges();
        }

        public AvatarDescription Avatar { get; private set; }

        public GamerPrivileges Privileges { get; private set; }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// Always true in this stub, while XNA takes it from the gamer's profile privileges.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = new SignedInGamer[4];

        internal SignedInGamerCollection()
        {
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (SignedInGamer gamer in gamers)
                {
                    if (gamer != null)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Null when nobody is signed in on that controller.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        internal void Set(PlayerIndex index, SignedInGamer gamer)
        {
            gamers[(int)index] = gamer;
        }

        internal void Clear()
        {
            for (int i = 0; i < gamers.Length; i++)
            {
                gamers[i] = null;
            }
        }
    }
}
