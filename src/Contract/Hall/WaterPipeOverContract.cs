/*
 * A protobuf-net message with one ZigZag integer, Score, on field 1. A zero score is omitted on
 * the wire, and fields it does not declare survive through GetExtensionObject.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="WaterPipeOverContract")]
    public class WaterPipeOverContract : IExtensible
    {
        private int _Score;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Score", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
