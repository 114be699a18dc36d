/*
 * Holds a mail's identifier and status and converts them to and from protobuf fields 1 and 2
 * through ProtoWriter and ProtoReader. Each property setter marks its field as assigned in the
 * base object's flags, and the Has properties and ToString read those flags. WriteTo ignores the
 * flags and emits both fields every time. ReadFrom assigns through the setters, so any field it
 * reads counts as present afterwards.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System.Text;

    public class AbstractMailData : ProtoObject
    {
        /// <summary>
        /// Wire field 1. It stays 0 until it is set or read, and it is still written when it is 0.
        /// </summary>
        private long _id;
        private MailStatus _status;

        public AbstractMailData()
        {
        }

        public long Id
        {
            set
            {
                this._id = value;
                // Flag 1 is what HasId and ToString check, so assigning 0 still makes the field
                // count as present.
                this.SetFieldFlag(1);
            }
            get
            {
                return this._id;
            }
        }

        public MailStatus Status
        {
            set
            {
                this._status = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._status;
            }
        }

        public bool HasId
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasStatus
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // Neither field is guarded by its flag. An untouched object therefore sends Id 0 and
            // the default status, and the receiver's HasId and HasStatus both become true.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt64(this._id);
            writer.WriteFieldHeader(2, WireType.Variant);
            writer.WriteEnum(this._status);
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Headers are read until the reader reports no more. A field number seen twice keeps
            // its last value, and unknown numbers are skipped rather than misread.
            while (reader.TryReadFieldHeader(out i))
            {
                switch (i)
                {
                    case 1:
                    {
                        this.Id = reader.ReadInt64();
                        break;
                    }

                    case 2:
                    {
                        this.Status = reader.ReadEnum<MailStatus>();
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
                builder.Append("\"").Append("Id").Append("\":").Append(this._id).Append(",");
            }

            if (this.HasFieldFlag(2))
            {
                // Status is printed as its numeric byte value, not as its enum name.
                builder.Append("\"").Append("Status").Append("\":").Append((byte) this._status).Append(",");
            }

            // Every present field ends with a comma, so the final one is trimmed. With no fields
            // the last character is '{' and the result is {}; with only Id 5 set the result is
            // {"Id":5}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
