/*
 * Returns guild details as a protobuf-net message: a result code, an optional nested GuildEntity
 * and a repeated GuildMemberEntity list. Its tags and formats are the same as in
 * ResultMyGuildInfoContract, so both encode the same way. The list is created with the instance
 * and has no setter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Contract.Entity;
using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultTurnGuildContract")]
    public class ResultTurnGuildContract : IExtensible
    {
        private int _Result;
        private Contract.Entity.GuildEntity _GuildInfo;
        /// <summary>
        /// Created once and readonly, so the list is never null. Members are added to it rather
        /// than the list being replaced.
        /// </summary>
        private readonly List<Contract.Entity.GuildMemberEntity> _GuildMemberList = new List<Contract.Entity.GuildMemberEntity>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// When null, tag 2 is skipped, and a decoded reply without it leaves GuildInfo null.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="GuildInfo", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Contract.Entity.GuildEntity GuildInfo
        {
            get { return _GuildInfo; }
            set { _GuildInfo = value; }
        }

        /// <summary>
        /// Repeated tag 3: each GuildMemberEntity is written separately, and decoding appends to
        /// the list already here. Decoding twice into one instance accumulates entries.
        /// </summary>
        [ProtoMember(3, Name="GuildMemberList", DataFormat=DataFormat.Default)]
        public List<Contract.Entity.GuildMemberEntity> GuildMemberList
        {
            get { return _GuildMemberList; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
