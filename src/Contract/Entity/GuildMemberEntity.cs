/*
 * Holds one member's record within a guild as a protobuf-net message of twelve optional members,
 * tags 1 to 12. GuildID links to GuildEntity.ID only by value; nothing here checks that the guild
 * exists. Counters and damage totals are ZigZag ints, the two flags are varint booleans, and every
 * setter stores its value as given.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="GuildMemberEntity")]
	public class GuildMemberEntity: ProtoBuf.IExtensible
	{
		private string _MemberID = string.Empty;
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="MemberID", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string MemberID
		{
			get {return _MemberID;}
			set {_MemberID = value;}
		}
		
		private string _MemberName = string.Empty;
		[ProtoBuf.ProtoMember(2, IsRequired=false, Name="MemberName", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string MemberName
		{
			get {return _MemberName;}
			set {_MemberName = value;}
		}

        /// <summary>
        /// Zero is the declared default and is skipped when serializing, so a member with
        /// ActiveValue 0 sends nothing for tag 3, and the receiver keeps its own initial 0.
        /// </summary>
        private int _ActiveValue;
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name = "ActiveValue", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int ActiveValue
        {
            get { return _ActiveValue; }
            set { _ActiveValue = value; }
        }

        private bool _IsSign;
        [ProtoBuf.ProtoMember(4, IsRequired = false, Name = "IsSign", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSign
        {
            get { return _IsSign; }
            set { _IsSign = value; }
        }
		
		private bool _IsOnLine;
		[ProtoBuf.ProtoMember(5, IsRequired=false, Name="IsOnLine", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(default(bool))]
		public bool IsOnLine
		{
			get {return _IsOnLine;}
			set {_IsOnLine = value;}
		}
		
		/// <summary>
		/// Kept as free text, and this class neither parses nor checks the time format, so producer
		/// and consumer must agree on it. An absent tag leaves "" rather than null.
		/// </summary>
		private string _DownLineTime = string.Empty;
		[ProtoBuf.ProtoMember(6, IsRequired=false, Name="DownLineTime", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string DownLineTime
		{
			get {return _DownLineTime;}
			set {_DownLineTime = value;}
		}
		
		private int _GuildID;
		[ProtoBuf.ProtoMember(7, IsRequired=false, Name="GuildID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int GuildID
		{
			get {return _GuildID;}
			set {_GuildID = value;}
		}
		
		/// <summary>
		/// Type is a raw int with no enum attached, so any value, including an unrecognised one,
		/// round-trips unchanged.
		/// </summary>
		private int _Type;
		[ProtoBuf.ProtoMember(8, IsRequired=false, Name="Type", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Type
		{
			get {return _Type;}
			set {_Type = value;}
		}
		
		private int _BossFightCount;
		[ProtoBuf.ProtoMember(9, IsRequired=false, Name="BossFightCount", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int BossFightCount
		{
			get {return _BossFightCount;}
			set {_BossFightCount = value;}
		}
		
		private int _GuildFightCount;
		[ProtoBuf.ProtoMember(10, IsRequired=false, Name="GuildFightCount", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int GuildFightCount
		{
			get {return _GuildFightCount;}
			set {_GuildFightCount = value;}
		}
		
		/// <summary>
		/// Damage totals are 32-bit ints. Callers that sum damage must stay within Int32 range,
		/// because a wrapped negative result is what would be stored and encoded.
		/// </summary>
		private int _BossFightDamage;
		[ProtoBuf.ProtoMember(11, IsRequired=false, Name="BossFightDamage", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int BossFightDamage
		{
			get {return _BossFightDamage;}
			set {_BossFightDamage = value;}
		}
		
		private int _GuildFightDamage;
		[ProtoBuf.ProtoMember(12, IsRequired=false, Name="GuildFightDamage", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int GuildFightDamage
		{
			get {return _GuildFightDamage;}
			set {_GuildFightDamage = value;}
		}
		/// <summary>
		/// Holds fields with tags this class does not declare. protobuf-net creates it on first
		/// demand so those fields survive a decode-then-encode round trip.
		/// </summary>
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
