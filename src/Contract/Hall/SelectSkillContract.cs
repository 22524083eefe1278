/*
 * A protobuf-net message with two signed integers, SkillID and FormerID, as ZigZag fields 1 and 2.
 * Fields it does not declare are kept through GetExtensionObject.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="SelectSkillContract")]
    public class SelectSkillContract : IExtensible
    {
        private int _SkillID;
        private int _FormerID;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="SkillID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int SkillID
        {
            get { return _SkillID; }
            set { _SkillID = value; }
        }

        /// <summary>
        /// Like SkillID, this is optional with default 0, so a zero FormerID is left off the wire
        /// and reads back as 0.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="FormerID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int FormerID
        {
            get { return _FormerID; }
            set { _FormerID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
