/*
 * Protobuf-net message with a single ZigZag int, GuildID, at field 1; a value of 0 is omitted when
 * written.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="GetGuildGiftContract")]
    public class GetGuildGiftContract : IExtensible
    {
        private int _GuildID;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }
        /// <summary>
        /// Unknown fields from the wire live in extensionObject until written out again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
