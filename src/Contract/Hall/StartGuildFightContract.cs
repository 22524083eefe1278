/*
 * A protobuf-net message with GuildID and ID as ZigZag-encoded integers on fields 1 and 2. Fields
 * it does not declare are preserved for reserialization.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="StartGuildFightContract")]
    public class StartGuildFightContract : IExtensible
    {
        private int _GuildID;
        private int _ID;
        private IExtension extensionObject;

        /// <summary>
        /// Both fields are optional with default 0, so a zero is never written and reads back as 0
        /// when absent.
        /// </summary>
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
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
