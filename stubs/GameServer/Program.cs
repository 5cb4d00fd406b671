// The stand-in game server's console entry:
//   dotnet run --project stubs/GameServer -- [tcpPort] [httpPort]   (defaults 9933 and 8080)
// Listens on 127.0.0.1, prints one line when ready and runs until it is killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 9933;
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : 8080;
            StandInServer server = new StandInServer(tcpPort, httpPort);
            server.Start();
            Console.WriteLine("Stand-in game server ready: tcp 127.0.0.1:" + server.TcpPort + ", web " + server.WebBase);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
