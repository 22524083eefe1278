/*
 * Protobuf-net message with four ZigZag ints (Result, Diamond, GoldCoin, RoleID at fields 1 to 4)
 * and a repeated RoleSkillEntity list at field 5. Zero ints and an empty list write nothing, so a
 * receiver gets 0 and an empty list back for anything the sender left unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ProtoBuf;
using Contract.Entity;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultBuyRoleContract")]
    public class ResultBuyRoleContract : IExtensible
    {
        private int _Result;
        private int _Diamond;
        private int _GoldCoin;
        private int _RoleID;
        /// <summary>
        /// Read-only and getter-only, so protobuf-net fills it with Add; it is never null.
        /// </summary>
        private readonly List<RoleSkillEntity> _RoleSkillList = new List<RoleSkillEntity>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// Diamond and GoldCoin are plain signed ints, with no overflow or range check here; a
        /// value of -5 encodes as 9.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="GoldCoin", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GoldCoin
        {
            get { return _GoldCoin; }
            set { _GoldCoin = value; }
        }
        [ProtoMember(4, IsRequired = false, Name="RoleID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int RoleID
        {
            get { return _RoleID; }
            set { _RoleID = value; }
        }
        /// <summary>
        /// Each RoleSkillEntity is written as its own tag-5 sub-message, in list order.
        /// </summary>
        [ProtoMember(5, Name="RoleSkillList", DataFormat = DataFormat.Default)]
        public List<RoleSkillEntity> RoleSkillList
        {
            get { return _RoleSkillList; }
        }
        /// <summary>
        /// Unknown wire fields are kept in extensionObject and written out again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
