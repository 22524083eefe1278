/*
 * Protobuf-net message carrying ClickCount, a ZigZag int at field 1; a count of 0 is not
 * serialised and reads back as 0.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="GetEatBunContract")]
    public class GetEatBunContract : IExtensible
    {
        private int _ClickCount;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="ClickCount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ClickCount
        {
            get { return _ClickCount; }
            set { _ClickCount = value; }
        }
        /// <summary>
        /// Lazily creates the store that keeps unknown wire fields for round-tripping.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
