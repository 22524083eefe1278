/*
 * Protobuf-net message pairing RoleID at field 1 with Type at field 2, both ZigZag ints. A zero in
 * either field is not written, so the receiver cannot tell an explicit 0 from a missing field.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BuyRoleContract")]
    public class BuyRoleContract : IExtensible
    {
        private int _RoleID;
        private int _Type;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="RoleID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int RoleID
        {
            get { return _RoleID; }
            set { _RoleID = value; }
        }
        /// <summary>
        /// Tag 2 must stay fixed; changing it would break peers still reading the old layout.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Type", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
