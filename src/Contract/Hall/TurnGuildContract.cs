/*
 * Carries two guild IDs, an old one at tag 1 and a new one at tag 2, as a protobuf-net message.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="TurnGuildContract")]
    public class TurnGuildContract : IExtensible
    {
        private int _OldGuildId;
        private int _NewGuildID;
        private IExtension extensionObject;

        /// <summary>
        /// The Name strings are kept exactly as written, differing case included, because
        /// protobuf-net uses them as the member names in any schema it generates.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="OldGuildId", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int OldGuildId
        {
            get { return _OldGuildId; }
            set { _OldGuildId = value; }
        }

        /// <summary>
        /// A value of 0 is not written and decodes as 0, the same as a missing tag 2.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="NewGuildID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int NewGuildID
        {
            get { return _NewGuildID; }
            set { _NewGuildID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
