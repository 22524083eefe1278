/*
 * Protobuf-net message holding a ZigZag int Result at field 1, a UserEntity at field 2, a repeated
 * RoleSkillEntity list at field 3 and a CurrentTime string at field 4. A receiver finding no field
 * 2 sees UserInfo as null, while the list and the string start non-null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ProtoBuf;
using Contract.Entity;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="LoginResultContract")]
    public class LoginResultContract : IExtensible
    {
        private int _Result;
        private UserEntity _UserInfo;
        /// <summary>
        /// Created once and exposed without a setter, so decoding appends into it; a repeated read
        /// into the same instance adds to what is already there.
        /// </summary>
        private readonly List<RoleSkillEntity> _RoleSkillList = new List<RoleSkillEntity>();
        /// <summary>
        /// Kept as text; no parsing or format check is done in this class.
        /// </summary>
        private string _CurrentTime = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="UserInfo", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public UserEntity UserInfo
        {
            get { return _UserInfo; }
            set { _UserInfo = value; }
        }
        /// <summary>
        /// Has no DefaultValue because an empty list already writes nothing.
        /// </summary>
        [ProtoMember(3, Name="RoleSkillList", DataFormat = DataFormat.Default)]
        public List<RoleSkillEntity> RoleSkillList
        {
            get { return _RoleSkillList; }
        }
        [ProtoMember(4, IsRequired = false, Name="CurrentTime", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string CurrentTime
        {
            get { return _CurrentTime; }
            set { _CurrentTime = value; }
        }
        /// <summary>
        /// Unknown fields from the wire are stored here and written back out.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
