/*
 * Describes one stage definition as a protobuf-net message with twelve optional members:
 * identifiers, coin amounts, a string Prop, time and energy figures, OpenStar and Lv. Every
 * property is a direct field accessor. No relation among the values, such as MonsterGoldCoin
 * against MaxGoldCoin or StandardGoldCoin, is checked or derived here; any such rule belongs to
 * whoever fills the object.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="HurdleLevelEntity")]
	public class HurdleLevelEntity: ProtoBuf.IExtensible
	{
		private int _ID;
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="ID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int ID
		{
			get {return _ID;}
			set {_ID = value;}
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
		/// BossID and MonsterID are bare integers. Zero is both their default and the value skipped
		/// on the wire, so zero cannot be told apart from an absent value.
		/// </summary>
		private int _BossID;
		[ProtoBuf.ProtoMember(3, IsRequired=false, Name="BossID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int BossID
		{
			get {return _BossID;}
			set {_BossID = value;}
		}
		
		private int _MonsterID;
		[ProtoBuf.ProtoMember(4, IsRequired=false, Name="MonsterID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int MonsterID
		{
			get {return _MonsterID;}
			set {_MonsterID = value;}
		}
		
		private int _MaxGoldCoin;
		[ProtoBuf.ProtoMember(5, IsRequired=false, Name="MaxGoldCoin", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int MaxGoldCoin
		{
			get {return _MaxGoldCoin;}
			set {_MaxGoldCoin = value;}
		}
		
		private int _MonsterGoldCoin;
		[ProtoBuf.ProtoMember(6, IsRequired=false, Name="MonsterGoldCoin", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int MonsterGoldCoin
		{
			get {return _MonsterGoldCoin;}
			set {_MonsterGoldCoin = value;}
		}
		
		/// <summary>
		/// Prop travels as one opaque string; this class neither parses nor validates any structure
		/// inside it.
		/// </summary>
		private string _Prop = string.Empty;
		[ProtoBuf.ProtoMember(7, IsRequired=false, Name="Prop", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Prop
		{
			get {return _Prop;}
			set {_Prop = value;}
		}
		
		/// <summary>
		/// StandardTime has no fixed unit here; it is just a ZigZag int at tag 8, and a negative
		/// value is accepted and encoded without complaint.
		/// </summary>
		private int _StandardTime;
		[ProtoBuf.ProtoMember(8, IsRequired=false, Name="StandardTime", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int StandardTime
		{
			get {return _StandardTime;}
			set {_StandardTime = value;}
		}
		
		private int _StandardGoldCoin;
		[ProtoBuf.ProtoMember(9, IsRequired=false, Name="StandardGoldCoin", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int StandardGoldCoin
		{
			get {return _StandardGoldCoin;}
			set {_StandardGoldCoin = value;}
		}
		
		private int _Energy;
		[ProtoBuf.ProtoMember(10, IsRequired=false, Name="Energy", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Energy
		{
			get {return _Energy;}
			set {_Energy = value;}
		}
		
		private int _OpenStar;
		[ProtoBuf.ProtoMember(11, IsRequired=false, Name="OpenStar", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int OpenStar
		{
			get {return _OpenStar;}
			set {_OpenStar = value;}
		}
		
		/// <summary>
		/// Lv takes tag 12, the last one declared. A member added later needs a fresh tag above
		/// those in use, so older readers skip it into their extension data.
		/// </summary>
		private int _Lv;
		[ProtoBuf.ProtoMember(12, IsRequired=false, Name="Lv", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Lv
		{
			get {return _Lv;}
			set {_Lv = value;}
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
