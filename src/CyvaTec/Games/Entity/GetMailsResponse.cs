/*
 * Returns mail records with a total and an index, as protobuf varint fields 1 and 2 plus repeated
 * field 3 holding nested MailData. Total and Index are flagged by their setters but always
 * written. The item list is created lazily by Items and is sent and printed only when it has
 * entries. ReadFrom appends one MailData per field-3 occurrence, each read between its own
 * sub-item tokens, so reading twice into the same object accumulates items.
 */
namespace CyvaTec.Games.Entity

{
    using System.Collections.Generic;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    public class GetMailsResponse : ProtoObject
    {
        private int _total;
        private int _index;
        /// <summary>
        /// Stays null until Items is read. It has no flag, so its presence is judged by its count.
        /// </summary>
        private List<MailData> _items;

        public GetMailsResponse()
        {
        }

        public int Total
        {
            set
            {
                this._total = value;
                this.SetFieldFlag(1);
            }
            get
            {
                return this._total;
            }
        }

        public int Index
        {
            set
            {
                this._index = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._index;
            }
        }

        /// <summary>
        /// Creates the list on first access; there is no setter, so callers and ReadFrom add to
        /// this same instance.
        /// </summary>
        public List<MailData> Items
        {
            get
            {
                if (this._items == null)
                {
                    this._items = new List<MailData>();
                }
                return this._items;
            }
        }

        public bool HasTotal
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasIndex
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // Both scalars go out even when unset, so a receiver always sees Total and Index as
            // present, with 0 by default.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteInt32(this._total);
            writer.WriteFieldHeader(2, WireType.Variant);
            writer.WriteInt32(this._index);
            // Checking the field directly avoids creating a list just to find it empty. Each
            // element gets its own field-3 header.
            if (this._items != null && this._items.Count > 0)
            {
                for (int i = 0; i < this._items.Count; i++)
                {
                    writer.WriteFieldHeader(3, WireType.StartGroup);
                    // StartSubItem and EndSubItem wrap each nested MailData so its fields stay
                    // separate from this message's fields.
                    SubItemToken token = writer.StartSubItem(this._items[i]);
                    this._items[i].WriteTo(writer);
                    writer.EndSubItem(token);
                }
            }
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Reads until the input ends. Total and Index keep their last value, and unknown
            // numbers are skipped.
            while (reader.TryReadFieldHeader(out i))
            {
                switch (i)
                {
                    case 1:
                    {
                        this.Total = reader.ReadInt32();
                        break;
                    }

                    case 2:
                    {
                        this.Index = reader.ReadInt32();
                        break;
                    }

                    case 3:
                    {
                        // A new MailData is created for each occurrence and appended in wire
                        // order. Entries already in the list stay.
                        SubItemToken token = reader.StartSubItem();
                        MailData item = new MailData();
                        item.ReadFrom(reader);
                        reader.EndSubItem(token);
                        this.Items.Add(item);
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
                builder.Append("\"").Append("Total").Append("\":").Append(this._total).Append(",");
            }

            if (this.HasFieldFlag(2))
            {
                builder.Append("\"").Append("Index").Append("\":").Append(this._index).Append(",");
            }

            // Items are printed only when present. Total 2, Index 0 and one item with Id 7 give
            // {"Total":2,"Index":0,"Items":[{"Id":7}]}.
            if (this._items != null && this._items.Count > 0)
            {
                builder.Append("\"").Append("Items").Append("\":[");
                builder.Append(this._items[0].ToString());
                int i;
                for (i = 1; i < this._items.Count; i++)
                {
                    builder.Append(",").Append(this._items[i].ToString());
                }

                builder.Append("],");
            }

            // Removes the comma left by the last printed part, which can be the "]," closing the
            // array.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
