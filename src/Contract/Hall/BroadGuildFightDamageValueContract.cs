/*
 * Defines a protobuf-net message of GuildID, BossHP, a user id string and DamageValue on field
 * numbers 1 to 4, with the ints ZigZag-encoded. UserID is field 3 here but field 1 in
 * BroadBossDamageValueContract, so the two are not interchangeable.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BroadGuildFightDamageValueContract")]
    public class BroadGuildFightDamageValueContract : IExtensible
    {
        private int _GuildID;
        private int _BossHP;
        private string _UserID = string.Empty;
        private int _DamageValue;
        private IExtension extensionObject;

        /// <summary>
        /// Because of DefaultValue(0), a GuildID of 0 is not written, and a reader without field 1
        /// sees 0, so 0 and absent look the same.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="BossHP", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int BossHP
        {
            get { return _BossHP; }
            set { _BossHP = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="UserID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        [ProtoMember(4, IsRequired = false, Name="DamageValue", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int DamageValue
        {
            get { return _DamageValue; }
            set { _DamageValue = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
