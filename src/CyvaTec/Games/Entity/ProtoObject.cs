/*
 * Defines message types that serialize themselves field by field through ProtoWriter and
 * ProtoReader, plus a base class that records which numbered fields have been assigned. Every
 * property setter stores its value and sets the matching presence bit through SetFieldFlag. The
 * Has properties and most of ToString read those bits back. WriteTo emits fields in number order
 * and skips null strings, byte arrays and nested messages. ReadFrom loops over incoming field
 * headers, assigns through the setters so the presence bits follow the data, and skips numbers it
 * does not know. LoginResponse nests EndpointData and GameLoginRequest as sub-items.
 */
using System;
using System.Text;

using CyvaTec.Games.Runtime.Serialization.Protobuf;

namespace CyvaTec.Games.Entity
{
    /// <summary>
    /// Presence bits are kept per instance in an int array, one bit per field number, at bit index
    /// field number minus one.
    /// </summary>
    public abstract class ProtoObject : ISerializable
    {
        #region Public Methods
        /// <summary>
        /// Implementations write each field as a header from WriteFieldHeader, followed by the
        /// matching typed value.
        /// </summary>
        public abstract void WriteTo(ProtoWriter writer);
        /// <summary>
        /// Implementations read until TryReadFieldHeader returns false and never reset earlier
        /// values, so reading into a reused instance merges with what it already held.
        /// </summary>
        public abstract void ReadFrom(ProtoReader reader);
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns false for any index at or beyond the array length, so an instance whose setters
        /// were never called reports every field as absent without indexing the empty array.
        /// </summary>
        protected bool HasFieldFlag(ushort field)
        {
            int index = field - 1;
            int bits = 32;
            // The word is index / 32 and the bit is index % 32; field 3 gives index 2, so it tests
            // mask 4 in word 0.
            return flags.Length > index ? (flags[index / bits] & 1 << index % bits) != 0 : false;
        }
        /// <summary>
        /// Called by every property setter, even when the assigned value is null or default, so
        /// presence means assigned, not non-empty.
        /// </summary>
        protected void SetFieldFlag(ushort field)
        {
            int index = field - 1;
            int bits = 32;
            // The array grows to index + 1 ints, one per field number rather than one per 32,
            // which keeps the length test in HasFieldFlag consistent: after setting field 3 the
            // length is 3, so HasFieldFlag(5) finds 3 > 4 false and returns false.
            if (flags.Length <= index)
            {
                int[] temp = new int[index + 1];
                // Copying keeps the bits already set for lower field numbers.
                if (flags.Length > 0) System.Array.Copy(flags, 0, temp, 0, flags.Length);
                flags = temp;
            }
            flags[index / bits] |= 1 << index % bits;
        }
        #endregion

        #region Inner Fields
        /// <summary>
        /// Shared zero-length starting array for all instances; it is never written, because the
        /// first SetFieldFlag on an instance finds length 0 &lt;= index and replaces it with a
        /// fresh array.
        /// </summary>
        static readonly int[] DefaultFlags = new int[0];
        int[] flags = DefaultFlags;
        #endregion
    }

    /// <summary>
    /// Carries an int in field 1 and an optional byte payload in field 2.
    /// </summary>
    public class Message : ProtoObject
    {
        #region Public Fields
        public int Method { get { return _method; } set { _method = value; this.SetFieldFlag(1); } }
        public byte[] Argument { get { return _argument; } set { _argument = value; this.SetFieldFlag(2); } }
        #endregion

        #region Public Properties
        public bool HasMethod { get { return HasFieldFlag(1); } }
        public bool HasArgument { get { return HasFieldFlag(2); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            // Field 1 is written even when Method was never set, so after a round trip HasMethod
            // is true on the decoded copy, with 0 as the value.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt32(_method);
            // Argument is gated on null, not on its presence flag, so an empty array is still
            // written.
            if (_argument != null)
            {
                writer.WriteFieldHeader(2, WireType.Binary);
                writer.WriteBytes(_argument);
            }
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.Method = reader.ReadInt32(); break;
                    case 2: this.Argument = reader.ReadBytes(); break;
                    // Unknown field numbers are skipped, so input carrying extra fields still
                    // decodes the known ones.
                    default: reader.SkipField(); break;
                }
            }
        }
        /// <summary>
        /// Builds a JSON-like string; Method 5 with bytes 1 and 2 gives
        /// {"Method":5,"Argument":[1,2]}, with each byte printed as a decimal number.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                sb.Append("\"").Append("Method").Append("\":").Append(_method).Append(",");
            }
            // Unlike Method, Argument is shown by content rather than by presence flag, so an
            // array that was set but is null or empty is left out.
            if (_argument != null && _argument.Length > 0)
            {
                sb.Append("\"").Append("Argument").Append("\":[");
                sb.Append(_argument[0]);
                for (int i = 1; i < _argument.Length; i++)
                {
                    sb.Append(",").Append(_argument[i]);
                }
                sb.Append("],");
            }
            // Every entry ends with a comma, so one trailing comma is removed; when nothing was
            // appended the last character is '{' and the result is {}.
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        int _method;
        byte[] _argument;
        #endregion
    }

    /// <summary>
    /// Wraps a single long in field 1; WriteTo always emits it, so HasId is true on any decoded
    /// copy.
    /// </summary>
    public class IdMessage : ProtoObject
    {
        #region Public Fields
        public long Id { get { return _id; } set { _id = value; this.SetFieldFlag(1); } }
        #endregion

        #region Public Properties
        public bool HasId { get { return HasFieldFlag(1); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt64(_id);
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.Id = reader.ReadInt64(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                sb.Append("\"").Append("Id").Append("\":").Append(_id).Append(",");
            }
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        long _id;
        #endregion
    }

    /// <summary>
    /// Holds an account, a long timestamp and a token; the timestamp is always written, while the
    /// two strings are written only when non-null.
    /// </summary>
    public class AuthorizationData : ProtoObject
    {
        #region Public Fields
        public string Account { get { return _account; } set { _account = value; this.SetFieldFlag(1); } }
        public long Timestamp { get { return _timestamp; } set { _timestamp = value; this.SetFieldFlag(2); } }
        public string Token { get { return _token; } set { _token = value; this.SetFieldFlag(3); } }
        #endregion

        #region Public Properties
        public bool HasAccount { get { return HasFieldFlag(1); } }
        public bool HasTimestamp { get { return HasFieldFlag(2); } }
        public bool HasToken { get { return HasFieldFlag(3); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            if (_account != null)
            {
                writer.WriteFieldHeader(1, WireType.String);
                writer.WriteString(_account);
            }
            writer.WriteFieldHeader(2, WireType.Variant);
            writer.WriteInt64(_timestamp);
            if (_token != null)
            {
                writer.WriteFieldHeader(3, WireType.String);
                writer.WriteString(_token);
            }
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.Account = reader.ReadString(); break;
                    case 2: this.Timestamp = reader.ReadInt64(); break;
                    case 3: this.Token = reader.ReadString(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                // A string field whose flag is set but whose value is null prints as empty quotes,
                // because appending a null string adds nothing: setting only Account = null gives
                // {"Account":""}.
                sb.Append("\"").Append("Account").Append("\":").Append("\"").Append(_account).Append("\"").Append(",");
            }
            if (this.HasFieldFlag(2))
            {
                sb.Append("\"").Append("Timestamp").Append("\":").Append(_timestamp).Append(",");
            }
            if (this.HasFieldFlag(3))
            {
                sb.Append("\"").Append("Token").Append("\":").Append("\"").Append(_token).Append("\"").Append(",");
            }
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        string _account;
        long _timestamp;
        string _token;
        #endregion
    }

    /// <summary>
    /// Holds an address string and a ushort port; the port goes through WriteUInt16 and is always
    /// emitted, as 0 if never set.
    /// </summary>
    public class EndpointData : ProtoObject
    {
        #region Public Fields
        public string Address { get { return _address; } set { _address = value; this.SetFieldFlag(1); } }
        public ushort Port { get { return _port; } set { _port = value; this.SetFieldFlag(2); } }
        #endregion

        #region Public Properties
        public bool HasAddress { get { return HasFieldFlag(1); } }
        public bool HasPort { get { return HasFieldFlag(2); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            if (_address != null)
            {
                writer.WriteFieldHeader(1, WireType.String);
                writer.WriteString(_address);
            }
            writer.WriteFieldHeader(2, WireType.Variant);
            writer.WriteUInt16(_port);
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.Address = reader.ReadString(); break;
                    case 2: this.Port = reader.ReadUInt16(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                sb.Append("\"").Append("Address").Append("\":").Append("\"").Append(_address).Append("\"").Append(",");
            }
            if (this.HasFieldFlag(2))
            {
                sb.Append("\"").Append("Port").Append("\":").Append(_port).Append(",");
            }
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        string _address;
        ushort _port;
        #endregion
    }

    /// <summary>
    /// Login input with six fields; the strings are written only when non-null, the two longs in
    /// fields 2 and 4 always, and fields 5 and 6 only when set.
    /// </summary>
    public class LoginRequest : ProtoObject
    {
        #region Public Fields
        public string Name { get { return _name; } set { _name = value; this.SetFieldFlag(1); } }
        public long Timestamp { get { return _timestamp; } set { _timestamp = value; this.SetFieldFlag(2); } }
        public string Token { get { return _token; } set { _token = value; this.SetFieldFlag(3); } }
        public long GameId { get { return _gameId; } set { _gameId = value; this.SetFieldFlag(4); } }
        public bool IsVisitor { get { return _isVisitor; } set { _isVisitor = value; this.SetFieldFlag(5); } }
        public long BirthTimestamp { get { return _birthTimestamp; } set { _birthTimestamp = value; this.SetFieldFlag(6); } }
        #endregion

        #region Public Properties
        public bool HasName { get { return HasFieldFlag(1); } }
        public bool HasTimestamp { get { return HasFieldFlag(2); } }
        public bool HasToken { get { return HasFieldFlag(3); } }
        public bool HasGameId { get { return HasFieldFlag(4); } }
        public bool HasIsVisitor { get { return HasFieldFlag(5); } }
        public bool HasBirthTimestamp { get { return HasFieldFlag(6); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            if (_name != null)
            {
                writer.WriteFieldHeader(1, WireType.String);
                writer.WriteString(_name);
            }
            writer.WriteFieldHeader(2, WireType.Variant);
            writer.WriteInt64(_timestamp);
            if (_token != null)
            {
                writer.WriteFieldHeader(3, WireType.String);
                writer.WriteString(_token);
            }
            writer.WriteFieldHeader(4, WireType.Variant);
            writer.WriteInt64(_gameId);
            // Fields 5 and 6 depend on the presence flag, not on the value, so an explicit
            // IsVisitor = false is sent, while an unset one is not sent at all and stays absent
            // after decoding.
            if (this.HasFieldFlag(5))
            {
                writer.WriteFieldHeader(5, WireType.Variant);
                writer.WriteBoolean(_isVisitor);
            }
            if (this.HasFieldFlag(6))
            {
                writer.WriteFieldHeader(6, WireType.Variant);
                writer.WriteInt64(_birthTimestamp);
            }
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.Name = reader.ReadString(); break;
                    case 2: this.Timestamp = reader.ReadInt64(); break;
                    case 3: this.Token = reader.ReadString(); break;
                    case 4: this.GameId = reader.ReadInt64(); break;
                    case 5: this.IsVisitor = reader.ReadBoolean(); break;
                    case 6: this.BirthTimestamp = reader.ReadInt64(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                sb.Append("\"").Append("Name").Append("\":").Append("\"").Append(_name).Append("\"").Append(",");
            }
            if (this.HasFieldFlag(2))
            {
                sb.Append("\"").Append("Timestamp").Append("\":").Append(_timestamp).Append(",");
            }
            if (this.HasFieldFlag(3))
            {
                sb.Append("\"").Append("Token").Append("\":").Append("\"").Append(_token).Append("\"").Append(",");
            }
            if (this.HasFieldFlag(4))
            {
                sb.Append("\"").Append("GameId").Append("\":").Append(_gameId).Append(",");
            }
            if (this.HasFieldFlag(5))
            {
                // Booleans print as lowercase true or false rather than the .NET True and False.
                sb.Append("\"").Append("IsVisitor").Append("\":").Append(_isVisitor ? "true" : "false").Append(",");
            }
            if (this.HasFieldFlag(6))
            {
                sb.Append("\"").Append("BirthTimestamp").Append("\":").Append(_birthTimestamp).Append(",");
            }
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        string _name;
        long _timestamp;
        string _token;
        long _gameId;
        bool _isVisitor;
        long _birthTimestamp;
        #endregion
    }

    /// <summary>
    /// Login result holding a status enum, an optional message and two nested messages carried as
    /// sub-items.
    /// </summary>
    public class LoginResponse : ProtoObject
    {
        #region Public Fields
        public LoginStatusCode ErrCode { get { return _errCode; } set { _errCode = value; this.SetFieldFlag(1); } }
        public string ErrMsg { get { return _errMsg; } set { _errMsg = value; this.SetFieldFlag(2); } }
        public EndpointData Endpoint { get { return _endpoint; } set { _endpoint = value; this.SetFieldFlag(3); } }
        public GameLoginRequest GameLoginRequest { get { return _gameLoginRequest; } set { _gameLoginRequest = value; this.SetFieldFlag(4); } }
        #endregion

        #region Public Properties
        public bool HasErrCode { get { return HasFieldFlag(1); } }
        public bool HasErrMsg { get { return HasFieldFlag(2); } }
        public bool HasEndpoint { get { return HasFieldFlag(3); } }
        public bool HasGameLoginRequest { get { return HasFieldFlag(4); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            writer.WriteFieldHeader(1, WireType.Variant);
            // The status is always written, so a default LoginStatusCode still reaches the reader.
            writer.WriteEnum(_errCode);
            if (_errMsg != null)
            {
                writer.WriteFieldHeader(2, WireType.String);
                writer.WriteString(_errMsg);
            }
            if (_endpoint != null)
            {
                // Each nested message is framed by StartSubItem and EndSubItem, with the child's
                // WriteTo between them; the token from StartSubItem must be handed back to the
                // matching EndSubItem.
                writer.WriteFieldHeader(3, WireType.StartGroup);
                SubItemToken token = writer.StartSubItem(_endpoint);
                _endpoint.WriteTo(writer);
                writer.EndSubItem(token);
            }
            if (_gameLoginRequest != null)
            {
                writer.WriteFieldHeader(4, WireType.StartGroup);
                SubItemToken token = writer.StartSubItem(_gameLoginRequest);
                _gameLoginRequest.WriteTo(writer);
                writer.EndSubItem(token);
            }
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.ErrCode = reader.ReadEnum<LoginStatusCode>(); break;
                    case 2: this.ErrMsg = reader.ReadString(); break;
                    case 3:
                        {
                            // The child reads between StartSubItem and EndSubItem with the same
                            // token, so its ReadFrom loop covers the nested bytes and the outer
                            // loop then resumes.
                            SubItemToken token = reader.StartSubItem();
                            // A fresh EndpointData is created each time field 3 appears, so a
                            // second occurrence replaces the earlier endpoint instead of merging
                            // into it.
                            this.Endpoint = new EndpointData();
                            this.Endpoint.ReadFrom(reader);
                            reader.EndSubItem(token);
                            break;
                        }
                    case 4:
                        {
                            SubItemToken token = reader.StartSubItem();
                            this.GameLoginRequest = new GameLoginRequest();
                            this.GameLoginRequest.ReadFrom(reader);
                            reader.EndSubItem(token);
                            break;
                        }
                    default: reader.SkipField(); break;
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                // The enum prints as its integer value, not as its name.
                sb.Append("\"").Append("ErrCode").Append("\":").Append((int)_errCode).Append(",");
            }
            if (this.HasFieldFlag(2))
            {
                sb.Append("\"").Append("ErrMsg").Append("\":").Append("\"").Append(_errMsg).Append("\"").Append(",");
            }
            // Nested messages are included when non-null and rendered by their own ToString; an
            // endpoint with only Port = 80 set gives {"Endpoint":{"Port":80}}.
            if (_endpoint != null)
            {
                sb.Append("\"").Append("Endpoint").Append("\":").Append(_endpoint.ToString()).Append(",");
            }
            if (_gameLoginRequest != null)
            {
                sb.Append("\"").Append("GameLoginRequest").Append("\":").Append(_gameLoginRequest.ToString()).Append(",");
            }
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        LoginStatusCode _errCode;
        string _errMsg;
        EndpointData _endpoint;
        GameLoginRequest _gameLoginRequest;
        #endregion
    }

    /// <summary>
    /// Holds an Id, a name and a content string; the Id is always written and the strings only when
    /// non-null.
    /// </summary>
    public class GameEntityData : ProtoObject
    {
        #region Public Fields
        public long Id { get { return _id; } set { _id = value; this.SetFieldFlag(1); } }
        public string Name { get { return _name; } set { _name = value; this.SetFieldFlag(2); } }
        public string Content { get { return _content; } set { _content = value; this.SetFieldFlag(3); } }
        #endregion

        #region Public Properties
        public bool HasId { get { return HasFieldFlag(1); } }
        public bool HasName { get { return HasFieldFlag(2); } }
        public bool HasContent { get { return HasFieldFlag(3); } }
        #endregion

        #region Public Methods
        public override void WriteTo(ProtoWriter writer)
        {
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt64(_id);
            if (_name != null)
            {
                writer.WriteFieldHeader(2, WireType.String);
                writer.WriteString(_name);
            }
            if (_content != null)
            {
                writer.WriteFieldHeader(3, WireType.String);
                writer.WriteString(_content);
            }
        }
        public override void ReadFrom(ProtoReader reader)
        {
            uint field;
            while (reader.TryReadFieldHeader(out field))
            {
                switch (field)
                {
                    case 1: this.Id = reader.ReadInt64(); break;
                    case 2: this.Name = reader.ReadString(); break;
                    case 3: this.Content = reader.ReadString(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            if (this.HasFieldFlag(1))
            {
                sb.Append("\"").Append("Id").Append("\":").Append(_id).Append(",");
            }
            if (this.HasFieldFlag(2))
            {
                sb.Append("\"").Append("Name").Append("\":").Append("\"").Append(_name).Append("\"").Append(",");
            }
            if (this.HasFieldFlag(3))
            {
                sb.Append("\"").Append("Content").Append("\":").Append("\"").Append(_content).Append("\"").Append(",");
            }
            if (sb[sb.Length - 1] == ',')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region Inner Fields
        long _id;
        string _name;
        string _content;
        #endregion
    }
}
