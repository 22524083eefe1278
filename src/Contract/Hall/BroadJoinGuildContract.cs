/*
 * Protobuf-net message that carries a single GuildMemberEntity at field 1; a null member is left
 * off the wire, so a reader that finds no field 1 sees GuildMember as null.
 */
using System;
using System.ComponentModel;
using Contract.Entity;
using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BroadJoinGuildContract")]
    public class BroadJoinGuildContract : IExtensible
    {
        private Contract.Entity.GuildMemberEntity _GuildMember;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="GuildMember", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Contract.Entity.GuildMemberEntity GuildMember
        {
            get { return _GuildMember; }
            set { _GuildMember = value; }
        }
        /// <summary>
        /// Gives protobuf-net a lazily created store for unrecognised fields, so they survive a
        /// read-then-write round trip.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
