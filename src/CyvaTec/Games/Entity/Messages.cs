/*
 * Message classes that each hold a few numbered fields, encode them through ProtoWriter, decode
 * them through ProtoReader, and render them as JSON-like text in ToString. Every property setter
 * calls SetFieldFlag with its field's number. The Has properties, ToString and some WriteTo
 * branches read those flags back, and ReadFrom assigns single fields through the setters, so
 * decoded fields are flagged as well. Nested messages are written and read as groups bracketed by
 * StartSubItem and EndSubItem, which is how GameLoginRequest, GameLoginResponse and
 * NewCharacterResponse carry other objects inside them. Field numbers a class does not handle are
 * skipped on read.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;
using CyvaTec.Games.Runtime.Serialization.Protobuf;
using CyvaTec.Games.Runtime.Serialization;

namespace CyvaTec.Games.Entity{
/// <summary>
/// Holds one string in field 1; the flag and the wire output follow different rules, because the
/// setter flags the field while WriteTo checks only for null.
/// </summary>
public class RandPlayerData : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private string _name;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public RandPlayerData()
{
}
		public string Name{
			get{ 
				return _name;
			}
			set{
				_name = value;
				// Assigning null still sets flag 1, so HasName becomes true and ToString prints
				// "Name":"" while WriteTo leaves the field out entirely.
				SetFieldFlag(1);
 		    }
		}
		/// <summary>
		/// Reports whether the setter has run, not whether _name currently holds text.
		/// </summary>
		public bool HasName {
			get { return HasFieldFlag(1); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(_name!=null){
				// The header pairs field number 1 with the String wire type; ReadFrom dispatches
				// on the number alone, so the two sides must agree on 1.
				writer.WriteFieldHeader(1, WireType.String);
				writer.WriteString(_name);
			}
			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				// Headers are read until TryReadFieldHeader returns false; if field 1 appears
				// twice, the second value overwrites the first.
				switch (fieldNumber) {
				case 1:
					// Assigning through the property rather than _name is what sets flag 1;
					// without it a decoded object would report HasName false and ToString would
					// omit the name.
					Name = reader.ReadString();
		    		break;
				default:
				    // Any number other than 1 is passed to SkipField, so data carrying fields this
				    // class does not know about still decodes.
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    // With Name set to "abc" the result is {"Name":"abc"}; with nothing set it is {}.
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // The value is placed between quote characters exactly as it stands.
		        sbuilder.Append("\"").Append("Name").Append("\":").Append("\"").Append(_name).Append("\"").Append(",");
		    }
		    // Every appended field ends in a comma and only the final one is dropped; when nothing
		    // was appended the last character is '{', so nothing is removed.
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Carries an int64 Id in field 1, a string Name in field 2 and an int64 Totalpay in field 3, each
/// flagged by its setter.
/// </summary>
public class CharacterData : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private long _id;
		private string _name;
		private long _totalpay;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public CharacterData()
{
}
		public long Id{
			get{ 
				return _id;
			}
			set{
				_id = value;
				SetFieldFlag(1);
 		    }
		}
		public string Name{
			get{ 
				return _name;
			}
			set{
				_name = value;
				SetFieldFlag(2);
 		    }
		}
		public long Totalpay{
			get{ 
				return _totalpay;
			}
			set{
				_totalpay = value;
				SetFieldFlag(3);
 		    }
		}
		public bool HasId {
			get { return HasFieldFlag(1); }
		}
		public bool HasName {
			get { return HasFieldFlag(2); }
		}
		public bool HasTotalpay {
			get { return HasFieldFlag(3); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			writer.WriteFieldHeader(1, WireType.Variant);
			// Id is written on every call, flagged or not, so an instance whose Id was never set
			// still sends 0, and decoding that output sets HasId to true.
			writer.WriteInt64(_id);

			// Name is gated on null rather than on flag 2, matching RandPlayerData.
			if(_name!=null){
				writer.WriteFieldHeader(2, WireType.String);
				writer.WriteString(_name);
			}

			// Totalpay is gated on its flag, so an explicit Totalpay of 0 is sent while one never
			// assigned is left out; a reader cannot tell the default 0 from an unsent field
			// otherwise.
			if(HasFieldFlag(3)){
			writer.WriteFieldHeader(3, WireType.Variant);
			writer.WriteInt64(_totalpay);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// Each case goes through the setter so the matching Has property and ToString
					// see the decoded value.
					Id = reader.ReadInt64();
		    		break;
				case 2:
					Name = reader.ReadString();
		    		break;
				case 3:
					Totalpay = reader.ReadInt64();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // Numbers are appended without quotes; with all three set, e.g. Id 7, Name "x",
		        // Totalpay 0, the text is {"Id":7,"Name":"x","Totalpay":0}.
		        sbuilder.Append("\"").Append("Id").Append("\":").Append(_id).Append(",");
		    }
    		if (HasFieldFlag(2))
		    {
		        sbuilder.Append("\"").Append("Name").Append("\":").Append("\"").Append(_name).Append("\"").Append(",");
		    }
    		if (HasFieldFlag(3))
		    {
		        sbuilder.Append("\"").Append("Totalpay").Append("\":").Append(_totalpay).Append(",");
		    }
		    // Same trailing-comma trim as the other classes; an empty instance prints {}.
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Holds an int32 MaxCharacterCount in field 1 and a GameAddictionCategory enum in field 2.
/// </summary>
public class GameRuleData : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private int _maxCharacterCount;
		private GameAddictionCategory _addictionCategory;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public GameRuleData()
{
}
		public int MaxCharacterCount{
			get{ 
				return _maxCharacterCount;
			}
			set{
				_maxCharacterCount = value;
				SetFieldFlag(1);
 		    }
		}
		public GameAddictionCategory AddictionCategory{
			get{ 
				return _addictionCategory;
			}
			set{
				_addictionCategory = value;
				SetFieldFlag(2);
 		    }
		}
		public bool HasMaxCharacterCount {
			get { return HasFieldFlag(1); }
		}
		public bool HasAddictionCategory {
			get { return HasFieldFlag(2); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			writer.WriteFieldHeader(1, WireType.Variant);
			// MaxCharacterCount is emitted unconditionally, so an unset value goes out as 0 and
			// arrives flagged.
			writer.WriteInt32(_maxCharacterCount);

			// The enum goes out only when its setter has run, so the default member is not sent
			// unless assigned explicitly.
			if(HasFieldFlag(2)){
			writer.WriteFieldHeader(2, WireType.Variant);
			// Encoded with WriteEnum under the Variant wire type; ReadFrom must use ReadEnum with
			// the same enum type to get it back.
			writer.WriteEnum(_addictionCategory);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					MaxCharacterCount = reader.ReadInt32();
		    		break;
				case 2:
					// The generic argument fixes the enum type the raw value is converted to
					// before the setter flags field 2.
					AddictionCategory = reader.ReadEnum<GameAddictionCategory>();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        sbuilder.Append("\"").Append("MaxCharacterCount").Append("\":").Append(_maxCharacterCount).Append(",");
		    }
    		if (HasFieldFlag(2))
		    {
		        // The enum is cast to byte and printed as a number, so a member whose value is 2
		        // shows as "AddictionCategory":2 rather than by name.
		        sbuilder.Append("\"").Append("AddictionCategory").Append("\":").Append((byte)_addictionCategory).Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Carries a nested AuthorizationData in field 1 and two int64 values, BirthTimestamp in field 2
/// and GameId in field 3.
/// </summary>
public class GameLoginRequest : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private AuthorizationData _authorization;
		private long _birthTimestamp;
		private long _gameId;
		//<<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public GameLoginRequest()
{
}
		public AuthorizationData Authorization{
			get{ 
				return _authorization;
			}
			set{
				_authorization = value;
				SetFieldFlag(1);
 		    }
		}
		public long BirthTimestamp{
			get{ 
				return _birthTimestamp;
			}
			set{
				_birthTimestamp = value;
				SetFieldFlag(2);
 		    }
		}
		public long GameId{
			get{ 
				return _gameId;
			}
			set{
				_gameId = value;
				SetFieldFlag(3);
 		    }
		}
		public bool HasAuthorization {
			get { return HasFieldFlag(1); }
		}
		public bool HasBirthTimestamp {
			get { return HasFieldFlag(2); }
		}
		public bool HasGameId {
			get { return HasFieldFlag(3); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(_authorization!=null){
				// A nested object is written as a group: the header, then StartSubItem, then the
				// object's own WriteTo, then EndSubItem with the token StartSubItem returned;
				// these steps must stay in this order.
				writer.WriteFieldHeader(1, WireType.StartGroup);
				SubItemToken token6 = writer.StartSubItem(_authorization);
				_authorization.WriteTo(writer);
				writer.EndSubItem(token6);
			}

			// Both int64 fields are gated on their flags, so an explicit 0 is sent and a
			// never-assigned one is not.
			if(HasFieldFlag(2)){
			writer.WriteFieldHeader(2, WireType.Variant);
			writer.WriteInt64(_birthTimestamp);
			}

			if(HasFieldFlag(3)){
			writer.WriteFieldHeader(3, WireType.Variant);
			writer.WriteInt64(_gameId);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
				{
			    	// The read mirrors the write: StartSubItem opens the group, the nested
			    	// ReadFrom consumes its fields, and EndSubItem closes it with the same token.
			    	SubItemToken subToken = reader.StartSubItem();
					// A new AuthorizationData is created and attached through the setter before
					// its contents are read, so each occurrence of field 1 replaces any earlier
					// one.
					Authorization = new AuthorizationData();
					Authorization.ReadFrom(reader);
					reader.EndSubItem(subToken);
				}
		    		break;
				case 2:
					BirthTimestamp = reader.ReadInt64();
		    		break;
				case 3:
					GameId = reader.ReadInt64();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		// The nested object is tested for null rather than by flag, and its own ToString is
    		// inlined without quotes, e.g. {"Authorization":{...},"GameId":5}.
    		if (_authorization!=null)
		    {
		        sbuilder.Append("\"").Append("Authorization").Append("\":").Append(_authorization.ToString()).Append(",");
		    }
    		if (HasFieldFlag(2))
		    {
		        sbuilder.Append("\"").Append("BirthTimestamp").Append("\":").Append(_birthTimestamp).Append(",");
		    }
    		if (HasFieldFlag(3))
		    {
		        sbuilder.Append("\"").Append("GameId").Append("\":").Append(_gameId).Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Two int32 fields, each written only when flagged, so an instance with nothing set writes no
/// fields at all.
/// </summary>
public class AccountData : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private int _payMoneyOfDay;
		private int _payMoneyOfMonth;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public AccountData()
{
}
		public int PayMoneyOfDay{
			get{ 
				return _payMoneyOfDay;
			}
			set{
				_payMoneyOfDay = value;
				SetFieldFlag(1);
 		    }
		}
		public int PayMoneyOfMonth{
			get{ 
				return _payMoneyOfMonth;
			}
			set{
				_payMoneyOfMonth = value;
				SetFieldFlag(2);
 		    }
		}
		public bool HasPayMoneyOfDay {
			get { return HasFieldFlag(1); }
		}
		public bool HasPayMoneyOfMonth {
			get { return HasFieldFlag(2); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(HasFieldFlag(1)){
			// Field 1 is written only when its setter has run; a setter call with 0 still sends
			// it.
			writer.WriteFieldHeader(1, WireType.Variant);
			writer.WriteInt32(_payMoneyOfDay);
			}

			if(HasFieldFlag(2)){
			writer.WriteFieldHeader(2, WireType.Variant);
			writer.WriteInt32(_payMoneyOfMonth);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// Reading through the setters flags both fields, so a re-encoded copy writes
					// the same fields that arrived.
					PayMoneyOfDay = reader.ReadInt32();
		    		break;
				case 2:
					PayMoneyOfMonth = reader.ReadInt32();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // Integers are appended as plain numbers, e.g.
		        // {"PayMoneyOfDay":10,"PayMoneyOfMonth":300}.
		        sbuilder.Append("\"").Append("PayMoneyOfDay").Append("\":").Append(_payMoneyOfDay).Append(",");
		    }
    		if (HasFieldFlag(2))
		    {
		        sbuilder.Append("\"").Append("PayMoneyOfMonth").Append("\":").Append(_payMoneyOfMonth).Append(",");
		    }
		    // Drops the comma left by the last appended field; with neither field flagged the
		    // output is {}.
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Same field numbers, types and gating as AccountData, so bytes written by one decode into the
/// other.
/// </summary>
public class UserData : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private int _payMoneyOfDay;
		private int _payMoneyOfMonth;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public UserData()
{
}
		public int PayMoneyOfDay{
			get{ 
				return _payMoneyOfDay;
			}
			set{
				_payMoneyOfDay = value;
				SetFieldFlag(1);
 		    }
		}
		public int PayMoneyOfMonth{
			get{ 
				return _payMoneyOfMonth;
			}
			set{
				_payMoneyOfMonth = value;
				SetFieldFlag(2);
 		    }
		}
		public bool HasPayMoneyOfDay {
			get { return HasFieldFlag(1); }
		}
		public bool HasPayMoneyOfMonth {
			get { return HasFieldFlag(2); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(HasFieldFlag(1)){
			// Written only when flag 1 is set, as in AccountData.
			writer.WriteFieldHeader(1, WireType.Variant);
			writer.WriteInt32(_payMoneyOfDay);
			}

			if(HasFieldFlag(2)){
			writer.WriteFieldHeader(2, WireType.Variant);
			writer.WriteInt32(_payMoneyOfMonth);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// Assigns through the setter so HasPayMoneyOfDay reflects the decoded field.
					PayMoneyOfDay = reader.ReadInt32();
		    		break;
				case 2:
					PayMoneyOfMonth = reader.ReadInt32();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // Numbers are unquoted, matching AccountData's text form.
		        sbuilder.Append("\"").Append("PayMoneyOfDay").Append("\":").Append(_payMoneyOfDay).Append(",");
		    }
    		if (HasFieldFlag(2))
		    {
		        sbuilder.Append("\"").Append("PayMoneyOfMonth").Append("\":").Append(_payMoneyOfMonth).Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Top-level message that nests GameRuleData (2), a repeated list of CharacterData (3), AccountData
/// (4) and UserData (5) alongside a bool in field 1.
/// </summary>
public class GameLoginResponse : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private bool _success;
		private GameRuleData _gameRule;
		/// <summary>
		/// Backing list for field 3; it stays null until the Characters getter first runs.
		/// </summary>
		private List<CharacterData> _characters;
		private AccountData _account;
		private UserData _user;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public GameLoginResponse()
{
}
		public bool Success{
			get{ 
				return _success;
			}
			set{
				_success = value;
				SetFieldFlag(1);
 		    }
		}
		public GameRuleData GameRule{
			get{ 
				return _gameRule;
			}
			set{
				_gameRule = value;
				SetFieldFlag(2);
 		    }
		}
		/// <summary>
		/// Only a getter exists, and it creates an empty list on first access, so callers never get
		/// null; field 3 has no flag and no Has property.
		/// </summary>
		public List<CharacterData> Characters{
			get{
				if (_characters == null)
				{
				  _characters = new List<CharacterData>();
				}
				return _characters;
			}
		}
		public AccountData Account{
			get{ 
				return _account;
			}
			set{
				_account = value;
				SetFieldFlag(4);
 		    }
		}
		public UserData User{
			get{ 
				return _user;
			}
			set{
				_user = value;
				SetFieldFlag(5);
 		    }
		}
		/// <summary>
		/// The Has properties cover fields 1, 2, 4 and 5; for field 3 check Characters.Count
		/// instead.
		/// </summary>
		public bool HasSuccess {
			get { return HasFieldFlag(1); }
		}
		public bool HasGameRule {
			get { return HasFieldFlag(2); }
		}
		public bool HasAccount {
			get { return HasFieldFlag(4); }
		}
		public bool HasUser {
			get { return HasFieldFlag(5); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			writer.WriteFieldHeader(1, WireType.Variant);
			// Success is written on every call, so false is sent explicitly and decoding this
			// output sets HasSuccess.
			writer.WriteBoolean(_success);

			if(_gameRule!=null){
				writer.WriteFieldHeader(2, WireType.StartGroup);
				SubItemToken token7 = writer.StartSubItem(_gameRule);
				_gameRule.WriteTo(writer);
				writer.EndSubItem(token7);
			}

			// Each character becomes its own field-3 group with no wrapper around the list; two
			// characters produce two field-3 headers, and a null or empty list writes nothing.
			if(_characters != null && _characters.Count > 0){
				for(int i=0;i<_characters.Count;i++){
					writer.WriteFieldHeader(3, WireType.StartGroup);
					SubItemToken token8 = writer.StartSubItem(_characters[i]);
					_characters[i].WriteTo(writer);
					writer.EndSubItem(token8);
				}
			}

			// Written only when Account is non-null, bracketed like the other nested objects.
			if(_account!=null){
				writer.WriteFieldHeader(4, WireType.StartGroup);
				SubItemToken token9 = writer.StartSubItem(_account);
				_account.WriteTo(writer);
				writer.EndSubItem(token9);
			}

			// User follows the same null check and group bracketing as Account.
			if(_user!=null){
				writer.WriteFieldHeader(5, WireType.StartGroup);
				SubItemToken token10 = writer.StartSubItem(_user);
				_user.WriteTo(writer);
				writer.EndSubItem(token10);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// Decoded through the setter, so HasSuccess becomes true.
					Success = reader.ReadBoolean();
		    		break;
				case 2:
				{
			    	SubItemToken subToken = reader.StartSubItem();
					// Each occurrence of field 2 attaches a fresh GameRuleData before filling it,
					// replacing any previous one.
					GameRule = new GameRuleData();
					GameRule.ReadFrom(reader);
					reader.EndSubItem(subToken);
				}
		    		break;
				case 3:
				{
			    	SubItemToken subToken = reader.StartSubItem();
					// Each field-3 group is decoded into its own CharacterData, which is added
					// only after EndSubItem closes the group.
					var val = new CharacterData();
					val.ReadFrom(reader);
					reader.EndSubItem(subToken);
					// Characters accumulate in arrival order; decoding into an instance whose list
					// already has items appends to them rather than clearing the list.
					Characters.Add(val);
				}
		    		break;
				case 4:
				{
			    	SubItemToken subToken = reader.StartSubItem();
					// Account is replaced on each field-4 occurrence, set through the setter so
					// HasAccount turns true.
					Account = new AccountData();
					Account.ReadFrom(reader);
					reader.EndSubItem(subToken);
				}
		    		break;
				case 5:
				{
			    	SubItemToken subToken = reader.StartSubItem();
					// Field 5 is handled exactly like field 4, into a new UserData.
					User = new UserData();
					User.ReadFrom(reader);
					reader.EndSubItem(subToken);
				}
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // The bool is written as the literal true or false, without quotes.
		        sbuilder.Append("\"").Append("Success").Append("\":").Append(_success ? "true" : "false").Append(",");
		    }
    		if (_gameRule!=null)
		    {
		        sbuilder.Append("\"").Append("GameRule").Append("\":").Append(_gameRule.ToString()).Append(",");
		    }
    		// The first element is appended before the loop so commas fall only between elements;
    		// two characters give "Characters":[{...},{...}].
    		if (_characters != null && _characters.Count > 0)
		    {
		        sbuilder.Append("\"").Append("Characters").Append("\":[");
		        sbuilder.Append(_characters[0].ToString());
		        for(int i=1; i<_characters.Count;i++){
		        	sbuilder.Append(",").Append(_characters[i].ToString());
		        }
		        // The comma after the closing bracket is removed by the final trim when Characters
		        // is the last item printed.
		        sbuilder.Append("],");
		    }
    		if (_account!=null)
		    {
		        sbuilder.Append("\"").Append("Account").Append("\":").Append(_account.ToString()).Append(",");
		    }
    		if (_user!=null)
		    {
		        sbuilder.Append("\"").Append("User").Append("\":").Append(_user.ToString()).Append(",");
		    }
		    // Removes only the one trailing comma; an instance with nothing set or populated
		    // prints {}.
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// A single string in field 1, encoded and decoded the same way as RandPlayerData's Name.
/// </summary>
public class SystemMessage : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private string _message;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public SystemMessage()
{
}
		public string Message{
			get{ 
				return _message;
			}
			set{
				_message = value;
				SetFieldFlag(1);
 		    }
		}
		public bool HasMessage {
			get { return HasFieldFlag(1); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(_message!=null){
				// Sent only when the text is non-null; an assigned null sets the flag but adds
				// nothing to the output.
				writer.WriteFieldHeader(1, WireType.String);
				writer.WriteString(_message);
			}
			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// The setter flags field 1 so ToString includes the decoded text.
					Message = reader.ReadString();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // The text is placed between quotes as it stands, e.g. {"Message":"hi"}.
		        sbuilder.Append("\"").Append("Message").Append("\":").Append("\"").Append(_message).Append("\"").Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// A string in field 1 and an int32 Times in field 2.
/// </summary>
public class RollMessage : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private string _message;
		private int _times;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public RollMessage()
{
}
		public string Message{
			get{ 
				return _message;
			}
			set{
				_message = value;
				SetFieldFlag(1);
 		    }
		}
		public int Times{
			get{ 
				return _times;
			}
			set{
				_times = value;
				SetFieldFlag(2);
 		    }
		}
		public bool HasMessage {
			get { return HasFieldFlag(1); }
		}
		public bool HasTimes {
			get { return HasFieldFlag(2); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(_message!=null){
				// The string is gated on null, the integer below on its flag.
				writer.WriteFieldHeader(1, WireType.String);
				writer.WriteString(_message);
			}

			// An explicit Times of 0 is sent; one never assigned is not.
			if(HasFieldFlag(2)){
			writer.WriteFieldHeader(2, WireType.Variant);
			writer.WriteInt32(_times);
			}

			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					Message = reader.ReadString();
		    		break;
				case 2:
					// Decoded through the setter so HasTimes reports it.
					Times = reader.ReadInt32();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        sbuilder.Append("\"").Append("Message").Append("\":").Append("\"").Append(_message).Append("\"").Append(",");
		    }
    		if (HasFieldFlag(2))
		    {
		        // With both set, e.g. Message "x" and Times 3, the text is
		        // {"Message":"x","Times":3}.
		        sbuilder.Append("\"").Append("Times").Append("\":").Append(_times).Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Same wire layout as RandPlayerData and SystemMessage, a single string in field 1.
/// </summary>
public class NewCharacterRequest : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private string _name;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public NewCharacterRequest()
{
}
		public string Name{
			get{ 
				return _name;
			}
			set{
				_name = value;
				SetFieldFlag(1);
 		    }
		}
		public bool HasName {
			get { return HasFieldFlag(1); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			if(_name!=null){
				// Omitted when Name is null even if the setter was called.
				writer.WriteFieldHeader(1, WireType.String);
				writer.WriteString(_name);
			}
			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// Going through the setter is what makes HasName true after decoding.
					Name = reader.ReadString();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // Quoted as is; an empty instance prints {}.
		        sbuilder.Append("\"").Append("Name").Append("\":").Append("\"").Append(_name).Append("\"").Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// A bool in field 1, a nested CharacterData in field 2 and a string ErrMsg in field 3.
/// </summary>
public class NewCharacterResponse : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private bool _success;
		private CharacterData _character;
		private string _errMsg;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public NewCharacterResponse()
{
}
		public bool Success{
			get{ 
				return _success;
			}
			set{
				_success = value;
				SetFieldFlag(1);
 		    }
		}
		public CharacterData Character{
			get{ 
				return _character;
			}
			set{
				_character = value;
				SetFieldFlag(2);
 		    }
		}
		public string ErrMsg{
			get{ 
				return _errMsg;
			}
			set{
				_errMsg = value;
				SetFieldFlag(3);
 		    }
		}
		public bool HasSuccess {
			get { return HasFieldFlag(1); }
		}
		public bool HasCharacter {
			get { return HasFieldFlag(2); }
		}
		public bool HasErrMsg {
			get { return HasFieldFlag(3); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			writer.WriteFieldHeader(1, WireType.Variant);
			// Success is emitted unconditionally, so a failure goes out as an explicit false.
			writer.WriteBoolean(_success);

			// The character is bracketed with StartSubItem and EndSubItem like the other nested
			// messages; nothing is written when it is null.
			if(_character!=null){
				writer.WriteFieldHeader(2, WireType.StartGroup);
				SubItemToken token11 = writer.StartSubItem(_character);
				_character.WriteTo(writer);
				writer.EndSubItem(token11);
			}

			// ErrMsg is gated on null, so an assigned null is flagged but not sent.
			if(_errMsg!=null){
				writer.WriteFieldHeader(3, WireType.String);
				writer.WriteString(_errMsg);
			}
			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					Success = reader.ReadBoolean();
		    		break;
				case 2:
				{
			    	SubItemToken subToken = reader.StartSubItem();
					// A new CharacterData is attached through the setter and then filled,
					// replacing any earlier one.
					Character = new CharacterData();
					Character.ReadFrom(reader);
					reader.EndSubItem(subToken);
				}
		    		break;
				case 3:
					// Decoded through the setter so HasErrMsg becomes true.
					ErrMsg = reader.ReadString();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        sbuilder.Append("\"").Append("Success").Append("\":").Append(_success ? "true" : "false").Append(",");
		    }
    		if (_character!=null)
		    {
		        sbuilder.Append("\"").Append("Character").Append("\":").Append(_character.ToString()).Append(",");
		    }
    		// ErrMsg is printed by flag while Character is printed by null check, so a null ErrMsg
    		// that was assigned shows as "ErrMsg":"".
    		if (HasFieldFlag(3))
		    {
		        sbuilder.Append("\"").Append("ErrMsg").Append("\":").Append("\"").Append(_errMsg).Append("\"").Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
/// <summary>
/// Holds a single int64 Id in field 1.
/// </summary>
public class EnterGameRequest : ProtoObject{
		//>>>>>>>>>>>>>>>>>>>>>>>定义成员
		private long _id;
		//<<<<<<<<<<<<<<<<<<<<<<<定义成员增加
		//>>>>>>>>>>>>>>>>>>>>>>>定义属性
public EnterGameRequest()
{
}
		public long Id{
			get{ 
				return _id;
			}
			set{
				_id = value;
				SetFieldFlag(1);
 		    }
		}
		public bool HasId {
			get { return HasFieldFlag(1); }
		}
		//<<<<<<<<<<<<<<<<<<<<<<<定义属性增加
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Write
		public override void WriteTo(ProtoWriter writer)
		{
			//>>>>>>>>>>>>>>>>>>>>>>>协议公共字段
			//<<<<<<<<<<<<<<<<<<<<<<<协议公共字段
			//>>>>>>>>>>>>>>>>>>>>>>>协议自身字段
			writer.WriteFieldHeader(1, WireType.Variant);
			// Written on every call; a request whose Id was never set sends 0, and the decoded
			// copy reports HasId true.
			writer.WriteInt64(_id);
			//<<<<<<<<<<<<<<<<<<<<<<<协议自身字段
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Write
		//>>>>>>>>>>>>>>>>>>>>>>>序列化Read
		public override void ReadFrom(ProtoReader reader)
		{
			uint fieldNumber;
			//当前字段数据
			while (reader.TryReadFieldHeader(out fieldNumber)) {
				switch (fieldNumber) {
				case 1:
					// Assigns through the setter so the flag follows the decoded value; a repeated
					// field 1 keeps the last value.
					Id = reader.ReadInt64();
		    		break;
				default:
				    reader.SkipField();
				    break;
				}
			}
		}
		//<<<<<<<<<<<<<<<<<<<<<<<序列化Read
		public override string ToString()
		{
		    StringBuilder sbuilder = new StringBuilder();
		    sbuilder.Append("{");
    		if (HasFieldFlag(1))
		    {
		        // The Id is printed unquoted, e.g. {"Id":42}; unset it prints {}.
		        sbuilder.Append("\"").Append("Id").Append("\":").Append(_id).Append(",");
		    }
		    if (sbuilder[sbuilder.Length - 1] == ',')
		        sbuilder.Remove(sbuilder.Length - 1, 1);
		    sbuilder.Append("}");
 		    return sbuilder.ToString();
		}
}//类结束;
}
