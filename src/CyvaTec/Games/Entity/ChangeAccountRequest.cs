/*
 * Carries a name and a birth timestamp as protobuf fields 1 (string) and 2 (64-bit varint).
 * Setters record field flags that the Has properties, WriteTo and ToString consult, and ReadFrom
 * fills the object back through those same setters. The two fields are sent under different rules:
 * the name whenever it is non-null, the timestamp only when its flag is set.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    public class ChangeAccountRequest : ProtoObject
    {
        private string _name;
        private long _birthTimestamp;

        public ChangeAccountRequest()
        {
        }

        public string Name
        {
            set
            {
                this._name = value;
                // The flag is set even when the assigned value is null.
                this.SetFieldFlag(1);
            }
            get
            {
                return this._name;
            }
        }

        public long BirthTimestamp
        {
            set
            {
                this._birthTimestamp = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._birthTimestamp;
            }
        }

        public bool HasName
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasBirthTimestamp
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // The name is sent whenever it is not null, whatever its flag says. A null name is
            // omitted, and an empty string is still written.
            if (this._name != null)
            {
                writer.WriteFieldHeader(1, WireType.String);
                writer.WriteString(this._name);
            }

            // The timestamp depends on its flag rather than its value, so an explicitly assigned 0
            // is sent but an unassigned one is left off.
            if (this.HasFieldFlag(2))
            {
                writer.WriteFieldHeader(2, WireType.Variant);
                writer.WriteInt64(this._birthTimestamp);
            }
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
                        this.Name = reader.ReadString();
                        break;
                    }

                    case 2:
                    {
                        this.BirthTimestamp = reader.ReadInt64();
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
                // The name is placed between quotes as it stands. Name "x" with BirthTimestamp 10
                // gives {"Name":"x","BirthTimestamp":10}.
                builder.Append("\"").Append("Name").Append("\":").Append("\"").Append(this._name).Append("\"").Append(
                    ",");
            }

            if (this.HasFieldFlag(2))
            {
                builder.Append("\"").Append("BirthTimestamp").Append("\":").Append(this._birthTimestamp).Append(",");
            }

            // Every printed field ends with a comma, so the trailing one is removed. With no flags
            // set the output is {}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
