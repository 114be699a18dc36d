/*
 * Turns each IGameServerService call into one caller.Invoke that carries the proxy itself, a fixed
 * integer method id and the request serialized with ProtoSerializer. The caller passed to the
 * constructor is the only dependency, and every request goes through it. Each of the sixteen
 * methods uses a distinct id, which identifies the called method to the receiving side, so an id
 * must not be reused or changed on one side alone. ReceiveAllMail takes no request and sends a
 * null argument in place of serialized bytes.
 */
using System;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Runtime.Serialization.Protobuf;

namespace CyvaTec.Games.Entity {
    /// <summary>
    /// 自动生成的跨服务通讯代理，请不要自行修改。
    /// <remarks>
    /// IGameServerService服务的通讯代理，是由工具自动生成。它实现了IGameServerService接口，
    /// ****当调用代理对象的方法时，实际上是调用IGameServiceMethodCaller.Invoke方法，并附上了相关参数及代理方法的信息。****
    /// 在IGameServiceMethodCaller.Invoke方法中，应该实现通讯过程，如将参数个数，参数类型，代理方法的元数据信息通过网络发送给服务端。
    /// </remarks>
    /// </summary>
    public class GameServerServiceProxy: IGameServerService {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so the methods below need no null
        /// check.
        /// </summary>
        private readonly IGameServiceMethodCaller caller;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="caller">
        /// 代理方法调用器<see cref="IGameServiceMethodCaller"/>。
        /// </param>
        public GameServerServiceProxy(IGameServiceMethodCaller caller) {
            // Failing here gives an ArgumentNullException at construction, not a
            // NullReferenceException on the first call.
            if (caller == null) {
                throw new ArgumentNullException("caller");
            }
            this.caller = caller;
        }
        /// <summary>
        /// 登录。
        /// </summary>
        public void Login(CyvaTec.Games.Entity.GameLoginRequest req) {
            // Serialization happens before the call, so the caller receives bytes and never the
            // request object.
            caller.Invoke(this, 1021769117, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 创建角色。
        /// </summary>
        public void NewCharacter(CyvaTec.Games.Entity.NewCharacterRequest req) {
            caller.Invoke(this, 838797144, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 进入游戏。
        /// </summary>
        public void EnterGame(CyvaTec.Games.Entity.EnterGameRequest req) {
            caller.Invoke(this, 2043634256, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 直接保存角色
        /// </summary>
        public void CharacterSaveTo(CyvaTec.Games.Entity.CharacterData req) {
            caller.Invoke(this, 148531504, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 游戏实体创建。
        /// </summary>
        public void GameEntityCreated(CyvaTec.Games.Entity.GameEntityData req) {
            caller.Invoke(this, 849112889, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 游戏实体更新。
        /// </summary>
        public void GameEntityUpdated(CyvaTec.Games.Entity.GameEntityData req) {
            caller.Invoke(this, -264396353, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 游戏实体更新
        /// </summary>
        public void GameEntityUpdatedS(CyvaTec.Games.Entity.EntityUpdateRequest req) {
            // Sends several entity updates in one request, unlike GameEntityUpdated, which sends a
            // single entity.
            caller.Invoke(this, 1847768300, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 绑定帐户
        /// </summary>
        public void ChangeAccount(CyvaTec.Games.Entity.ChangeAccountRequest req) {
            caller.Invoke(this, -2043488888, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 获取邮件列表
        /// </summary>
        public void GetMails(CyvaTec.Games.Entity.GetMailsRequest req) {
            caller.Invoke(this, 427309976, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 阅读邮件
        /// </summary>
        public void ReadMail(CyvaTec.Games.Entity.IdMessage req) {
            caller.Invoke(this, 966610541, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 过期邮件删除
        /// </summary>
        public void DeleteMail(CyvaTec.Games.Entity.IdMessage req) {
            caller.Invoke(this, -2111641835, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 领取道具
        /// </summary>
        public void ReceiveMail(CyvaTec.Games.Entity.IdMessage req) {
            caller.Invoke(this, -1387298682, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 删除全部邮件
        /// </summary>
        public void DeleteAllMail(CyvaTec.Games.Entity.DeleteAllMailRequest req) {
            caller.Invoke(this, -1274052268, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 一键领取邮件
        /// </summary>
        public void ReceiveAllMail() {
            // The null argument means the caller must accept a call that has no payload.
            caller.Invoke(this, 1170930173, null);
        }
        /// <summary>
        /// 获取累计充值
        /// </summary>
        public void GetTotalPay(TotalPayRequest req) {
            caller.Invoke(this, 912055845, ProtoSerializer.Serialize(req));
        }
        /// <summary>
        /// 获取随机玩家
        /// </summary>
        public void RandPlayer(RandPlayerRequest req) {
            caller.Invoke(this, -1587201941, ProtoSerializer.Serialize(req));
        }

    }
}
