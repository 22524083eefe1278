/*
 * A protobuf-net message carrying one signed integer, Num, as ZigZag field 1. A value of 0 is
 * omitted on the wire, and fields it does not declare stay in the extension object.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="UpdateGuideStepContract")]
    public class UpdateGuideStepContract : IExtensible
    {
        private int _Num;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Num", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Num
        {
            get { return _Num; }
            set { _Num = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
