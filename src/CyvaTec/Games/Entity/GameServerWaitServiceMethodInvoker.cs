/*
 * Routes an incoming call on IGameServerWaitService by integer method id. One id deserializes a
 * NewCharacterRequest for NewCharacter, and the other deserializes an EnterGameRequest for
 * EnterGame. Both ids match the ones GameServerWaitServiceProxy sends.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Protocols.Handshake;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;

    public class GameServerWaitServiceMethodInvoker : IGameServiceMethodInvoker
    {
        public GameServerWaitServiceMethodInvoker()
        {
        }

        public void Invoke(object obj, int method, byte[] bytes)
        {
            switch (method)
            {
                case 838797144:
                {
                    ((IGameServerWaitService) obj).NewCharacter(ProtoSerializer.Deserialize<NewCharacterRequest>
                        (bytes));
                    // Returning skips the throw below, so only unmatched ids reach it.
                    return;
                }

                case 2043634256:
                {
                    ((IGameServerWaitService) obj).EnterGame(ProtoSerializer.Deserialize<EnterGameRequest>
                        (bytes));
                    return;
                }
            }
            // Unknown ids fail with InvalidOperationException naming the id, rather than being
            // ignored.
            throw new InvalidOperationException($"{method} not found.");
        }
    }
}
