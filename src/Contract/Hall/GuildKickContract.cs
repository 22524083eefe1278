/*
 * Names a guild by int ID and a member by string ID in one protobuf-net message. Both members are
 * optional.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="GuildKickContract")]
    public class GuildKickContract : IExtensible
    {
        private int _GuildID;
        /// <summary>
        /// Starts as empty to match DefaultValue(""). An unset member ID decodes as "", never null.
        /// </summary>
        private string _MemberID = string.Empty;
        private IExtension extensionObject;

        /// <summary>
        /// A GuildID of 0 is not written and decodes back as 0, so 0 cannot be sent as a distinct
        /// guild.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="MemberID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string MemberID
        {
            get { return _MemberID; }
            set { _MemberID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
