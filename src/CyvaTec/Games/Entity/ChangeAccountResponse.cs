/*
 * Reports whether an account change succeeded, with an optional string value, as protobuf fields 1
 * (boolean) and 2 (string). WriteTo always emits Success, which defaults to false when never set,
 * and emits Value only when it is non-null. ReadFrom restores both through the setters so their
 * flags are marked. ToString lists only the flagged fields in a JSON-like form.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    public class ChangeAccountResponse : ProtoObject
    {
        private bool _success;
        private string _value;

        public ChangeAccountResponse()
        {
        }

        public bool Success
        {
            set
            {
                this._success = value;
                // Flag 1 drives HasSuccess and ToString but not WriteTo.
                this.SetFieldFlag(1);
            }
            get
            {
                return this._success;
            }
        }

        public string Value
        {
            set
            {
                this._value = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._value;
            }
        }

        public bool HasSuccess
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasValue
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // Success has no check, so a receiver always gets it and its HasSuccess ends up true,
            // even for an unset false.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteBoolean(this._success);
            // A null Value is left off the wire, while an empty string is still sent.
            if (this._value != null)
            {
                writer.WriteFieldHeader(2, WireType.String);
                writer.WriteString(this._value);
            }
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Reads fields until the input ends, keeping the last value for a repeated number and
            // skipping unknown ones.
            while (reader.TryReadFieldHeader(out i))
            {
                switch (i)
                {
                    case 1:
                    {
                        this.Success = reader.ReadBoolean();
                        break;
                    }

                    case 2:
                    {
                        this.Value = reader.ReadString();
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
                // The boolean is printed as a lowercase literal, so a full response looks like
                // {"Success":true,"Value":"ok"}.
                builder.Append("\"").Append("Success").Append("\":").Append(this._success ? "true" : "false").
                    Append(",");
            }

            if (this.HasFieldFlag(2))
            {
                builder.Append("\"").Append("Value").Append("\":").Append("\"").Append(this._value).Append("\"").
                    Append(",");
            }

            // Drops the comma left after the last printed field. An object with nothing flagged
            // prints {}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
