/*
 * A protobuf-net message with five signed integers, Result, SwapID, GoldCoin, Strength and
 * Diamond, on fields 1 to 5, each ZigZag varint encoded so negative amounts cost no more bytes
 * than positive ones. Any field the type does not declare is stored in the extension object and
 * written out again when the message is serialized.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultSwapGoodsContract")]
    public class ResultSwapGoodsContract : IExtensible
    {
        private int _Result;
        private int _SwapID;
        private int _GoldCoin;
        private int _Strength;
        private int _Diamond;
        private IExtension extensionObject;

        /// <summary>
        /// Every member is optional with default 0, so a zero is not written, and a zero amount
        /// reads back the same as one that was never sent.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// The number, not the property name, identifies the value on the wire: renaming keeps old
        /// data readable, but renumbering does not.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="SwapID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int SwapID
        {
            get { return _SwapID; }
            set { _SwapID = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="GoldCoin", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GoldCoin
        {
            get { return _GoldCoin; }
            set { _GoldCoin = value; }
        }
        [ProtoMember(4, IsRequired = false, Name="Strength", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Strength
        {
            get { return _Strength; }
            set { _Strength = value; }
        }
        [ProtoMember(5, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
