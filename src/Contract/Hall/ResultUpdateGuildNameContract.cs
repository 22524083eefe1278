/*
 * Returns the outcome of a guild-name update as a protobuf-net message: an int result code and a
 * diamond amount. Both are omitted when 0.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultUpdateGuildNameContract")]
    public class ResultUpdateGuildNameContract : IExtensible
    {
        private int _Result;
        private int _Diamond;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// ZigZag keeps a negative diamond amount short. For example -10 encodes as 19, still one
        /// byte.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
