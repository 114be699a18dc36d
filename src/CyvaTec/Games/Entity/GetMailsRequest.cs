/*
 * Asks for mail by an index and a count, encoded as protobuf varint fields 1 and 2. Setters mark
 * field flags that HasIndex, HasCount and ToString read. WriteTo still sends both values every
 * time, so an unset request goes out as index 0 and count 0. ReadFrom restores values through the
 * setters, which marks them as present.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    public class GetMailsRequest : ProtoObject
    {
        private int _index;
        private int _count;

        public GetMailsRequest()
        {
        }

        public int Index
        {
            set
            {
                this._index = value;
                // The flag affects only HasIndex and ToString; WriteTo does not look at it.
                this.SetFieldFlag(1);
            }
            get
            {
                return this._index;
            }
        }

        public int Count
        {
            set
            {
                this._count = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._count;
            }
        }

        public bool HasIndex
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasCount
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // There are no flag checks, so both integers are always written and the receiver sees
            // both as present.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt32(this._index);
            writer.WriteFieldHeader(2, WireType.Variant);
            writer.WriteInt32(this._count);
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Fields may arrive in any order. A repeated number keeps its last value, and unknown
            // numbers are skipped.
            while (reader.TryReadFieldHeader(out i))
            {
                switch (i)
                {
                    case 1:
                    {
                        this.Index = reader.ReadInt32();
                        break;
                    }

                    case 2:
                    {
                        this.Count = reader.ReadInt32();
                        break;
                    }
                    default:
                    {
                        reader.SkipField();
                        break;
                    }
                }
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");
            if (this.HasFieldFlag(1))
            {
                // The integer is printed without quotes.
                builder.Append("\"").Append("Index").Append("\":").Append(this._index).Append(",");
            }

            if (this.HasFieldFlag(2))
            {
                builder.Append("\"").Append("Count").Append("\":").Append(this._count).Append(",");
            }

            // Trims the comma after the last printed field. Index 20 and Count 10 render as
            // {"Index":20,"Count":10}, and an untouched request renders as {}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
