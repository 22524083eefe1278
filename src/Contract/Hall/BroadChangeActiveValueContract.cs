/*
 * Carries a user ID and that member's new active value as a protobuf-net message. Both members are
 * optional and fall back to 0 and "" when absent.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="BroadChangeActiveValueContract")]
    public class BroadChangeActiveValueContract : IExtensible
    {
        private string _UserID = string.Empty;
        private int _MemberActiveValue;
        private IExtension extensionObject;

        /// <summary>
        /// Tag 1 goes to MemberActiveValue even though the UserID field is declared first. Wire
        /// order follows the tag numbers, not the order of declaration.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="MemberActiveValue", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int MemberActiveValue
        {
            get { return _MemberActiveValue; }
            set { _MemberActiveValue = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="UserID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
