/*
 * Defines a protobuf-net message of two strings, UsreID on field 1 and Content on field 2, each
 * written as length-prefixed UTF-8.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BroadChatContract")]
    public class BroadChatContract : IExtensible
    {
        /// <summary>
        /// Starts as an empty string, so a message without field 1 reads as "" and not null.
        /// </summary>
        private string _UsreID = string.Empty;
        private string _Content = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="UsreID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UsreID
        {
            get { return _UsreID; }
            set { _UsreID = value; }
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
