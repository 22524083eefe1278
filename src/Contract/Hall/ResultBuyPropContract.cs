/*
 * Protobuf-net message pairing a ZigZag int Result at field 1 with a ZigZag int PropID at field 2.
 * Either one at 0 is left off the wire, and an all-zero reply has no bytes at all.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultBuyPropContract")]
    public class ResultBuyPropContract : IExtensible
    {
        private int _Result;
        private int _PropID;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// Tag 2 here and tag 1 in BuyPropContract both carry a PropID.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="PropID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int PropID
        {
            get { return _PropID; }
            set { _PropID = value; }
        }
        /// <summary>
        /// Unknown fields are held here for round-tripping.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
