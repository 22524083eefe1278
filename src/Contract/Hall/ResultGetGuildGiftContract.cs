/*
 * Protobuf-net message holding one repeated GuildGiftEntity field at tag 1. The list is created
 * with the object and only filled through Add during decoding, so it is never null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Contract.Entity;
using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultGetGuildGiftContract")]
    public class ResultGetGuildGiftContract : IExtensible
    {
        /// <summary>
        /// An empty list writes nothing, and reading such a message yields an empty list.
        /// </summary>
        private readonly List<Contract.Entity.GuildGiftEntity> _GuildGiftList = new List<Contract.Entity.GuildGiftEntity>();
        private IExtension extensionObject;

        [ProtoMember(1, Name="GuildGiftList", DataFormat=DataFormat.Default)]
        public List<Contract.Entity.GuildGiftEntity> GuildGiftList
        {
            get { return _GuildGiftList; }
        }
        /// <summary>
        /// Unrecognised fields are kept for round-tripping.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
