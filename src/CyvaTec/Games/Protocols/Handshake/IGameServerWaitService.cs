using CyvaTec.Games.Entity;

namespace CyvaTec.Games.Protocols.Handshake
{
    /// <summary>
    /// What a logged-in connection may call while it has not yet entered the game with a character.
    /// </summary>
    public interface IGameServerWaitService
    {
        void NewCharacter(NewCharacterRequest req);
        void EnterGame(EnterGameRequest req);
    }
}
