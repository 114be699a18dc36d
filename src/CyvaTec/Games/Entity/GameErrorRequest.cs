namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    /// <summary>
    /// Message sent to report a game error, with an optional text.
    /// </summary>
    public class GameErrorRequest : ProtoObject
    {
        private string _message;

        public GameErrorRequest()
        {
        }

        public string Message
        {
            set
            {
                this._message = value;
                this.SetFieldFlag(1);
            }
            get
            {
                return this._message;
            }
        }

        public bool HasMessage
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        /// <summary>
        /// A null Message writes nothing, so the payload is empty.
        /// </summary>
        public override void WriteTo(ProtoWriter writer)
        {
            if (this._message != null)
            {
                writer.WriteFieldHeader(1, WireType.String);
                writer.WriteString(this._message);
            }
        }

        /// <summary>
        /// Fields other than 1 are skipped. When field 1 repeats, the last value is kept.
        /// </summary>
        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            while (reader.TryReadFieldHeader(out i))
            {
                if (i != 1)
                {
                    reader.SkipField();
                    continue;
                }

                this.Message = reader.ReadString();
            }
        }

        /// <summary>
        /// Message is not escaped, so the output is JSON-like but not guaranteed to be valid JSON.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");
            if (this.HasFieldFlag(1))
            {
                builder.Append("\"").Append("Message").Append("\":").Append("\"").Append(this._message).Append("\"")
                    .Append(",");
            }

            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
