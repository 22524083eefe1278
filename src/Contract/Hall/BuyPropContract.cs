/*
 * Protobuf-net message with three ZigZag-encoded ints at fields 1 to 3: PropID, Type and Count.
 * Each field whose value is 0 is omitted, so an all-zero instance serialises to zero bytes and
 * still reads back as all zeros.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BuyPropContract")]
    public class BuyPropContract : IExtensible
    {
        private int _PropID;
        private int _Type;
        private int _Count;
        private IExtension extensionObject;

        /// <summary>
        /// ZigZag maps n to 2n for n at least 0 and to -2n-1 for negatives, so 63 fits in one byte
        /// (126) and 64 needs two (128).
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="PropID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int PropID
        {
            get { return _PropID; }
            set { _PropID = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="Type", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        /// <summary>
        /// No lower bound is kept here; a negative Count is written like any other value.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name="Count", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
