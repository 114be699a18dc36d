/*
 * Implements IGameServerUnknownService by serializing the Login request and handing it to the
 * injected caller with the integer id that GameServerUnknownServiceMethodInvoker expects.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Protocols.Handshake;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;

    public class GameServerUnknownServiceProxy : IGameServerUnknownService
    {
        private readonly IGameServiceMethodCaller caller;

        public GameServerUnknownServiceProxy(IGameServiceMethodCaller caller)
        {
            // Rejecting null here means Login never needs to check the caller itself.
            if (caller == null)
            {
                throw new ArgumentNullException(nameof(caller));
            }

            this.caller = caller;
        }

        public void Login(GameLoginRequest req)
        {
            caller.Invoke(this, 1021769117, ProtoSerializer.Serialize(req));
        }
    }
}
