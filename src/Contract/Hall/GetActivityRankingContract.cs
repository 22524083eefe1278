/*
 * Request message that names, by ActivityID at tag 1, the activity whose ranking is wanted. With
 * ActivityID 0 nothing is written, so the receiver sees an empty message and reads 0 from the
 * default.
 */
using System;

namespace Contract.Hall
{
    [System.Serializable]
    [ProtoBuf.ProtoContract(Name = @"GetActivityRankingContract")]
    public class GetActivityRankingContract : ProtoBuf.IExtensible
    {
        private int _ActivityID;
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ActivityID", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int ActivityID
        {
            get { return _ActivityID; }
            set { _ActivityID = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
