/*
 * Protobuf-net message with a repeated GuildBossEntity list at field 1 and two single
 * GuildBossEntity values at fields 2 and 3. The list is never null. GuildFight and MatchGuildFight
 * are null unless the sender set them, because a null reference is not written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Contract.Entity;
using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultGetGuildActivityContract")]
    public class ResultGetGuildActivityContract : IExtensible
    {
        /// <summary>
        /// Readonly with a getter only, so decoded bosses are appended into this list; an empty
        /// list writes no tag-1 entries.
        /// </summary>
        private readonly List<Contract.Entity.GuildBossEntity> _GuildBossList = new List<Contract.Entity.GuildBossEntity>();
        private Contract.Entity.GuildBossEntity _GuildFight;
        private Contract.Entity.GuildBossEntity _MatchGuildFight;
        private IExtension extensionObject;

        [ProtoMember(1, Name="GuildBossList", DataFormat=DataFormat.Default)]
        public List<Contract.Entity.GuildBossEntity> GuildBossList
        {
            get { return _GuildBossList; }
        }
        /// <summary>
        /// GuildFight and MatchGuildFight share the entity type of the list items but use their own
        /// tags.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="GuildFight", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Contract.Entity.GuildBossEntity GuildFight
        {
            get { return _GuildFight; }
            set { _GuildFight = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="MatchGuildFight", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Contract.Entity.GuildBossEntity MatchGuildFight
        {
            get { return _MatchGuildFight; }
            set { _MatchGuildFight = value; }
        }
        /// <summary>
        /// Unknown wire fields are kept here and written out again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
