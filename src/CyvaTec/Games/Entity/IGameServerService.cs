using CyvaTec.Games.Protocols.Handshake;

namespace CyvaTec.Games.Entity
{
    /// <summary>
    /// Every call the client makes on the game server: login, the character stage and the game.
    /// </summary>
    public interface IGameServerService : IGameServerUnknownService, IGameServerWaitService, IGameServerGameService
    {
    }
}
