/*
 * Decodes protobuf bytes field by field for a message's ReadFrom. The caller loops on
 * TryReadFieldHeader, then reads each value with the method matching its wire type, or skips it.
 * Groups nest through StartSubItem and EndSubItem, which share depth and the groupEnded flag, so a
 * nested loop stops exactly at its own EndGroup. Malformed or truncated input throws instead of
 * returning partial values.
 */
using System;
using System.IO;
using System.Text;

namespace CyvaTec.Games.Runtime.Serialization.Protobuf
{
	/// <summary>
	/// Reads the protobuf wire format. TryReadFieldHeader remembers the header's wire type for the
	/// ReadX or SkipField that follows, and returns false at the end of the data or when it meets
	/// the EndGroup that closes the current sub-item.
	/// </summary>
	public class ProtoReader
	{
		readonly byte[] data;
		int position;
		uint fieldNumber;
		WireType wireType;
		/// <summary>
		/// Count of open groups; an EndGroup read while this is zero is rejected.
		/// </summary>
		uint depth;
		// Set when TryReadFieldHeader consumed an EndGroup; EndSubItem checks and clears it.
		bool groupEnded;

		public ProtoReader(byte[] data)
		{
			this.data = data ?? throw new ArgumentNullException(nameof(data));
		}

		public bool TryReadFieldHeader(out uint field)
		{
			field = 0;
			if (groupEnded || position >= data.Length)
			{
				return false;
			}
			ulong header = ReadVarint();
			wireType = (WireType)(header & 7);
			// Example: header byte 0x08 gives field 1 with wire type Variant, and 0x0B gives field
			// 1 with StartGroup.
			fieldNumber = (uint)(header >> 3);
			if (fieldNumber == 0)
			{
				throw new InvalidDataException("Field number 0 at " + position);
			}
			if (wireType == WireType.EndGroup)
			{
				if (depth == 0)
				{
					throw new InvalidDataException("EndGroup " + fieldNumber + " outside a group");
				}
				// Stays set, so every further header read returns false until EndSubItem clears
				// it.
				groupEnded = true;
				return false;
			}
			field = fieldNumber;
			return true;
		}

		public int ReadInt32()
		{
			// Unchecked narrowing: a negative int32 written sign-extended to 64 bits reads back as
			// the same value.
			return (int)ReadVariantValue();
		}

		public long ReadInt64()
		{
			return (long)ReadVariantValue();
		}

		public ushort ReadUInt16()
		{
			// Checked, so a value above 65535 throws OverflowException instead of wrapping.
			return checked((ushort)ReadVariantValue());
		}

		public bool ReadBoolean()
		{
			return ReadVariantValue() != 0;
		}

		public T ReadEnum<T>() where T : struct, Enum
		{
			// Enum.ToObject accepts numbers with no named member, so undefined values are returned
			// as they are.
			return (T)Enum.ToObject(typeof(T), ReadInt64());
		}

		public string ReadString()
		{
			return Encoding.UTF8.GetString(ReadBytes());
		}

		public byte[] ReadBytes()
		{
			Expect(WireType.String);
			ulong length = ReadVarint();
			// Compared as ulong, so a huge length cannot wrap negative and pass the check.
			if (length > (ulong)(data.Length - position))
			{
				throw new EndOfStreamException();
			}
			byte[] value = new byte[length];
			Buffer.BlockCopy(data, position, value, 0, value.Length);
			position += value.Length;
			return value;
		}

		public SubItemToken StartSubItem()
		{
			Expect(WireType.StartGroup);
			depth++;
			return new SubItemToken(depth, fieldNumber, WireType.StartGroup);
		}

		public void EndSubItem(SubItemToken token)
		{
			if (token.depth != depth)
			{
				throw new InvalidOperationException("Sub-items must be ended in the order they were started");
			}
			// The closing EndGroup must carry the same field number as the StartGroup that opened
			// it.
			if (!groupEnded || fieldNumber != token.value)
			{
				throw new InvalidDataException("Group " + token.value + " is not closed");
			}
			groupEnded = false;
			depth--;
		}

		/// <summary>Skips the value of the field whose header was just read, nested groups included.</summary>
		public void SkipField()
		{
			switch (wireType)
			{
				case WireType.Variant:
					ReadVarint();
					break;
				case WireType.Fixed64:
					Advance(8);
					break;
				case WireType.String:
					Advance(ReadVarint());
					break;
				case WireType.Fixed32:
					Advance(4);
					break;
				case WireType.StartGroup:
					// Reuses the sub-item checks, so an unclosed or mismatched nested group throws
					// even while skipping.
					SubItemToken token = StartSubItem();
					uint field;
					while (TryReadFieldHeader(out field))
					{
						SkipField();
					}
					EndSubItem(token);
					break;
				default:
					throw new InvalidDataException("Cannot skip wire type " + wireType);
			}
		}

		/// <summary>Called after the top-level ReadFrom: the data must not end inside a group.</summary>
		internal void EndOfMessage()
		{
			if (depth != 0 || groupEnded)
			{
				throw new InvalidDataException("Unbalanced groups in message");
			}
		}

		ulong ReadVariantValue()
		{
			Expect(WireType.Variant);
			return ReadVarint();
		}

		void Expect(WireType expected)
		{
			if (wireType != expected)
			{
				throw new InvalidDataException("Field " + fieldNumber + " has wire type " + wireType + ", expected " + expected);
			}
		}

		void Advance(ulong count)
		{
			if (count > (ulong)(data.Length - position))
			{
				throw new EndOfStreamException();
			}
			// The cast stays in range because count was just checked against the remaining bytes.
			position += (int)count;
		}

		ulong ReadVarint()
		{
			ulong value = 0;
			// Shifts 0 to 63 allow ten bytes; an eleventh continuation byte means malformed input.
			// Example: 0xAC 0x02 gives 0x2C plus 2 shifted left by 7, which is 300.
			for (int shift = 0; shift < 70; shift += 7)
			{
				if (position >= data.Length)
				{
					throw new EndOfStreamException();
				}
				byte b = data[position++];
				value |= (ulong)(b & 0x7F) << shift;
				if (b < 0x80)
				{
					return value;
				}
			}
			throw new InvalidDataException("Malformed varint");
		}
	}
}
