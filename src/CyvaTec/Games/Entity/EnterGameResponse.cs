/*
 * Describes the outcome of entering the game: a success flag, error text, a character id, a
 * repeated list of GameEntityData and an unread mail count, mapped to protobuf fields 1 to 5.
 * Scalar setters set field flags, which the Has properties, part of WriteTo and ToString read; the
 * entity list has no flag and is judged by its contents. WriteTo applies a different rule per
 * field: 1 and 3 always, 2 when non-null, 4 once per element, and 5 only when flagged. ReadFrom
 * accepts fields in any order and appends each nested entity to the lazily created list.
 */
namespace CyvaTec.Games.Entity

{
    using System.Collections.Generic;
    using CyvaTec.Games.Runtime.Serialization.Protobuf;
    using System;
    using System.Text;

    public class EnterGameResponse : ProtoObject
    {
        private bool _success;
        private string _errMsg;
        private long _characterId;
        /// <summary>
        /// Stays null until GameEntities is read. It is repeated field 4 and has no presence flag
        /// of its own.
        /// </summary>
        private List<GameEntityData> _gameEntities;
        /// <summary>
        /// Field 5, whose flag number 5 matches the wire number. No flag 4 is used because field 4
        /// is the list.
        /// </summary>
        private int _unreadMailCount;

        public EnterGameResponse()
        {
        }

        public bool Success
        {
            set
            {
                this._success = value;
                this.SetFieldFlag(1);
            }
            get
            {
                return this._success;
            }
        }

        public string ErrMsg
        {
            set
            {
                this._errMsg = value;
                this.SetFieldFlag(2);
            }
            get
            {
                return this._errMsg;
            }
        }

        public long CharacterId
        {
            set
            {
                this._characterId = value;
                this.SetFieldFlag(3);
            }
            get
            {
                return this._characterId;
            }
        }

        /// <summary>
        /// Creates the list on first access so callers can Add without a null check. There is no
        /// setter, so the list is always filled in place.
        /// </summary>
        public List<GameEntityData> GameEntities
        {
            get
            {
                if (this._gameEntities == null)
                {
                    this._gameEntities = new List<GameEntityData>();
                }
                return this._gameEntities;
            }
        }

        public int UnreadMailCount
        {
            set
            {
                this._unreadMailCount = value;
                this.SetFieldFlag(5);
            }
            get
            {
                return this._unreadMailCount;
            }
        }

        public bool HasSuccess
        {
            get
            {
                return this.HasFieldFlag(1);
            }
        }

        public bool HasErrMsg
        {
            get
            {
                return this.HasFieldFlag(2);
            }
        }

        public bool HasCharacterId
        {
            get
            {
                return this.HasFieldFlag(3);
            }
        }

        public bool HasUnreadMailCount
        {
            get
            {
                return this.HasFieldFlag(5);
            }
        }

        public override void WriteTo(ProtoWriter writer)
        {
            // Success and CharacterId are written unconditionally, so an unset response still
            // sends false and 0, and the receiver marks both as present.
            writer.WriteFieldHeader(1, WireType.Variant);
            writer.WriteBoolean(this._success);
            // A null error text is omitted, while an empty one is still sent.
            if (this._errMsg != null)
            {
                writer.WriteFieldHeader(2, WireType.String);
                writer.WriteString(this._errMsg);
            }
            writer.WriteFieldHeader(3, WireType.Variant);
            writer.WriteInt64(this._characterId);
            // Each entity is written under its own field-4 header. A null or empty list writes
            // nothing, and testing the field rather than GameEntities avoids creating an empty
            // list.
            if (this._gameEntities != null && this._gameEntities.Count > 0)
            {
                int i;
                for (i = 0; i < this._gameEntities.Count; i++)
                {
                    writer.WriteFieldHeader(4, WireType.StartGroup);
                    SubItemToken token = writer.StartSubItem(this._gameEntities[i]);
                    this._gameEntities[i].WriteTo(writer);
                    writer.EndSubItem(token);
                }
            }

            // The mail count is sent only after its setter has run, so an explicit 0 can be told
            // apart from an absent count.
            if (this.HasFieldFlag(5))
            {
                writer.WriteFieldHeader(5, WireType.Variant);
                writer.WriteInt32(this._unreadMailCount);
            }
        }

        public override void ReadFrom(ProtoReader reader)
        {
            uint i;
            // Fields may come in any order. Scalars keep the last value seen, and unknown numbers
            // are skipped.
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
                        this.ErrMsg = reader.ReadString();
                        break;
                    }

                    case 3:
                    {
                        this.CharacterId = reader.ReadInt64();
                        break;
                    }

                    case 4:
                    {
                        // Each field-4 occurrence becomes a new GameEntityData, read between
                        // sub-item tokens and appended in arrival order. Entries already in the
                        // list are kept.
                        SubItemToken token = reader.StartSubItem();
                        GameEntityData item = new GameEntityData();
                        item.ReadFrom(reader);
                        reader.EndSubItem(token);
                        this.GameEntities.Add(item);
                        break;
                    }

                    case 5:
                    {
                        // Assigning through the setter sets flag 5, so a count read here is
                        // written again on re-serialization.
                        this.UnreadMailCount = reader.ReadInt32();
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
                builder.Append("\"").Append("Success").Append("\":").Append(this._success ? "true" : "false").Append(",");
            }

            if (this.HasFieldFlag(2))
            {
                builder.Append("\"").Append("ErrMsg").Append("\":").Append("\"").Append(this._errMsg).Append("\"").
                    Append(",");
            }

            if (this.HasFieldFlag(3))
            {
                builder.Append("\"").Append("CharacterId").Append("\":").Append(this._characterId).Append(",");
            }

            // The list is printed whenever it has entries, not by flag. A success with two
            // entities gives {"Success":true,"GameEntities":[{...},{...}]}.
            if (this._gameEntities != null && this._gameEntities.Count > 0)
            {
                builder.Append("\"").Append("GameEntities").Append("\":[");
                builder.Append(this._gameEntities[0].ToString());
                int i;
                for (i = 1; i < this._gameEntities.Count; i++)
                {
                    builder.Append(",").Append(this._gameEntities[i].ToString());
                }

                builder.Append("],");
            }

            if (this.HasFieldFlag(5))
            {
                builder.Append("\"").Append("UnreadMailCount").Append("\":").Append(this._unreadMailCount).Append(",");
            }

            // Every printed part ends with a comma, including the closing bracket of the array, so
            // one trailing comma is removed here.
            if (builder[builder.Length - 1] == ',')
            {
                builder.Remove(builder.Length - 1, 1);
            }

            builder.Append("}");
            return builder.ToString();
        }
    }
}
