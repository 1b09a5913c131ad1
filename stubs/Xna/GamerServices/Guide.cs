// Stand-in for XNA Framework 3.1: the guide. It shows nothing: it prints one `guide:` line for each
// change, waits for the `signin NAME` or `cancel` input lines, never sells (trial mode stays on),
// and hands out the one storage device at once.
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsVisible { get; internal set; }

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// True unless a test sets it false; the Game constructor does not reset it.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        /// <summary>
        /// Opens the guide until the input line `signin NAME` or `cancel`.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (!IsVisible)
            {
                IsVisible = true;
                Console.WriteLine("guide: sign in");
            }
        }

        /// <summary>
        /// Nothing is sold: the guide stays open until `cancel` and trial mode stays on.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            IsVisible = true;
            Console.WriteLine("guide: marketplace, not purchased");
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        /// <summary>
        /// The one device: the folder named by XNA_STORAGE (unset: Storage beside the program; set
        /// empty: no device, null).
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            string setting = Environment.GetEnvironmentVariable("XNA_STORAGE");
            string root;
            if (setting == null)
            {
                root = Path.Combine(AppContext.BaseDirectory, "Storage");
            }
            else if (setting.Length == 0)
            {
                return null;
            }
            else
            {
                root = Path.GetFullPath(setting);
            }
            Directory.CreateDirectory(root);
            return new StorageDevice(root);
        }

        internal static void SignIn(string gamertag, PlayerIndex player)
        {
            Gamer.SignedInGamers.Set(player, new SignedInGamer(gamertag));
            Console.WriteLine("guide: " + gamertag + " signed in on controller " + ((int)player + 1));
            Close();
        }

        internal static void SignOut(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            if (gamer == null)
            {
                Console.WriteLine("guide: nobody signed in on controller " + ((int)player + 1));
                return;
            }
            Gamer.SignedInGamers.Set(player, null);
            Console.WriteLine("guide: " + gamer.Gamertag + " signed out on controller " + ((int)player + 1));
        }

        internal static void Cancel()
        {
            Close();
        }

        private static void Close()
        {
            if (IsVisible)
            {
                IsVisible = false;
                Console.WriteLine("guide: closed");
            }
        }

        private class CompletedResult : IAsyncResult
        {
            private readonly ManualResetEvent handle = new ManualResetEvent(true);

            public CompletedResult(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return handle; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }
}
