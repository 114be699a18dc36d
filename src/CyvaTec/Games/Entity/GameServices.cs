/*
 * Carries game remote calls as protobuf messages together with matching proxy and invoker pairs. A
 * proxy implements a service interface by serializing each argument and handing its caller an
 * integer method id along with the bytes. An invoker takes such an id and bytes, deserializes the
 * message type named in that case, and calls the same-named method on a target object; it throws
 * for any unknown id. Every message here uses only field 1: list fields are created lazily and
 * written as one sub-item per element, scalar fields record presence through the base ProtoObject
 * flag, ReadFrom skips unknown tags, and ToString prints compact JSON-like text. A proxy's ids
 * must equal the cases of the invoker that receives them: the server proxy's ids appear in both
 * server invokers, and the client proxy's ids in the client invoker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CyvaTec.Games.Runtime.Serialization.Protobuf;
namespace CyvaTec.Games.Entity
{
        /// <summary>
        /// Message holding a repeated list of GameEntityData under field 1. It is the argument of
        /// GameEntityUpdatedS in both server-side invokers below and has the same shape as
        /// EntityUpdateResponse.
        /// </summary>
        public class EntityUpdateRequest : ProtoObject
        {
            /// <summary>
            /// Stays null until GameEntities is first read or ReadFrom adds an item. WriteTo and
            /// ToString therefore test the field directly rather than going through the property,
            /// which would allocate a list.
            /// </summary>
            private List<GameEntityData> _gameEntities;
            public EntityUpdateRequest()
            {
            }
            /// <summary>
            /// Getter only, so callers mutate the returned list in place and cannot replace it.
            /// Reading it on an empty message creates and keeps an empty list as a side effect.
            /// </summary>
            public List<GameEntityData> GameEntities
            {
                get
                {
                    if (_gameEntities == null)
                    {
                        _gameEntities = new List<GameEntityData>();
                    }
                    return _gameEntities;
                }
            }
            /// <summary>
            /// Writes one field-1 entry per element, in list order, each wrapped in its own
            /// sub-item around the element's WriteTo. A null or empty list writes nothing, and the
            /// receiver then ends up with no entries.
            /// </summary>
            public override void WriteTo(ProtoWriter writer)
            {
                // The Count test only avoids entering the loop; an empty list and a null one
                // produce the same bytes.
                if (_gameEntities != null && _gameEntities.Count > 0)
                {
                    for (int i = 0; i < _gameEntities.Count; i++)
                    {
                        // fixed tag (1, StartGroup)
                        writer.WriteFieldHeader(1, WireType.StartGroup);
                        // The token returned by StartSubItem must be handed back to EndSubItem
                        // after the nested write. Each iteration opens and closes its own token,
                        // so consecutive entries are siblings rather than nested in one another.
                        SubItemToken __ProtoReferenceToken_1 = writer.StartSubItem(_gameEntities[i]);
                        _gameEntities[i].WriteTo(writer);
                        writer.EndSubItem(__ProtoReferenceToken_1);
                    }
                }
            }
            /// <summary>
            /// Reads field headers until the reader reports none left. Every field-1 entry becomes
            /// one new GameEntityData appended in wire order, so three entries on the wire give a
            /// list of three.
            /// </summary>
            public override void ReadFrom(ProtoReader reader)
            {
                uint tag;
                while (reader.TryReadFieldHeader(out tag))
                {
                    switch (tag)
                    {
                        case 1:
                            {
                                // The sub-item is opened before the nested ReadFrom and closed
                                // after it, mirroring WriteTo. This way the item reads only its
                                // own fields, and the loop resumes at the next header of this
                                // message.
                                var __ProtoReferenceToken_1 = reader.StartSubItem();
                                var __Item1 = new GameEntityData();
                                __Item1.ReadFrom(reader);
                                reader.EndSubItem(__ProtoReferenceToken_1);
                                // Goes through the property so the list is created on the first
                                // item. An existing list is appended to and not cleared, so
                                // reading into a reused instance keeps its earlier entries.
                                GameEntities.Add(__Item1);
                                continue;
                            }
                    }
                    // Reached only by tags the switch does not handle, because case 1 continues
                    // the loop. Skipping them lets a message carrying extra fields still be read.
                    reader.SkipField();
                }
            }
            /// <summary>
            /// Builds text from each entity's own ToString. For example, two entities a and b print
            /// as {"GameEntities":[a,b]}, and no entities print as {}.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                if (_gameEntities != null && _gameEntities.Count > 0)
                {
                    // The key and opening bracket are written only when there is at least one
                    // element. Element 0 is therefore appended before the loop without a
                    // separator, and each later element gets a leading comma.
                    sb.Append("\"").Append("GameEntities").Append("\":[");
                    sb.Append(_gameEntities[0].ToString());
                    for (int i = 1; i < _gameEntities.Count; i++)
                    {
                        sb.Append(",").Append(_gameEntities[i].ToString());
                    }
                    sb.Append("],");
                }
                // Drops the comma left after the last printed field. When nothing was printed, the
                // buffer ends with "{" and is left alone; since its length is at least one, the
                // index is always in range.
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append("}");
                return sb.ToString();
            }
        }
        /// <summary>
        /// Same layout and behavior as EntityUpdateRequest: a list of GameEntityData under field 1.
        /// This is the type passed to the client-side GameEntityUpdatedS.
        /// </summary>
        public class EntityUpdateResponse : ProtoObject
        {
            private List<GameEntityData> _gameEntities;
            public EntityUpdateResponse()
            {
            }
            public List<GameEntityData> GameEntities
            {
                get
                {
                    if (_gameEntities == null)
                    {
                        _gameEntities = new List<GameEntityData>();
                    }
                    return _gameEntities;
                }
            }
            /// <summary>
            /// Encodes exactly as the request type does: one field-1 sub-item per element, and
            /// nothing for a null or empty list.
            /// </summary>
            public override void WriteTo(ProtoWriter writer)
            {
                if (_gameEntities != null && _gameEntities.Count > 0)
                {
                    for (int i = 0; i < _gameEntities.Count; i++)
                    {
                        // fixed tag (1, StartGroup)
                        writer.WriteFieldHeader(1, WireType.StartGroup);
                        SubItemToken __ProtoReferenceToken_1 = writer.StartSubItem(_gameEntities[i]);
                        _gameEntities[i].WriteTo(writer);
                        writer.EndSubItem(__ProtoReferenceToken_1);
                    }
                }
            }
            /// <summary>
            /// Same loop as the request: each field-1 entry appends one decoded entity, and any
            /// other tag is skipped.
            /// </summary>
            public override void ReadFrom(ProtoReader reader)
            {
                uint tag;
                while (reader.TryReadFieldHeader(out tag))
                {
                    switch (tag)
                    {
                        case 1:
                            {
                                var __ProtoReferenceToken_1 = reader.StartSubItem();
                                var __Item1 = new GameEntityData();
                                __Item1.ReadFrom(reader);
                                reader.EndSubItem(__ProtoReferenceToken_1);
                                GameEntities.Add(__Item1);
                                continue;
                            }
                    }
                    reader.SkipField();
                }
            }
            /// <summary>
            /// Same output format as EntityUpdateRequest.ToString, keyed "GameEntities", with {}
            /// when the list is null or empty.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                if (_gameEntities != null && _gameEntities.Count > 0)
                {
                    sb.Append("\"").Append("GameEntities").Append("\":[");
                    sb.Append(_gameEntities[0].ToString());
                    for (int i = 1; i < _gameEntities.Count; i++)
                    {
                        sb.Append(",").Append(_gameEntities[i].ToString());
                    }
                    sb.Append("],");
                }
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append("}");
                return sb.ToString();
            }
        }
        /// <summary>
        /// Message with one optional string, StartTime, under tag 1. It is the argument of
        /// GetTotalPay in the server-side invokers.
        /// </summary>
        public class TotalPayRequest : ProtoObject
        {
            private string _startTime;
            public TotalPayRequest()
            {
            }
            public string StartTime
            {
                get
                {
                    return _startTime;
                }
                set
                {
                    // The flag is set even when the assigned value is null. Assigning null
                    // therefore makes HasStartTime true, while WriteTo, which tests the string
                    // itself, writes nothing.
                    _startTime = value;
                    SetFieldFlag(1);
                }
            }
            /// <summary>
            /// True once StartTime has been assigned, either directly or by ReadFrom. It reports
            /// the base flag for field 1, not whether the string is non-null.
            /// </summary>
            public bool HasStartTime
            {
                get
                {
                    return HasFieldFlag(1);
                }
            }
            public override void WriteTo(ProtoWriter writer)
            {
                // Presence on the wire follows the string value: a null StartTime omits field 1,
                // while an empty string still writes it.
                if (_startTime != null)
                {
                    // fixed tag (1, String)
                    writer.WriteFieldHeader(1, WireType.String);
                    writer.WriteString(_startTime);
                }
            }
            public override void ReadFrom(ProtoReader reader)
            {
                uint tag;
                while (reader.TryReadFieldHeader(out tag))
                {
                    switch (tag)
                    {
                        case 1:
                            // Assigning through the property also sets the field flag, so
                            // HasStartTime is true after field 1 has been read.
                            StartTime = reader.ReadString();
                            continue;
                    }
                    reader.SkipField();
                }
            }
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                // Printing depends on the flag, not the value. An unassigned message prints {},
                // and StartTime set to "x" prints {"StartTime":"x"}.
                if (HasFieldFlag(1))
                {
                    sb.Append("\"").Append("StartTime").Append("\":")
                        .Append("\"").Append(_startTime).Append("\"")
                        .Append(",");
                }
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append("}");
                return sb.ToString();
            }
        }
        /// <summary>
        /// Message carrying one int, TotalPay, under tag 1. The client-side GetTotalPay receives
        /// it.
        /// </summary>
        public class TotalPayResponse : ProtoObject
        {
            private int _totalPay;
            public TotalPayResponse()
            {
            }
            public int TotalPay
            {
                get
                {
                    return _totalPay;
                }
                set
                {
                    _totalPay = value;
                    SetFieldFlag(1);
                }
            }
            public bool HasTotalPay
            {
                get
                {
                    return HasFieldFlag(1);
                }
            }
            /// <summary>
            /// Unlike the string message, this writes field 1 every time, even when TotalPay was
            /// never assigned. The receiver's ReadFrom then sets the value (0 by default), and its
            /// HasTotalPay becomes true.
            /// </summary>
            public override void WriteTo(ProtoWriter writer)
            {
                // fixed tag (1, Variant)
                writer.WriteFieldHeader(1, WireType.Variant);
                writer.WriteInt32(_totalPay);
            }
            public override void ReadFrom(ProtoReader reader)
            {
                uint tag;
                while (reader.TryReadFieldHeader(out tag))
                {
                    switch (tag)
                    {
                        case 1:
                            // The setter marks field 1 as present, so a decoded message always
                            // reports HasTotalPay once the field arrives.
                            TotalPay = reader.ReadInt32();
                            continue;
                    }
                    reader.SkipField();
                }
            }
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                // Output depends on the flag. For example, TotalPay = 250 prints {"TotalPay":250},
                // while an instance never assigned prints {} even though its value reads as 0.
                if (HasFieldFlag(1))
                {
                    sb.Append("\"").Append("TotalPay").Append("\":")
                        .Append(_totalPay)
                        .Append(",");
                }
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append("}");
                return sb.ToString();
            }
        }
        /// <summary>
        /// Request with one int, Num, under tag 1. It is the argument of RandPlayer in the
        /// server-side invokers.
        /// </summary>
        public class RandPlayerRequest : ProtoObject
        {
            private int _num;
            public RandPlayerRequest()
            {
            }
            public int Num
            {
                get
                {
                    return _num;
                }
                set
                {
                    _num = value;
                    SetFieldFlag(1);
                }
            }
            public bool HasNum
            {
                get
                {
                    return HasFieldFlag(1);
                }
            }
            /// <summary>
            /// Like TotalPayResponse, this always writes Num regardless of HasNum, sending 0 when
            /// it was never assigned.
            /// </summary>
            public override void WriteTo(ProtoWriter writer)
            {
                // fixed tag (1, Variant)
                writer.WriteFieldHeader(1, WireType.Variant);
                writer.WriteInt32(_num);
            }
            public override void ReadFrom(ProtoReader reader)
            {
                uint tag;
                while (reader.TryReadFieldHeader(out tag))
                {
                    switch (tag)
                    {
                        case 1:
                            Num = reader.ReadInt32();
                            continue;
                    }
                    reader.SkipField();
                }
            }
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                // Gated by the flag, so a decoded request prints {"Num":n}, while a fresh one
                // prints {}.
                if (HasFieldFlag(1))
                {
                    sb.Append("\"").Append("Num").Append("\":")
                        .Append(_num)
                        .Append(",");
                }
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append("}");
                return sb.ToString();
            }
        }
        /// <summary>
        /// Response holding a repeated list of RandPlayerData under field 1. The client-side
        /// RandPlayer receives it.
        /// </summary>
        public class RandPlayerResponse : ProtoObject
        {
            /// <summary>
            /// Lazily created like the entity lists: null until Player is read or an item is
            /// decoded.
            /// </summary>
            private List<RandPlayerData> _player;
            public RandPlayerResponse()
            {
            }
            public List<RandPlayerData> Player
            {
                get
                {
                    if (_player == null)
                    {
                        _player = new List<RandPlayerData>();
                    }
                    return _player;
                }
            }
            /// <summary>
            /// For each player, writes a field-1 header and then the element inside its own
            /// sub-item. Nothing is written for a null or empty list.
            /// </summary>
            public override void WriteTo(ProtoWriter writer)
            {
                if (_player != null && _player.Count > 0)
                {
                    for (int i = 0; i < _player.Count; i++)
                    {
                        // fixed tag (1, StartGroup)
                        writer.WriteFieldHeader(1, WireType.StartGroup);
                        SubItemToken __ProtoReferenceToken_1 = writer.StartSubItem(_player[i]);
                        _player[i].WriteTo(writer);
                        writer.EndSubItem(__ProtoReferenceToken_1);
                    }
                }
            }
            public override void ReadFrom(ProtoReader reader)
            {
                uint tag;
                while (reader.TryReadFieldHeader(out tag))
                {
                    switch (tag)
                    {
                        case 1:
                            {
                                var __ProtoReferenceToken_1 = reader.StartSubItem();
                                var __Item1 = new RandPlayerData();
                                __Item1.ReadFrom(reader);
                                reader.EndSubItem(__ProtoReferenceToken_1);
                                // Appends in wire order through the lazy property with no
                                // duplicate check, so a player sent twice appears twice.
                                Player.Add(__Item1);
                                continue;
                            }
                    }
                    reader.SkipField();
                }
            }
            /// <summary>
            /// Prints {"Player":[...]} using each element's ToString, or {} when the list is null
            /// or empty.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                if (_player != null && _player.Count > 0)
                {
                    sb.Append("\"").Append("Player").Append("\":[");
                    sb.Append(_player[0].ToString());
                    for (int i = 1; i < _player.Count; i++)
                    {
                        sb.Append(",").Append(_player[i].ToString());
                    }
                    sb.Append("],");
                }
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append("}");
                return sb.ToString();
            }
        }
    /// <summary>
    /// Dispatcher for IGameServerGameService that maps an integer method id and its payload bytes
    /// to a call on the target object. Its ids match the ones GameServerGameServiceProxy sends for
    /// the same method names.
    /// </summary>
    public class GameServerGameServiceMethodInvoker : IGameServiceMethodInvoker
    {
            public GameServerGameServiceMethodInvoker()
            {
            }
            /// <summary>
            /// The target is cast inside each case, so an obj that does not implement the interface
            /// throws InvalidCastException only once a listed id arrives. The payload is
            /// deserialized into that case's message type before the method is called directly.
            /// </summary>
            public void Invoke(object obj, int method, byte[] bytes)
            {
                switch (method)
                {
                    case 148531504:
                        ((IGameServerGameService)obj).CharacterSaveTo(ProtoSerializer.Deserialize<CharacterData>(bytes));
                        break;
                    case 849112889:
                        ((IGameServerGameService)obj).GameEntityCreated(ProtoSerializer.Deserialize<GameEntityData>(bytes));
                        break;
                    case -264396353:
                        ((IGameServerGameService)obj).GameEntityUpdated(ProtoSerializer.Deserialize<GameEntityData>(bytes));
                        break;
                    case 1847768300:
                        ((IGameServerGameService)obj).GameEntityUpdatedS(ProtoSerializer.Deserialize<EntityUpdateRequest>(bytes));
                        break;
                    case -2043488888:
                        ((IGameServerGameService)obj).ChangeAccount(ProtoSerializer.Deserialize<ChangeAccountRequest>(bytes));
                        break;
                    case 427309976:
                        ((IGameServerGameService)obj).GetMails(ProtoSerializer.Deserialize<GetMailsRequest>(bytes));
                        break;
                    // ReadMail, DeleteMail and ReceiveMail all decode IdMessage, so only the
                    // method id selects which of the three runs.
                    case 966610541:
                        ((IGameServerGameService)obj).ReadMail(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -2111641835:
                        ((IGameServerGameService)obj).DeleteMail(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -1387298682:
                        ((IGameServerGameService)obj).ReceiveMail(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -1274052268:
                        ((IGameServerGameService)obj).DeleteAllMail(ProtoSerializer.Deserialize<DeleteAllMailRequest>(bytes));
                        break;
                    // Takes no message: the bytes are not read here, which matches the proxy
                    // sending null for ReceiveAllMail.
                    case 1170930173:
                        ((IGameServerGameService)obj).ReceiveAllMail();
                        break;
                    case 912055845:
                        ((IGameServerGameService)obj).GetTotalPay(ProtoSerializer.Deserialize<TotalPayRequest>(bytes));
                        break;
                    case -1587201941:
                        ((IGameServerGameService)obj).RandPlayer(ProtoSerializer.Deserialize<RandPlayerRequest>(bytes));
                        break;
                // Any id not listed throws with that id in the text, for example "12345 not
                // found.". This includes ids that only the client proxy sends.
                default:
                    throw new InvalidOperationException(string.Format("{0} not found.", method));
                }
            }
        }

        /// <summary>
        /// GameServerService Proxy
        /// </summary>
        /// <inheritdoc cref="IGameServerGameService"/>
        /// <remarks>
        /// WARNING: This code was generated by a tool. If you modify this file, your changes may be overriden if the code is regenerated.
        /// </remarks>
        public class GameServerGameServiceProxy : IGameServerGameService
        {
            /// <summary>
            /// Outgoing transport, assigned once in the constructor and never null afterward.
            /// </summary>
            private readonly IGameServiceMethodCaller caller;
            /// <summary>
            /// Rejects a null caller up front so that the methods can use it without checking.
            /// </summary>
            public GameServerGameServiceProxy(IGameServiceMethodCaller caller)
            {
                if (caller == null)
                {
                    throw new ArgumentNullException("caller");
                }
                this.caller = caller;
            }
            /// <summary>
            /// Each method serializes its argument and passes this proxy, the method's id and the
            /// bytes to the caller. The id must equal the case in the receiving invoker; here it is
            /// 148531504, which appears in both server invokers.
            /// </summary>
            public void CharacterSaveTo(CharacterData req)
            {
                caller.Invoke(this, 148531504, ProtoSerializer.Serialize(req));
            }
            public void GameEntityCreated(GameEntityData req)
            {
                caller.Invoke(this, 849112889, ProtoSerializer.Serialize(req));
            }
            public void GameEntityUpdated(GameEntityData req)
            {
                caller.Invoke(this, -264396353, ProtoSerializer.Serialize(req));
            }
            public void GameEntityUpdatedS(EntityUpdateRequest req)
            {
                caller.Invoke(this, 1847768300, ProtoSerializer.Serialize(req));
            }
            public void ChangeAccount(ChangeAccountRequest req)
            {
                caller.Invoke(this, -2043488888, ProtoSerializer.Serialize(req));
            }
            public void GetMails(GetMailsRequest req)
            {
                caller.Invoke(this, 427309976, ProtoSerializer.Serialize(req));
            }
            public void ReadMail(IdMessage req)
            {
                caller.Invoke(this, 966610541, ProtoSerializer.Serialize(req));
            }
            public void DeleteMail(IdMessage req)
            {
                caller.Invoke(this, -2111641835, ProtoSerializer.Serialize(req));
            }
            public void ReceiveMail(IdMessage req)
            {
                caller.Invoke(this, -1387298682, ProtoSerializer.Serialize(req));
            }
            public void DeleteAllMail(DeleteAllMailRequest req)
            {
                caller.Invoke(this, -1274052268, ProtoSerializer.Serialize(req));
            }
            /// <summary>
            /// The only method without an argument. It passes null bytes, and the invoker's case
            /// for this id deserializes nothing.
            /// </summary>
            public void ReceiveAllMail()
            {
                caller.Invoke(this, 1170930173, null);
            }
            public void GetTotalPay(TotalPayRequest req)
            {
                caller.Invoke(this, 912055845, ProtoSerializer.Serialize(req));
            }
            public void RandPlayer(RandPlayerRequest req)
            {
                caller.Invoke(this, -1587201941, ProtoSerializer.Serialize(req));
            }
        }

        /// <summary>
        /// GameClientService MethodInvoker
        /// </summary>
        /// <inheritdoc cref="IGameClientService"/>
        public class GameClientServiceMethodInvoker : IGameServiceMethodInvoker
        {
            public GameClientServiceMethodInvoker()
            {
            }
            /// <summary>
            /// Dispatcher for IGameClientService that casts obj, decodes the payload as the type
            /// each case names and calls the same-named method. Unknown ids throw
            /// InvalidOperationException.
            /// </summary>
            public void Invoke(object obj, int method, byte[] bytes)
            {
                switch (method)
                {
                    case 680425544:
                        ((IGameClientService)obj).Disconnect(ProtoSerializer.Deserialize<DisconnectionRequest>(bytes));
                        break;
                    case -1079368556:
                        ((IGameClientService)obj).ShowError(ProtoSerializer.Deserialize<GameErrorRequest>(bytes));
                        break;
                    case -59068346:
                        ((IGameClientService)obj).SystemMessage(ProtoSerializer.Deserialize<SystemMessage>(bytes));
                        break;
                    case 1939264099:
                        ((IGameClientService)obj).RollMessage(ProtoSerializer.Deserialize<RollMessage>(bytes));
                        break;
                    case 84378683:
                        ((IGameClientService)obj).AccountUpdated(ProtoSerializer.Deserialize<AccountData>(bytes));
                        break;
                    case -2138330702:
                        ((IGameClientService)obj).UserUpdated(ProtoSerializer.Deserialize<UserData>(bytes));
                        break;
                    case 1104390582:
                        ((IGameClientService)obj).CharacterUpdated(ProtoSerializer.Deserialize<CharacterData>(bytes));
                        break;
                    case 397383181:
                        ((IGameClientService)obj).LoginResponse(ProtoSerializer.Deserialize<GameLoginResponse>(bytes));
                        break;
                    case -1785095181:
                        ((IGameClientService)obj).NewCharacterResponse(ProtoSerializer.Deserialize<NewCharacterResponse>(bytes));
                        break;
                    case -1311999466:
                        ((IGameClientService)obj).EnterGameResponse(ProtoSerializer.Deserialize<EnterGameResponse>(bytes));
                        break;
                    // The client GameEntityCreated has its own id, distinct from the server's
                    // 849112889. A payload sent for this method by one side's proxy therefore
                    // falls to the default branch in the other side's invoker.
                    case 734098839:
                        ((IGameClientService)obj).GameEntityCreated(ProtoSerializer.Deserialize<GameEntityData>(bytes));
                        break;
                    case 50532319:
                        ((IGameClientService)obj).GameEntityUpdated(ProtoSerializer.Deserialize<GameEntityData>(bytes));
                        break;
                    // Decodes EntityUpdateResponse, the client counterpart of the
                    // EntityUpdateRequest decoded for the server's GameEntityUpdatedS.
                    case -680575322:
                        ((IGameClientService)obj).GameEntityUpdatedS(ProtoSerializer.Deserialize<EntityUpdateResponse>(bytes));
                        break;
                    case -1679389580:
                        ((IGameClientService)obj).ChangeAccountResult(ProtoSerializer.Deserialize<ChangeAccountResponse>(bytes));
                        break;
                    case -1852180846:
                        ((IGameClientService)obj).GetMailsResult(ProtoSerializer.Deserialize<GetMailsResponse>(bytes));
                        break;
                    // MailCreated, MailUpdated and MailReceived all decode MailData, so the id
                    // alone decides which one is called.
                    case 1456374491:
                        ((IGameClientService)obj).MailCreated(ProtoSerializer.Deserialize<MailData>(bytes));
                        break;
                    case 1458237026:
                        ((IGameClientService)obj).MailUpdated(ProtoSerializer.Deserialize<MailData>(bytes));
                        break;
                    case -359887230:
                        ((IGameClientService)obj).MailDeleted(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -878933685:
                        ((IGameClientService)obj).MailReceived(ProtoSerializer.Deserialize<MailData>(bytes));
                        break;
                    // MailListDeleted and MailListReceived decode the same type,
                    // AbstractMailDataListResponse, and differ only by id.
                    case 876653070:
                        ((IGameClientService)obj).MailListDeleted(ProtoSerializer.Deserialize<AbstractMailDataListResponse>(bytes));
                        break;
                    case -1748423617:
                        ((IGameClientService)obj).MailListReceived(ProtoSerializer.Deserialize<AbstractMailDataListResponse>(bytes));
                        break;
                    case -140049371:
                        ((IGameClientService)obj).GetTotalPay(ProtoSerializer.Deserialize<TotalPayResponse>(bytes));
                        break;
                    case 1563087308:
                        ((IGameClientService)obj).RandPlayer(ProtoSerializer.Deserialize<RandPlayerResponse>(bytes));
                        break;
                // Ids outside this list, including every server-side id, throw with the id in the
                // message.
                default:
                    throw new InvalidOperationException(string.Format("{0} not found.", method));
                }
            }
        }

        /// <summary>
        /// GameClientService Proxy
        /// </summary>
        /// <inheritdoc cref="IGameClientService"/>
        /// <remarks>
        /// WARNING: This code was generated by a tool. If you modify this file, your changes may be overriden if the code is regenerated.
        /// </remarks>
        public class GameClientServiceProxy : IGameClientService
        {
            /// <summary>
            /// Same role as in the server proxy: a transport that is non-null for every method.
            /// </summary>
            private readonly IGameServiceMethodCaller caller;
            public GameClientServiceProxy(IGameServiceMethodCaller caller)
            {
                if (caller == null)
                {
                    throw new ArgumentNullException("caller");
                }
                this.caller = caller;
            }
            /// <summary>
            /// Each method sends the id that GameClientServiceMethodInvoker switches on for the
            /// same-named method, for example 680425544 for Disconnect.
            /// </summary>
            public void Disconnect(DisconnectionRequest req)
            {
                caller.Invoke(this, 680425544, ProtoSerializer.Serialize(req));
            }
            public void ShowError(GameErrorRequest req)
            {
                caller.Invoke(this, -1079368556, ProtoSerializer.Serialize(req));
            }
            public void SystemMessage(SystemMessage req)
            {
                caller.Invoke(this, -59068346, ProtoSerializer.Serialize(req));
            }
            public void RollMessage(RollMessage req)
            {
                caller.Invoke(this, 1939264099, ProtoSerializer.Serialize(req));
            }
            public void AccountUpdated(AccountData req)
            {
                caller.Invoke(this, 84378683, ProtoSerializer.Serialize(req));
            }
            public void UserUpdated(UserData req)
            {
                caller.Invoke(this, -2138330702, ProtoSerializer.Serialize(req));
            }
            public void CharacterUpdated(CharacterData req)
            {
                caller.Invoke(this, 1104390582, ProtoSerializer.Serialize(req));
            }
            public void LoginResponse(GameLoginResponse req)
            {
                caller.Invoke(this, 397383181, ProtoSerializer.Serialize(req));
            }
            public void NewCharacterResponse(NewCharacterResponse req)
            {
                caller.Invoke(this, -1785095181, ProtoSerializer.Serialize(req));
            }
            public void EnterGameResponse(EnterGameResponse req)
            {
                caller.Invoke(this, -1311999466, ProtoSerializer.Serialize(req));
            }
            public void GameEntityCreated(GameEntityData req)
            {
                caller.Invoke(this, 734098839, ProtoSerializer.Serialize(req));
            }
            public void GameEntityUpdated(GameEntityData req)
            {
                caller.Invoke(this, 50532319, ProtoSerializer.Serialize(req));
            }
            /// <summary>
            /// Sends an EntityUpdateResponse, which the client invoker reads back as the same type
            /// under -680575322.
            /// </summary>
            public void GameEntityUpdatedS(EntityUpdateResponse req)
            {
                caller.Invoke(this, -680575322, ProtoSerializer.Serialize(req));
            }
            public void ChangeAccountResult(ChangeAccountResponse req)
            {
                caller.Invoke(this, -1679389580, ProtoSerializer.Serialize(req));
            }
            public void GetMailsResult(GetMailsResponse req)
            {
                caller.Invoke(this, -1852180846, ProtoSerializer.Serialize(req));
            }
            public void MailCreated(MailData req)
            {
                caller.Invoke(this, 1456374491, ProtoSerializer.Serialize(req));
            }
            public void MailUpdated(MailData req)
            {
                caller.Invoke(this, 1458237026, ProtoSerializer.Serialize(req));
            }
            public void MailDeleted(IdMessage req)
            {
                caller.Invoke(this, -359887230, ProtoSerializer.Serialize(req));
            }
            public void MailReceived(MailData req)
            {
                caller.Invoke(this, -878933685, ProtoSerializer.Serialize(req));
            }
            public void MailListDeleted(AbstractMailDataListResponse req)
            {
                caller.Invoke(this, 876653070, ProtoSerializer.Serialize(req));
            }
            public void MailListReceived(AbstractMailDataListResponse req)
            {
                caller.Invoke(this, -1748423617, ProtoSerializer.Serialize(req));
            }
            public void GetTotalPay(TotalPayResponse req)
            {
                caller.Invoke(this, -140049371, ProtoSerializer.Serialize(req));
            }
            public void RandPlayer(RandPlayerResponse req)
            {
                caller.Invoke(this, 1563087308, ProtoSerializer.Serialize(req));
            }
        }

        /// <summary>
        /// GameServerService MethodInvoker
        /// </summary>
        /// <inheritdoc cref="IGameServerService"/>
        public class GameServerServiceMethodInvoker : IGameServiceMethodInvoker
        {
            public GameServerServiceMethodInvoker()
            {
            }
            /// <summary>
            /// Dispatcher for IGameServerService. It uses the same ids and payload types as
            /// GameServerGameServiceMethodInvoker plus three extra ids, so anything
            /// GameServerGameServiceProxy sends is accepted by either server invoker.
            /// </summary>
            public void Invoke(object obj, int method, byte[] bytes)
            {
                switch (method)
                {
                    // The ids for Login, NewCharacter and EnterGame appear only in this invoker;
                    // sent to GameServerGameServiceMethodInvoker, they reach its default branch
                    // and throw.
                    case 1021769117:
                        ((IGameServerService)obj).Login(ProtoSerializer.Deserialize<GameLoginRequest>(bytes));
                        break;
                    case 838797144:
                        ((IGameServerService)obj).NewCharacter(ProtoSerializer.Deserialize<NewCharacterRequest>(bytes));
                        break;
                    case 2043634256:
                        ((IGameServerService)obj).EnterGame(ProtoSerializer.Deserialize<EnterGameRequest>(bytes));
                        break;
                    // From here on, each id and its payload type match the other server invoker
                    // case for case.
                    case 148531504:
                        ((IGameServerService)obj).CharacterSaveTo(ProtoSerializer.Deserialize<CharacterData>(bytes));
                        break;
                    case 849112889:
                        ((IGameServerService)obj).GameEntityCreated(ProtoSerializer.Deserialize<GameEntityData>(bytes));
                        break;
                    case -264396353:
                        ((IGameServerService)obj).GameEntityUpdated(ProtoSerializer.Deserialize<GameEntityData>(bytes));
                        break;
                    case 1847768300:
                        ((IGameServerService)obj).GameEntityUpdatedS(ProtoSerializer.Deserialize<EntityUpdateRequest>(bytes));
                        break;
                    case -2043488888:
                        ((IGameServerService)obj).ChangeAccount(ProtoSerializer.Deserialize<ChangeAccountRequest>(bytes));
                        break;
                    case 427309976:
                        ((IGameServerService)obj).GetMails(ProtoSerializer.Deserialize<GetMailsRequest>(bytes));
                        break;
                    case 966610541:
                        ((IGameServerService)obj).ReadMail(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -2111641835:
                        ((IGameServerService)obj).DeleteMail(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -1387298682:
                        ((IGameServerService)obj).ReceiveMail(ProtoSerializer.Deserialize<IdMessage>(bytes));
                        break;
                    case -1274052268:
                        ((IGameServerService)obj).DeleteAllMail(ProtoSerializer.Deserialize<DeleteAllMailRequest>(bytes));
                        break;
                    // As in the other server invoker, no payload is read for this id, so null
                    // bytes are accepted.
                    case 1170930173:
                        ((IGameServerService)obj).ReceiveAllMail();
                        break;
                    case 912055845:
                        ((IGameServerService)obj).GetTotalPay(ProtoSerializer.Deserialize<TotalPayRequest>(bytes));
                        break;
                    case -1587201941:
                        ((IGameServerService)obj).RandPlayer(ProtoSerializer.Deserialize<RandPlayerRequest>(bytes));
                        break;
                // Unlisted ids throw an InvalidOperationException that names the id.
                default:
                    throw new InvalidOperationException(string.Format("{0} not found.", method));
                }
            }
        }
}
