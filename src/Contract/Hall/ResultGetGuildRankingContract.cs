/*
 * Protobuf-net message holding one repeated GuildEntity field at tag 1. The list is allocated up
 * front and filled in place by the decoder, so a reply with no guilds reads back as an empty list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Contract.Entity;
using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultGetGuildRankingContract")]
    public class ResultGetGuildRankingContract : IExtensible
    {
        private readonly List<Contract.Entity.GuildEntity> _GuildInfoList = new List<Contract.Entity.GuildEntity>();
        private IExtension extensionObject;

        /// <summary>
        /// Items are written one tag-1 entry each, in list order.
        /// </summary>
        [ProtoMember(1, Name="GuildInfoList", DataFormat=DataFormat.Default)]
        public List<Contract.Entity.GuildEntity> GuildInfoList
        {
            get { return _GuildInfoList; }
        }
        /// <summary>
        /// Unknown fields are held here and written back out.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
