/*
 * A protobuf-net message with one signed integer, RoleID, as ZigZag field 1. A zero is left out
 * when serialized, and fields it does not declare are held in the extension object.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="UseSkillContract")]
    public class UseSkillContract : IExtensible
    {
        private int _RoleID;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="RoleID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int RoleID
        {
            get { return _RoleID; }
            set { _RoleID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
