/*
 * A protobuf-net message with two signed integers, Result and Count, sent ZigZag-encoded as fields
 * 1 and 2. Fields it does not declare are kept in the extension object.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultUseSkillContract")]
    public class ResultUseSkillContract : IExtensible
    {
        private int _Result;
        private int _Count;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// A count of 0 is the default and is not written, so it reads back as 0 when absent.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Count", DataFormat = DataFormat.ZigZag)]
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
