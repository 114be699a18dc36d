// Stand-in for the game's servers (not rebuilt here): starts the HTTP services, the TCP gateway and the game server
// of this program on 127.0.0.1. Ports: args "--http N --gateway N --game N" or env GAMESERVER_HTTP_PORT,
// GAMESERVER_GATEWAY_PORT, GAMESERVER_GAME_PORT (defaults 18080, 18081, 18082). The client reaches the HTTP part
// through http_proxy=http://127.0.0.1:<http port>; getgameinfo hands it the gateway port. The game rule's
// characters per account: "--max-characters N" or GAMESERVER_MAX_CHARACTERS (default 1).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int http = Setting(args, "--http", "GAMESERVER_HTTP_PORT", 18080);
            int gateway = Setting(args, "--gateway", "GAMESERVER_GATEWAY_PORT", 18081);
            int game = Setting(args, "--game", "GAMESERVER_GAME_PORT", 18082);
            using (StandInServer server = StandInServer.Start(http, gateway, game))
            {
                server.State.MaxCharacterCount = Setting(args, "--max-characters", "GAMESERVER_MAX_CHARACTERS", 1);
                Console.WriteLine("stand-in: http proxy 127.0.0.1:{0}, gateway {1}, game {2}", server.HttpPort, server.GatewayPort, server.GamePort);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        static int Setting(string[] args, string flag, string env, int fallback)
        {
            int i = Array.IndexOf(args, flag);
            if (i >= 0 && i + 1 < args.Length) return int.Parse(args[i + 1]);
            string v = Environment.GetEnvironmentVariable(env);
            return string.IsNullOrEmpty(v) ? fallback : int.Parse(v);
        }
    }
}
