/*
 * Lists the calls the client receives, each taking one message object. Several share names with
 * IGameServerGameService calls, such as GetTotalPay and RandPlayer, so a request type sent one way
 * pairs with a response type received the other way.
 */
namespace CyvaTec.Games.Entity
{
    /// <summary>
    /// The calls the game server makes on the client (replies and pushes).
    /// </summary>
    public interface IGameClientService
    {
        void Disconnect(DisconnectionRequest req);
        void ShowError(GameErrorRequest req);
        void SystemMessage(SystemMessage req);
        void RollMessage(RollMessage req);
        void AccountUpdated(AccountData req);
        void UserUpdated(UserData req);
        void CharacterUpdated(CharacterData req);
        void LoginResponse(GameLoginResponse req);
        void NewCharacterResponse(NewCharacterResponse req);
        void EnterGameResponse(EnterGameResponse req);
        void GameEntityCreated(GameEntityData req);
        void GameEntityUpdated(GameEntityData req);
        /// <summary>
        /// Unlike GameEntityUpdated, this takes an EntityUpdateResponse rather than a
        /// GameEntityData.
        /// </summary>
        void GameEntityUpdatedS(EntityUpdateResponse req);
        void ChangeAccountResult(ChangeAccountResponse req);
        void GetMailsResult(GetMailsResponse req);
        void MailCreated(MailData req);
        void MailUpdated(MailData req);
        void MailDeleted(IdMessage req);
        void MailReceived(MailData req);
        /// <summary>
        /// Both list calls take the same AbstractMailDataListResponse type, unlike the single-mail
        /// calls, which take MailData or IdMessage.
        /// </summary>
        void MailListDeleted(AbstractMailDataListResponse req);
        void MailListReceived(AbstractMailDataListResponse req);
        void GetTotalPay(TotalPayResponse req);
        void RandPlayer(RandPlayerResponse req);
    }
}
