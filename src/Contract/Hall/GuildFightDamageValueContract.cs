/*
 * Protobuf-net message with three ZigZag ints: GuildID at field 1, ID at field 2 and DamageValue
 * at field 3. Any of them that is 0 is left off the wire and reads back as 0.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="GuildFightDamageValueContract")]
    public class GuildFightDamageValueContract : IExtensible
    {
        private int _GuildID;
        private int _ID;
        private int _DamageValue;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Values are signed 32-bit ints; under ZigZag a damage of 1000 goes out as the varint
        /// 2000, two bytes.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name="DamageValue", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int DamageValue
        {
            get { return _DamageValue; }
            set { _DamageValue = value; }
        }
        /// <summary>
        /// Fields the reader does not know are kept here and written out on the next serialise.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
