/*
 * Reply message holding one ZigZag Result at tag 1. The meaning of each code is not defined in
 * this class, and a Result of 0 is omitted on the wire, as with the other defaulted members.
 */
using System;

namespace Contract.Hall
{
    [System.Serializable]
    [ProtoBuf.ProtoContract(Name = @"ResultFeedAnimalOverContract")]
    public class ResultFeedAnimalOverContract : ProtoBuf.IExtensible
    {
        private int _Result;
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Result", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
