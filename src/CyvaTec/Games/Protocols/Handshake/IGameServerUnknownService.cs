using CyvaTec.Games.Entity;

namespace CyvaTec.Games.Protocols.Handshake
{
    /// <summary>
    /// What a connection may call before it has logged in.
    /// </summary>
    public interface IGameServerUnknownService
    {
        void Login(GameLoginRequest req);
    }
}
