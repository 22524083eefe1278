/*
 * Describes a guild's boss as a protobuf-net message with twelve tagged members: identity, owning
 * guild, level, type, gold and diamond amounts, strength, two hit-point values, a killed flag, a
 * level ID and a name. The class only stores values. Nothing here links the fields, so CurrentHp
 * is never checked against Hp and IsKill is never derived from CurrentHp. Unknown fields are kept
 * through the IExtensible member.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Entity
{
    [Serializable]
    [ProtoContract(Name="GuildBossEntity")]
    public class GuildBossEntity : IExtensible
    {
        private int _ID;
        private int _GuildID;
        private int _Lv;
        private int _Type;
        private int _GoldCoin;
        private int _Diamond;
        private int _Strength;
        /// <summary>
        /// Hp and CurrentHp are separate values, and no code in this class keeps one consistent
        /// with the other.
        /// </summary>
        private int _Hp;
        private int _CurrentHp;
        private bool _IsKill;
        private int _HurdleLevelID;
        private string _Name = string.Empty;
        /// <summary>
        /// Created lazily by Extensible.GetExtensionObject and then reused, so unknown fields
        /// gathered while decoding stay with this instance.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// ZigZag encodes a signed int so small negatives stay short: -1 becomes 1 and 1 becomes 2,
        /// each one byte. A plain varint would spend ten bytes on -1. Peers must use the same
        /// format for each tag.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }

        [ProtoMember(3, IsRequired = false, Name="Lv", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Lv
        {
            get { return _Lv; }
            set { _Lv = value; }
        }

        [ProtoMember(4, IsRequired = false, Name="Type", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [ProtoMember(5, IsRequired = false, Name="GoldCoin", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GoldCoin
        {
            get { return _GoldCoin; }
            set { _GoldCoin = value; }
        }

        [ProtoMember(6, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }

        [ProtoMember(7, IsRequired = false, Name="Strength", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Strength
        {
            get { return _Strength; }
            set { _Strength = value; }
        }

        [ProtoMember(8, IsRequired = false, Name="Hp", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Hp
        {
            get { return _Hp; }
            set { _Hp = value; }
        }

        [ProtoMember(9, IsRequired = false, Name="CurrentHp", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int CurrentHp
        {
            get { return _CurrentHp; }
            set { _CurrentHp = value; }
        }

        /// <summary>
        /// A bool uses the default varint form, 0 or 1. Because false equals the DefaultValue, a
        /// false flag is not written at all, and an absent tag 10 decodes as false.
        /// </summary>
        [ProtoMember(10, IsRequired = false, Name="IsKill", DataFormat = DataFormat.Default)]
        [DefaultValue(false)]
        public bool IsKill
        {
            get { return _IsKill; }
            set { _IsKill = value; }
        }

        [ProtoMember(11, IsRequired = false, Name="HurdleLevelID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int HurdleLevelID
        {
            get { return _HurdleLevelID; }
            set { _HurdleLevelID = value; }
        }

        /// <summary>
        /// Tag 12 is the only string member. A name equal to "" is omitted when encoding and
        /// restored as empty by the field initializer when decoding.
        /// </summary>
        [ProtoMember(12, IsRequired = false, Name="Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// With createIfMissing false this can return null when no unknown fields were seen, and
        /// callers of the interface must allow for that.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
