/*
 * Protobuf-net message with one ZigZag int, Result, at field 1; a Result of 0 is not written and
 * reads back as 0.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultBuySkillCountContract")]
    public class ResultBuySkillCountContract : IExtensible
    {
        private int _Result;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// Preserves unknown fields across a read and a later write.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
