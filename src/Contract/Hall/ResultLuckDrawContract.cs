/*
 * Protobuf-net message with a ZigZag int Result at field 1 and a PrizeEntity at field 2. PrizeInfo
 * is null until set, and a null prize writes no field 2.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultLuckDrawContract")]
    public class ResultLuckDrawContract : IExtensible
    {
        private int _Result;
        private Contract.Entity.PrizeEntity _PrizeInfo;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// Has no DefaultValue attribute, unlike the int field; a null reference is skipped on
        /// write regardless.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="PrizeInfo", DataFormat = DataFormat.Default)]
        public Contract.Entity.PrizeEntity PrizeInfo
        {
            get { return _PrizeInfo; }
            set { _PrizeInfo = value; }
        }
        /// <summary>
        /// Unrecognised wire fields are preserved here.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
