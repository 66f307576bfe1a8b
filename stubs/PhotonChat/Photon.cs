// Stand-in for ExitGames.Client.Photon (Photon's client library): the enums the chat client's API takes. Written for
// this project.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5
    }

    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5
    }
}
