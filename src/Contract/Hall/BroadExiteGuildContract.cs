/*
 * Defines a protobuf-net message holding one string, MemberID, on field 1.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BroadExiteGuildContract")]
    public class BroadExiteGuildContract : IExtensible
    {
        /// <summary>
        /// Starts empty, so a message with no field 1 gives MemberID "" rather than null;
        /// protobuf-net also leaves a value equal to its DefaultValue out when writing.
        /// </summary>
        private string _MemberID = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="MemberID", DataFormat = DataFormat.Default)]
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
