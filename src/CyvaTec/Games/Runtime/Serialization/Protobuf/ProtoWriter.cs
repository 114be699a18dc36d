/*
 * Encodes into a memory stream that ToArray returns once every group is closed. WriteFieldHeader
 * remembers the last field number and wire type; StartSubItem uses them to check its precondition
 * and to record the field that EndSubItem repeats. Values are not checked against the header's
 * wire type, so callers must keep the two in step.
 */
using System;
using System.IO;
using System.Text;

namespace CyvaTec.Games.Runtime.Serialization.Protobuf
{
	/// <summary>
	/// Writes the protobuf wire format. Every value follows a WriteFieldHeader; nested messages
	/// are groups: a StartGroup header, StartSubItem, the child's fields, then EndSubItem, which
	/// writes the matching EndGroup header.
	/// </summary>
	public class ProtoWriter
	{
		readonly MemoryStream stream = new MemoryStream();
		int fieldNumber;
		WireType wireType;
		uint depth;

		public void WriteFieldHeader(int field, WireType type)
		{
			if (field <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(field));
			}
			fieldNumber = field;
			wireType = type;
			// Example: field 2 with wire type String gives (2 << 3) | 2 = 18, written as the
			// single byte 0x12.
			WriteVarint(((ulong)(uint)field << 3) | (uint)type);
		}

		/// <summary>int32 is sign-extended, so a negative value takes ten bytes.</summary>
		public void WriteInt32(int value)
		{
			WriteVarint((ulong)(long)value);
		}

		public void WriteInt64(long value)
		{
			WriteVarint((ulong)value);
		}

		public void WriteUInt16(ushort value)
		{
			WriteVarint(value);
		}

		public void WriteBoolean(bool value)
		{
			WriteVarint(value ? 1UL : 0UL);
		}

		public void WriteEnum<T>(T value) where T : struct, Enum
		{
			WriteInt64(Convert.ToInt64(value));
		}

		public void WriteString(string value)
		{
			// A null string is written as an empty one, with length zero.
			WriteBytes(Encoding.UTF8.GetBytes(value ?? ""));
		}

		public void WriteBytes(byte[] value)
		{
			value = value ?? new byte[0];
			WriteVarint((ulong)value.Length);
			stream.Write(value, 0, value.Length);
		}

		public SubItemToken StartSubItem(object instance)
		{
			if (wireType != WireType.StartGroup)
			{
				throw new InvalidOperationException("A sub-item must follow a StartGroup header, not " + wireType);
			}
			depth++;
			return new SubItemToken(depth, (uint)fieldNumber, WireType.StartGroup);
		}

		public void EndSubItem(SubItemToken token)
		{
			if (token.depth != depth || depth == 0)
			{
				throw new InvalidOperationException("Sub-items must be ended in the order they were started");
			}
			depth--;
			// This also sets the remembered wire type to EndGroup, so another StartSubItem needs a
			// fresh StartGroup header first.
			WriteFieldHeader((int)token.value, WireType.EndGroup);
		}

		public byte[] ToArray()
		{
			if (depth != 0)
			{
				throw new InvalidOperationException("A sub-item was not ended");
			}
			return stream.ToArray();
		}

		void WriteVarint(ulong value)
		{
			// Seven low bits go in each byte, with the high bit set while more bytes follow: 300
			// gives 0xAC then 0x02.
			while (value >= 0x80)
			{
				stream.WriteByte((byte)(value | 0x80));
				value >>= 7;
			}
			stream.WriteByte((byte)value);
		}
	}
}
