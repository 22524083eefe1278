/*
 * Describes one gift entry as a protobuf-net message with seven optional tagged members, each a
 * plain field-backed property. The tag order differs from GuildEntity: here the integer ID sits
 * last at tag 7 and the string UserID is tag 1, so the two layouts must not be confused when
 * matching messages.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="GuildGiftEntity")]
	public class GuildGiftEntity: ProtoBuf.IExtensible
	{
		private string _UserID = string.Empty;
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="UserID", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string UserID
		{
			get {return _UserID;}
			set {_UserID = value;}
		}
		
		private string _Name = string.Empty;
		[ProtoBuf.ProtoMember(2, IsRequired=false, Name="Name", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Name
		{
			get {return _Name;}
			set {_Name = value;}
		}
		
		/// <summary>
		/// ZigZag encoding maps n to (n &lt;&lt; 1) ^ (n &gt;&gt; 31), so 3 is written as 6 and -3
		/// as 5, each a single byte. A negative amount therefore costs no more space than a
		/// positive one.
		/// </summary>
		private int _GoldCoin;
		[ProtoBuf.ProtoMember(3, IsRequired=false, Name="GoldCoin", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int GoldCoin
		{
			get {return _GoldCoin;}
			set {_GoldCoin = value;}
		}
		
		private int _Diamond;
		[ProtoBuf.ProtoMember(4, IsRequired=false, Name="Diamond", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Diamond
		{
			get {return _Diamond;}
			set {_Diamond = value;}
		}
		
		private int _Strength;
		[ProtoBuf.ProtoMember(5, IsRequired=false, Name="Strength", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Strength
		{
			get {return _Strength;}
			set {_Strength = value;}
		}
		
		/// <summary>
		/// False equals the declared default and is left out of the output, so a reader cannot tell
		/// false from absent.
		/// </summary>
		private bool _IsReceive;
		[ProtoBuf.ProtoMember(6, IsRequired=false, Name="IsReceive", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(default(bool))]
		public bool IsReceive
		{
			get {return _IsReceive;}
			set {_IsReceive = value;}
		}
		
		private int _ID;
		[ProtoBuf.ProtoMember(7, IsRequired=false, Name="ID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int ID
		{
			get {return _ID;}
			set {_ID = value;}
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
