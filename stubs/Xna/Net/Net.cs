// Stand-in for XNA Framework 3.1: the two network types the game declares and never uses; there
// is no networking.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSession
    {
        internal NetworkSession()
        {
        }
    }

    public class AvailableNetworkSessionCollection
    {
        internal AvailableNetworkSessionCollection()
        {
        }
    }
}
