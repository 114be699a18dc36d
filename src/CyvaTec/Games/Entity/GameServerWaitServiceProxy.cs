/*
 * Implements IGameServerWaitService by serializing each request and passing it, with a per-method
 * integer id, to the injected caller. These ids must stay identical to those in
 * GameServerWaitServiceMethodInvoker, or the receiving side throws.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Protocols.Handshake;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;

    public class GameServerWaitServiceProxy : IGameServerWaitService
    {
        private readonly IGameServiceMethodCaller caller;

        public GameServerWaitServiceProxy(IGameServiceMethodCaller caller)
        {
            // The caller is required up front because both methods use it unconditionally.
            if (caller == null)
            {
                throw new ArgumentNullException(nameof(caller));
            }

            this.caller = caller;
        }

        public void NewCharacter(NewCharacterRequest req)
        {
            caller.Invoke(this, 838797144, ProtoSerializer.Serialize(req));
        }

        public void EnterGame(EnterGameRequest req)
        {
            caller.Invoke(this, 2043634256, ProtoSerializer.Serialize(req));
        }
    }
}
