/*
 * Carries a single IsCompleted boolean as protobuf field 1. WriteTo always writes it, and ReadFrom
 * restores it through its setter so HasIsCompleted reports it as present.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System.Text;

    public class SaveToResponse : ProtoObject
    {
        private bool _isCompleted;

        public SaveToResponse()
        {
        }

        public bool IsCompleted
        {
            set
            {
                this._isCompleted = value;
                // Setting false still marks the field present for HasIsCompleted and ToString.
                this.SetFieldFlag(1);
            }
            get
            {
                return this._isCompleted;
            }
        }

        public bool HasIsCompleted
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // The value is written with no flag check, so an unset response sends an explicit
            // false.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteBoolean(this._isCompleted);
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Only field 1 is read. Other numbers are skipped, and a repeated field 1 keeps its
            // last value.
            while (reader.TryReadFieldHeader(out i))
            {
                if (i != 1)
                {
                    reader.SkipField();
                    continue;
                }

                this.IsCompleted = reader.ReadBoolean();
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");
            if (this.HasFieldFlag(1))
            {
                builder.Append("\"").Append("IsCompleted").Append("\":").Append(this._isCompleted ? "true" : "false")
                    .Append(",");
            }

            // Drops the comma after the single field. An unset object gives {}, and a completed
            // one gives {"IsCompleted":true}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
