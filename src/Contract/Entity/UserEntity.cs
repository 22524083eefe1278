/*
 * Holds a player's account state as one protobuf-net message of fourteen optional members at tags
 * 1 to 14, mixing currencies, strength values, progress counters and string fields. Each property
 * reads or writes its private field directly. Caps such as Strength staying at or below
 * MaxStrength are not enforced here, so the code that updates the object must apply them before it
 * is sent.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="UserEntity")]
	public class UserEntity: ProtoBuf.IExtensible
	{
		/// <summary>
		/// UserID is a string key, unlike the integer IDs of the stage entities. It starts as empty
		/// text, which is also the default omitted on the wire, so an unset id sends nothing.
		/// </summary>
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
		
		private int _SelectRole;
		[ProtoBuf.ProtoMember(5, IsRequired=false, Name="SelectRole", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int SelectRole
		{
			get {return _SelectRole;}
			set {_SelectRole = value;}
		}
		
		/// <summary>
		/// HaveRole is a single string while SelectRole is an int. No format is imposed on the
		/// string here, and SelectRole is not checked against it.
		/// </summary>
		private string _HaveRole = string.Empty;
		[ProtoBuf.ProtoMember(6, IsRequired=false, Name="HaveRole", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string HaveRole
		{
			get {return _HaveRole;}
			set {_HaveRole = value;}
		}
		
		private int _Strength;
		[ProtoBuf.ProtoMember(7, IsRequired=false, Name="Strength", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Strength
		{
			get {return _Strength;}
			set {_Strength = value;}
		}
		
		private int _MaxStrength;
		[ProtoBuf.ProtoMember(8, IsRequired=false, Name="MaxStrength", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int MaxStrength
		{
			get {return _MaxStrength;}
			set {_MaxStrength = value;}
		}
		
		private int _StarsNum;
		[ProtoBuf.ProtoMember(9, IsRequired=false, Name="StarsNum", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int StarsNum
		{
			get {return _StarsNum;}
			set {_StarsNum = value;}
		}
		
		/// <summary>
		/// Counters such as BuyStrengthNum default to 0 and are omitted at 0, so a decoded object
		/// shows 0 both for a real zero and for a missing field.
		/// </summary>
		private int _BuyStrengthNum;
		[ProtoBuf.ProtoMember(10, IsRequired=false, Name="BuyStrengthNum", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int BuyStrengthNum
		{
			get {return _BuyStrengthNum;}
			set {_BuyStrengthNum = value;}
		}
		
		private int _MaxSkill;
		[ProtoBuf.ProtoMember(11, IsRequired=false, Name="MaxSkill", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int MaxSkill
		{
			get {return _MaxSkill;}
			set {_MaxSkill = value;}
		}
		
		private int _GuideStep;
		[ProtoBuf.ProtoMember(12, IsRequired=false, Name="GuideStep", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int GuideStep
		{
			get {return _GuideStep;}
			set {_GuideStep = value;}
		}
		
		/// <summary>
		/// Carried as text rather than as a date type, so the sender chooses the format and the
		/// receiver must parse it. An empty string is the unset state.
		/// </summary>
		private string _NextBunTime = string.Empty;
		[ProtoBuf.ProtoMember(13, IsRequired=false, Name="NextBunTime", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string NextBunTime
		{
			get {return _NextBunTime;}
			set {_NextBunTime = value;}
		}

        /// <summary>
        /// Money has tag 14, the highest in use. A new member must take 15 or above so earlier
        /// readers pass it into the extension object instead of misreading it.
        /// </summary>
        private int _Money;
        [ProtoBuf.ProtoMember(14, IsRequired = false, Name = "Money", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int Money
        {
            get { return _Money; }
            set { _Money = value; }
        }
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
