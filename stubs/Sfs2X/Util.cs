// A working replacement for the game server's client API, own code.
// Connection settings, disconnection reasons and log levels.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string Zone { get; set; } = "";
    }

    public static class ClientDisconnectionReason
    {
        public const string MANUAL = "manual";
        public const string UNKNOWN = "unknown";
    }
}

namespace Sfs2X.Logging
{
    public enum LogLevel
    {
    }
}
