/*
 * Defines a protobuf-net message pairing UserId on field 1 with Name on field 2, both
 * length-prefixed UTF-8 strings.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BroadGuildMemberNameContract")]
    public class BroadGuildMemberNameContract : IExtensible
    {
        /// <summary>
        /// Both strings start empty, matching DefaultValue(""), so an absent field reads as "" and
        /// an empty value is not written.
        /// </summary>
        private string _UserId = string.Empty;
        private string _Name = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="UserId", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Holds fields this class has no property for, so they are kept from deserializing through
        /// serializing again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
