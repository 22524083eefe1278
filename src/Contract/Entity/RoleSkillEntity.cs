/*
 * Links a role to a skill in a protobuf-net message carrying RoleID, SkillID, Num, Lv and a
 * Selected flag at tags 1 to 5. The class only stores values. Nothing here prevents two entries
 * with the same RoleID and SkillID, so any uniqueness rule belongs to the code that builds the
 * list.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="RoleSkillEntity")]
	public class RoleSkillEntity: ProtoBuf.IExtensible
	{
		private int _RoleID;
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="RoleID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int RoleID
		{
			get {return _RoleID;}
			set {_RoleID = value;}
		}
		
		private int _SkillID;
		[ProtoBuf.ProtoMember(2, IsRequired=false, Name="SkillID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int SkillID
		{
			get {return _SkillID;}
			set {_SkillID = value;}
		}
		
		private int _Num;
		[ProtoBuf.ProtoMember(3, IsRequired=false, Name="Num", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Num
		{
			get {return _Num;}
			set {_Num = value;}
		}
		
		private int _Lv;
		[ProtoBuf.ProtoMember(4, IsRequired=false, Name="Lv", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Lv
		{
			get {return _Lv;}
			set {_Lv = value;}
		}

        /// <summary>
        /// Only true is written to the wire. False is the default and is omitted, and a decoded
        /// object starts with false when tag 5 is absent.
        /// </summary>
        private bool _Selected;
        [ProtoBuf.ProtoMember(5, IsRequired = false, Name = "Selected", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool Selected
        {
            get { return _Selected; }
            set { _Selected = value; }
        }
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
