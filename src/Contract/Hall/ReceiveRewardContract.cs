/*
 * Protobuf-net message with one ZigZag int, ID, at field 1; 0 is the default and is not written.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ReceiveRewardContract")]
    public class ReceiveRewardContract : IExtensible
    {
        private int _ID;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Unknown wire fields are held here and written out again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
