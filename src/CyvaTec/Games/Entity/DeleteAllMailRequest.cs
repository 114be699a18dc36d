/*
 * Carries a single boolean, Forcible, as protobuf field 1. WriteTo always writes it, and ReadFrom
 * restores it through its setter so HasForcible reflects what arrived.
 */
namespace CyvaTec.Games.Entity

{
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System.Text;

    public class DeleteAllMailRequest : ProtoObject
    {
        private bool _forcible;

        public DeleteAllMailRequest()
        {
        }

        public bool Forcible
        {
            set
            {
                this._forcible = value;
                // Setting false still marks the field present for HasForcible and ToString.
                this.SetFieldFlag(1);
            }
            get
            {
                return this._forcible;
            }
        }

        public bool HasForcible
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // The value is written even when never assigned, so the default false goes out as an
            // explicit value.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteBoolean(this._forcible);
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Only field 1 is read; anything else is skipped, and a repeated field 1 keeps its
            // last value.
            while (reader.TryReadFieldHeader(out i))
            {
                if (i != 1)
                {
                    reader.SkipField();
                    continue;
                }

                this.Forcible = reader.ReadBoolean();
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");
            if (this.HasFieldFlag(1))
            {
                builder.Append("\"").Append("Forcible").Append("\":").Append(this._forcible ? "true" : "false")
                    .Append(",");
            }

            // With Forcible unset the builder holds only '{', so the output is {}. Set to true, it
            // is {"Forcible":true}.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
