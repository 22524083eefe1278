/*
 * Request message with one field, a ZigZag Score at tag 1. A score of 0 matches the default and is
 * omitted, so that message serializes to zero bytes and decodes back to Score 0.
 */
using System;

namespace Contract.Hall
{
    [System.Serializable]
    [ProtoBuf.ProtoContract(Name = @"FeedAnimalOverContract")]
    public class FeedAnimalOverContract : ProtoBuf.IExtensible
    {
        private int _Score;
        [ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Score", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
