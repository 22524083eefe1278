/*
 * Asks for a guild name change as a protobuf-net message: an int guild ID and a new name string.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="UpdateGuildNameContract")]
    public class UpdateGuildNameContract : IExtensible
    {
        private int _GuildID;
        private string _Name = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }

        /// <summary>
        /// An empty name equals the DefaultValue and is not sent. The receiver sees "" for both an
        /// empty name and a missing one.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
