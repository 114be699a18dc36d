/*
 * Holds one mail: an id, title, content, award string, status and creation timestamp, mapped to
 * protobuf fields 1 to 6 with matching flag numbers. Each setter records its flag, which the Has
 * properties and ToString read, and which decides whether Status and CreationTimestamp are
 * written. WriteTo follows three rules: Id is always sent, the three strings whenever non-null,
 * and the last two only when flagged. ReadFrom reads fields in any order through the setters, and
 * GetMailsResponse nests instances of this class as its repeated items.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    public class MailData : ProtoObject
    {
        /// <summary>
        /// Field 1. It is always written, so an unset id travels as 0.
        /// </summary>
        private long _id;
        private string _title;
        private string _content;
        private string _awardString;
        /// <summary>
        /// Defaults to the enum's zero value until set. It is written only once flag 5 is set.
        /// </summary>
        private MailStatus _status;
        /// <summary>
        /// Field 6, sent only once flag 6 is set, so a default 0 stays off the wire.
        /// </summary>
        private long _creationTimestamp;

        public MailData()
        {
        }

        public long Id
        {
            set
            {
                this._id = value;
                this.SetFieldFlag(1);
            }
            get
            {
                return this._id;
            }
        }

        public string Title
        {
            set
            {
                this._title = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._title;
            }
        }

        public string Content
        {
            set
            {
                this._content = value;
                this.SetFieldFlag(3);
            }
            get
            {
                return this._content;
            }
        }

        public string AwardString
        {
            set
            {
                this._awardString = value;
                this.SetFieldFlag(4);
            }
            get
            {
                return this._awardString;
            }
        }

        public MailStatus Status
        {
            set
            {
                this._status = value;
                this.SetFieldFlag(5);
            }
            get
            {
                return this._status;
            }
        }

        public long CreationTimestamp
        {
            set
            {
                this._creationTimestamp = value;
                this.SetFieldFlag(6);
            }
            get
            {
                return this._creationTimestamp;
            }
        }

        public bool HasId
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasTitle
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public bool HasContent
        {
            get
            {
                return this.HasFieldFlag(3);
            }
        }

        public bool HasAwardString
        {
            get
            {
                return this.HasFieldFlag(4);
            }
        }

        public bool HasStatus
        {
            get
            {
                return this.HasFieldFlag(5);
            }
        }

        public bool HasCreationTimestamp
        {
            get
            {
                return this.HasFieldFlag(6);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // Id has no check, so an unset id is sent as 0.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt64(this._id);
            // The strings are tested for null, not for their flag. An assigned null is skipped,
            // while an empty string is sent.
            if (this._title != null)
            {
                writer.WriteFieldHeader(2, WireType.String);
                writer.WriteString(this._title);
            }

            if (this._content != null)
            {
                writer.WriteFieldHeader(3, WireType.String);
                writer.WriteString(this._content);
            }

            if (this._awardString != null)
            {
                writer.WriteFieldHeader(4, WireType.String);
                writer.WriteString(this._awardString);
            }

            // Status and timestamp depend on their flags, so their default values are left off the
            // wire unless assigned explicitly.
            if (this.HasFieldFlag(5))
            {
                writer.WriteFieldHeader(5, WireType.Variant);
                writer.WriteEnum(this._status);
            }

            if (this.HasFieldFlag(6))
            {
                writer.WriteFieldHeader(6, WireType.Variant);
                writer.WriteInt64(this._creationTimestamp);
            }
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Fields may arrive in any order. Each case assigns through the setter so the flags
            // mirror what was read, a repeated number keeps its last value, and unknown numbers
            // are skipped.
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
                        this.Title = reader.ReadString();
                        break;
                    }

                    case 3:
                    {
                        this.Content = reader.ReadString();
                        break;
                    }

                    case 4:
                    {
                        this.AwardString = reader.ReadString();
                        break;
                    }

                    case 5:
                    {
                        // Reads the varint back as a MailStatus value, the counterpart of
                        // WriteEnum in WriteTo.
                        this.Status = reader.ReadEnum<MailStatus>();
                        break;
                    }

                    case 6:
                    {
                        this.CreationTimestamp = reader.ReadInt64();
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
                // Text fields are wrapped in quotes as they stand, while the numeric fields are
                // not.
                builder.Append("\"").Append("Title").Append("\":").Append("\"").Append(this._title).Append("\"")
                    .Append(",");
            }

            if (this.HasFieldFlag(3))
            {
                builder.Append("\"").Append("Content").Append("\":").Append("\"").Append(this._content).Append("\"")
                    .Append(",");
            }

            if (this.HasFieldFlag(4))
            {
                builder.Append("\"").Append("AwardString").Append("\":").Append("\"").Append(this._awardString).
                    Append("\"").Append(",");
            }

            if (this.HasFieldFlag(5))
            {
                // Status is printed as its numeric byte value, not as its enum name.
                builder.Append("\"").Append("Status").Append("\":").Append((byte) this._status).Append(",");
            }

            if (this.HasFieldFlag(6))
            {
                builder.Append("\"").Append("CreationTimestamp").Append("\":").Append(this._creationTimestamp).
                    Append(",");
            }

            // Trims the trailing comma. Id 3 and Title "Hi" give {"Id":3,"Title":"Hi"}, and an
            // empty object gives {}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
