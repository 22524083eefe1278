/*
 * Protobuf-net message with one ZigZag int, Amount, at field 1. An Amount of 0 matches the default
 * and is skipped on the wire.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ChargeContract")]
    public class ChargeContract : IExtensible
    {
        private int _Amount;
        private IExtension extensionObject;

        /// <summary>
        /// Negative amounts encode compactly under ZigZag, for example -2 goes out as 3.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="Amount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
