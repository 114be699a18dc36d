// Stand-in for the game's servers: owns the three loopback listeners (HTTP proxy port, TCP gateway, game server),
// the in-memory state they share, and the frame format of CyvaTec's Connection (4-byte little-endian length, then
// the payload). Tests start it in-process; Program starts it from the command line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Runtime.Serialization.Protobuf;

namespace GameServer
{
    public sealed class StandInServer : IDisposable
    {
        TcpListener http, gateway, game;
        public readonly State State = new State();
        public int HttpPort { get { return ((IPEndPoint)http.LocalEndpoint).Port; } }
        public int GatewayPort { get { return ((IPEndPoint)gateway.LocalEndpoint).Port; } }
        public int GamePort { get { return ((IPEndPoint)game.LocalEndpoint).Port; } }

        // Port 0 picks a free port.
        public static StandInServer Start(int httpPort, int gatewayPort, int gamePort)
        {
            StandInServer s = new StandInServer();
            s.http = Listen(httpPort);
            s.gateway = Listen(gatewayPort);
            s.game = Listen(gamePort);
            HttpServices services = new HttpServices(s);
            s.Accept(s.http, services.Serve);
            s.Accept(s.gateway, s.ServeGateway);
            s.Accept(s.game, c => new GameSession(s.State, c).Run());
            return s;
        }

        static TcpListener Listen(int port)
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            return l;
        }

        void Accept(TcpListener listener, Action<Socket> serve)
        {
            new Thread(() =>
            {
                while (true)
                {
                    Socket c;
                    try { c = listener.AcceptSocket(); } catch (Exception) { return; }
                    new Thread(() =>
                    {
                        try { serve(c); } catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
                        finally { c.Close(); }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        // The gateway answers the raw LoginRequest with exactly one raw LoginResponse frame pointing at the game
        // server, then waits for the client to close.
        void ServeGateway(Socket c)
        {
            LoginRequest req = ProtoSerializer.Deserialize<LoginRequest>(ReadFrame(c));
            Console.WriteLine("gateway: login " + req.Name);
            LoginResponse res = new LoginResponse
            {
                ErrCode = LoginStatusCode.OK,
                ErrMsg = string.Empty,
                Endpoint = new EndpointData { Address = "127.0.0.1", Port = (ushort)GamePort },
                GameLoginRequest = new GameLoginRequest
                {
                    Authorization = new AuthorizationData { Account = req.Name, Timestamp = req.Timestamp, Token = req.Token },
                    BirthTimestamp = req.BirthTimestamp,
                    GameId = req.GameId
                }
            };
            WriteFrame(c, ProtoSerializer.Serialize(res));
            while (ReadFrame(c) != null) { }
        }

        // null when the peer closed.
        public static byte[] ReadFrame(Socket c)
        {
            byte[] prefix = ReadExactly(c, 4);
            return prefix == null ? null : ReadExactly(c, BitConverter.ToInt32(prefix, 0));
        }

        static byte[] ReadExactly(Socket c, int count)
        {
            byte[] b = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = c.Receive(b, read, count - read, SocketFlags.None);
                if (n <= 0) return null;
                read += n;
            }
            return b;
        }

        public static void WriteFrame(Socket c, byte[] payload)
        {
            byte[] frame = new byte[4 + payload.Length];
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
            payload.CopyTo(frame, 4);
            lock (c) c.Send(frame);
        }

        public void Dispose()
        {
            http.Stop();
            gateway.Stop();
            game.Stop();
        }
    }
}
