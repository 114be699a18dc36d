/*
 * Dispatches an incoming call on IGameServerUnknownService by method id, deserializing the payload
 * as a GameLoginRequest for Login. The id matches the one GameServerUnknownServiceProxy sends.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Protocols.Handshake;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;

    public class GameServerUnknownServiceMethodInvoker : IGameServiceMethodInvoker
    {
        public GameServerUnknownServiceMethodInvoker()
        {
        }

        public void Invoke(object obj, int method, byte[] bytes)
        {
            // Any other id throws; for example, 5 gives "5 not found.".
            if (method != 1021769117)
            {
                throw new InvalidOperationException($"{method} not found.");
            }

            ((IGameServerUnknownService) obj).Login(
                ProtoSerializer.Deserialize<GameLoginRequest>(bytes));
        }
    }
}
