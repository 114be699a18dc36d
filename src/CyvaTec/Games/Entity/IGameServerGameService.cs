/*
 * Lists in-game calls sent from client to server. Each takes one request object except
 * ReceiveAllMail, which takes none.
 */
namespace CyvaTec.Games.Entity
{
    /// <summary>
    /// What a connection may call once its character is in the game.
    /// </summary>
    public interface IGameServerGameService
    {
        void CharacterSaveTo(CharacterData req);
        void GameEntityCreated(GameEntityData req);
        void GameEntityUpdated(GameEntityData req);
        /// <summary>
        /// Takes an EntityUpdateRequest; the client side's call of the same name takes an
        /// EntityUpdateResponse.
        /// </summary>
        void GameEntityUpdatedS(EntityUpdateRequest req);
        void ChangeAccount(ChangeAccountRequest req);
        void GetMails(GetMailsRequest req);
        void ReadMail(IdMessage req);
        void DeleteMail(IdMessage req);
        void ReceiveMail(IdMessage req);
        void DeleteAllMail(DeleteAllMailRequest req);
        void ReceiveAllMail();
        void GetTotalPay(TotalPayRequest req);
        void RandPlayer(RandPlayerRequest req);
    }
}
