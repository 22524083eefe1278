/*
 * A protobuf-net message with two signed integers, SkillID and Type, as ZigZag fields 1 and 2.
 * Fields it does not declare are preserved through GetExtensionObject.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="SkillUpgradeContract")]
    public class SkillUpgradeContract : IExtensible
    {
        private int _SkillID;
        private int _Type;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="SkillID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int SkillID
        {
            get { return _SkillID; }
            set { _SkillID = value; }
        }

        /// <summary>
        /// Optional with default 0: a Type of 0 is not written, so a zero value and a missing one
        /// read back the same.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Type", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
