using Microsoft.Xna.Framework.GamerServices;
using AvatarQuest;

namespace Helpers
{
    /// <summary>
    /// The player who claimed the game on the press-start screen. Its name is kept so a sign-out
    /// or a change of gamer at playerIndex can be noticed later.
    /// </summary>
    class hPlayers
    {
        public class cPlayer
        {
            public string Name;
        }

        /// <summary>
        /// Null until InitPlayers is called.
        /// </summary>
        public static cPlayer Player = null;

        /// <summary>
        /// Takes the gamer signed in at hStaticVars.playerIndex as the player.
        /// </summary>
        public static void InitPlayers()
        {
            Player = new cPlayer();
            Player.Name = Gamer.SignedInGamers[hStaticVars.playerIndex].Gamertag;
        }
    }
}
