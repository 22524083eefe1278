/*
 * Returns the answer to a start-game request as a protobuf-net message: an int result code and a
 * strength value. Both default to 0 and are omitted when equal to it.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultStartGameContract")]
    public class ResultStartGameContract : IExtensible
    {
        private int _Result;
        private int _Strength;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// ZigZag format. A strength of 0 is not written and decodes as 0, so the receiver cannot
        /// tell it from a missing value.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Strength", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Strength
        {
            get { return _Strength; }
            set { _Strength = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
