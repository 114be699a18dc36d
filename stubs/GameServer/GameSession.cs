// Stand-in for the game server's side of one client connection: every frame is a Message whose Method picks the
// IGameServerService call (the game's own GameServerServiceMethodInvoker dispatches it); every request is answered
// through the game's GameClientServiceProxy so the client's one-at-a-time queue moves on. Tokens are not checked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Runtime.Serialization.Protobuf;

namespace GameServer
{
    public class GameSession : IGameServerService, IGameServiceMethodCaller
    {
        readonly State state;
        readonly Socket socket;
        readonly IGameClientService client;
        string account;
        Character character;

        public GameSession(State state, Socket socket)
        {
            this.state = state;
            this.socket = socket;
            client = new GameClientServiceProxy(this);
        }

        public void Run()
        {
            GameServerServiceMethodInvoker invoker = new GameServerServiceMethodInvoker();
            byte[] frame;
            while ((frame = StandInServer.ReadFrame(socket)) != null)
            {
                Message msg = ProtoSerializer.Deserialize<Message>(frame);
                try
                {
                    lock (state) invoker.Invoke(this, msg.Method, msg.Argument ?? new byte[0]);
                }
                catch (InvalidOperationException e)
                {
                    // Not served in the session's state: the session ends (the connection closes).
                    Console.WriteLine("game: " + account + ": " + e.Message + " Connection closed.");
                    return;
                }
            }
        }

        // Outgoing: the proxy's method id and argument wrapped in a Message frame.
        public void Invoke(object obj, int method, byte[] argument)
        {
            StandInServer.WriteFrame(socket, ProtoSerializer.Serialize(new Message { Method = method, Argument = argument }));
        }

        public void Login(GameLoginRequest req)
        {
            account = req.Authorization.Account;
            Console.WriteLine("game: login " + account);
            GameLoginResponse res = new GameLoginResponse
            {
                Success = true,
                GameRule = new GameRuleData { MaxCharacterCount = state.MaxCharacterCount, AddictionCategory = GameAddictionCategory.Account },
                Account = new AccountData { PayMoneyOfDay = 0, PayMoneyOfMonth = 0 },
                User = new UserData { PayMoneyOfDay = 0, PayMoneyOfMonth = 0 }
            };
            res.Characters.AddRange(state.Characters(account).Select(c => c.Data));
            client.LoginResponse(res);
        }

        public void NewCharacter(NewCharacterRequest req)
        {
            Character c = state.NewCharacter(account, req.Name);
            client.NewCharacterResponse(new NewCharacterResponse { Success = true, Character = c.Data, ErrMsg = string.Empty });
        }

        public void EnterGame(EnterGameRequest req)
        {
            character = state.Characters(account).FirstOrDefault(c => c.Data.Id == req.Id);
            EnterGameResponse res = new EnterGameResponse { Success = character != null, ErrMsg = character == null ? "角色不存在" : string.Empty, CharacterId = req.Id };
            if (character != null)
            {
                res.GameEntities.AddRange(character.Entities.Values);
                res.UnreadMailCount = character.Mails.Count(m => m.Status == MailStatus.None || m.Status == MailStatus.Unread);
            }
            client.EnterGameResponse(res);
            if (character != null)
            {
                foreach (string m in state.RollMessages)
                {
                    Console.WriteLine("game: roll message " + m);
                    client.RollMessage(new RollMessage { Message = m, Times = 1 });
                }
            }
        }

        public void CharacterSaveTo(CharacterData req)
        {
            character.Data.Name = req.Name;
        }

        // Before a character has entered, the session waits for NewCharacter or EnterGame and serves no entity.
        GameEntityData Store(GameEntityData e)
        {
            if (character == null) throw new InvalidOperationException(e.Name + " sent before entering the game.");
            GameEntityData old;
            e.Id = character.Entities.TryGetValue(e.Name, out old) ? old.Id : state.NextId();
            character.Entities[e.Name] = e;
            return e;
        }

        public void GameEntityCreated(GameEntityData req) { client.GameEntityCreated(Store(req)); }

        public void GameEntityUpdated(GameEntityData req) { client.GameEntityUpdated(Store(req)); }

        public void GameEntityUpdatedS(EntityUpdateRequest req)
        {
            EntityUpdateResponse res = new EntityUpdateResponse();
            foreach (GameEntityData e in req.GameEntities) res.GameEntities.Add(Store(e));
            client.GameEntityUpdatedS(res);
        }

        // Binding a visitor: the account's characters move to the new name, unless that name already has some.
        public void ChangeAccount(ChangeAccountRequest req)
        {
            if (state.Characters(req.Name).Count > 0 && req.Name != account)
            {
                client.ChangeAccountResult(new ChangeAccountResponse { Success = false, Value = "该帐号已有角色" });
                return;
            }
            List<Character> mine = state.Characters(account);
            state.Accounts.Remove(account);
            state.Accounts[req.Name] = mine;
            account = req.Name;
            client.ChangeAccountResult(new ChangeAccountResponse { Success = true, Value = req.Name });
        }

        List<MailData> Mails() { return character.Mails.Where(m => m.Status != MailStatus.Deleted).ToList(); }

        public void GetMails(GetMailsRequest req)
        {
            List<MailData> all = Mails();
            GetMailsResponse res = new GetMailsResponse { Total = all.Count, Index = req.Index };
            res.Items.AddRange(all.Skip(req.Index).Take(req.Count));
            client.GetMailsResult(res);
        }

        MailData Find(long id) { return character.Mails.FirstOrDefault(m => m.Id == id); }

        public void ReadMail(IdMessage req)
        {
            MailData m = Find(req.Id);
            if (m != null && (m.Status == MailStatus.None || m.Status == MailStatus.Unread)) m.Status = MailStatus.Read;
            client.MailUpdated(m ?? new MailData { Id = req.Id });
        }

        public void ReceiveMail(IdMessage req)
        {
            MailData m = Find(req.Id);
            if (m != null && m.Status != MailStatus.Deleted) m.Status = MailStatus.Received;
            client.MailReceived(m ?? new MailData { Id = req.Id });
        }

        public void ReceiveAllMail()
        {
            AbstractMailDataListResponse res = new AbstractMailDataListResponse();
            foreach (MailData m in Mails().Where(m => m.Status != MailStatus.Received && m.AwardString != "[]"))
            {
                m.Status = MailStatus.Received;
                res.Items.Add(new AbstractMailData { Id = m.Id, Status = m.Status });
            }
            client.MailListReceived(res);
        }

        public void DeleteMail(IdMessage req)
        {
            MailData m = Find(req.Id);
            if (m != null) m.Status = MailStatus.Deleted;
            client.MailDeleted(new IdMessage { Id = req.Id });
        }

        // Deletes the mails already read or taken (Forcible: every mail).
        public void DeleteAllMail(DeleteAllMailRequest req)
        {
            AbstractMailDataListResponse res = new AbstractMailDataListResponse();
            foreach (MailData m in Mails().Where(m => req.Forcible || m.Status == MailStatus.Received || (m.Status == MailStatus.Read && m.AwardString == "[]")))
            {
                m.Status = MailStatus.Deleted;
                res.Items.Add(new AbstractMailData { Id = m.Id, Status = m.Status });
            }
            client.MailListDeleted(res);
        }

        public void GetTotalPay(TotalPayRequest req)
        {
            client.GetTotalPay(new TotalPayResponse { TotalPay = (int)character.Data.Totalpay });
        }

        public void RandPlayer(RandPlayerRequest req)
        {
            RandPlayerResponse res = new RandPlayerResponse();
            foreach (Character c in state.Accounts.Values.SelectMany(l => l).Where(c => c != character).Take(5))
                res.Player.Add(new RandPlayerData { Name = c.Data.Name });
            client.RandPlayer(res);
        }
    }
}
