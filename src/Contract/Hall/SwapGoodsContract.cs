/*
 * A protobuf-net message with one signed integer, SwapID, as ZigZag field 1. A zero SwapID is not
 * written, and fields it does not declare are kept through GetExtensionObject.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="SwapGoodsContract")]
    public class SwapGoodsContract : IExtensible
    {
        private int _SwapID;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="SwapID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int SwapID
        {
            get { return _SwapID; }
            set { _SwapID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
