/*
 * Wraps a repeated list of AbstractMailData records as protobuf field 1, with each item nested
 * between sub-item tokens. The Items getter creates the list lazily. WriteTo and ToString test the
 * backing field directly, so they don't allocate a list, and they treat a null or empty list as
 * having nothing to send or print.
 */
namespace CyvaTec.Games.Entity

{
    using System.Collections.Generic;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System.Text;

    public class AbstractMailDataListResponse : ProtoObject
    {
        /// <summary>
        /// Stays null until Items is first read. There is no setter, so callers fill this list in
        /// place.
        /// </summary>
        private List<AbstractMailData> _items;

        public AbstractMailDataListResponse()
        {
        }

        public List<AbstractMailData> Items
        {
            get
            {
                if (this._items == null)
                {
                    this._items = new List<AbstractMailData>();
                }
                return this._items;
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            if (this._items != null && this._items.Count > 0)
            {
                for (int i = 0; i < this._items.Count; i++)
                {
                    // Each element gets its own field-1 header. A null or empty list writes no
                    // bytes at all.
                    writer.WriteFieldHeader(1, WireType.StartGroup);
                    SubItemToken token = writer.StartSubItem(this._items[i]);
                    this._items[i].WriteTo(writer);
                    writer.EndSubItem(token);
                }
            }
        }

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

                // Every field-1 occurrence appends one new item. Reading into an object that
                // already has items adds to them instead of replacing them.
                SubItemToken token = reader.StartSubItem();
                AbstractMailData item = new AbstractMailData();
                // The nested ReadFrom runs between StartSubItem and EndSubItem, so the item's own
                // fields are read as a separate message.
                item.ReadFrom(reader);
                reader.EndSubItem(token);
                this.Items.Add(item);
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");
            if (this._items != null && this._items.Count > 0)
            {
                // Items are rendered as a JSON-style array of each item's ToString. Two items give
                // {"Items":[{"Id":1,"Status":0},{"Id":2,"Status":1}]}.
                builder.Append("\"").Append("Items").Append("\":[");
                builder.Append(this._items[0].ToString());
                int i;
                for (i = 1; i < this._items.Count; i++)
                {
                    builder.Append(",").Append(this._items[i].ToString());
                }

                builder.Append("],");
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
