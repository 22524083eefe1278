/*
 * A protobuf-net message with GuildID as a ZigZag integer on field 1 and Content as a string on
 * field 2. Fields it does not declare stay in the extension object.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="SendChatContract")]
    public class SendChatContract : IExtensible
    {
        private int _GuildID;
        /// <summary>
        /// This starts empty rather than null, matching DefaultValue(""), so a message without
        /// field 2 reads back with empty Content.
        /// </summary>
        private string _Content = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="GuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GuildID
        {
            get { return _GuildID; }
            set { _GuildID = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="Content", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
