/*
 * Protobuf-net message with a ZigZag int Result at field 1 and a UserEntity at field 2. A null
 * UserInfo is simply not written, and a reader finding no field 2 leaves it null.
 */
using System;
using System.ComponentModel;

using ProtoBuf;
using Contract.Entity;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultChargeContract")]
    public class ResultChargeContract : IExtensible
    {
        private int _Result;
        private UserEntity _UserInfo;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// The nested entity is written as a length-prefixed sub-message under tag 2.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="UserInfo", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public UserEntity UserInfo
        {
            get { return _UserInfo; }
            set { _UserInfo = value; }
        }
        /// <summary>
        /// Unrecognised fields are held here for round-tripping.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
