/*
 * Carries one guild record as a protobuf-net message of nine optional members tagged 1 to 9. Each
 * member is a private field behind a plain getter and setter, with no validation. Integers travel
 * as ZigZag varints and strings start as empty text, so a fresh instance and one decoded from a
 * message that lacks a field hold the same values. Fields with tags this class does not declare
 * are kept in the extension object and written back out on re-serialization.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="GuildEntity")]
	public class GuildEntity: ProtoBuf.IExtensible
	{
		private int _ID;
		/// <summary>
		/// Tag 1 is the wire identity of ID. Renumbering any ProtoMember breaks decoding of
		/// messages produced by the other side, while renaming the property does not.
		/// </summary>
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="ID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int ID
		{
			get {return _ID;}
			set {_ID = value;}
		}
		
		/// <summary>
		/// Starts as empty text, so a message without tag 2 decodes to "" rather than null.
		/// DefaultValue("") lets protobuf-net omit an empty name when writing.
		/// </summary>
		private string _Name = string.Empty;
		[ProtoBuf.ProtoMember(2, IsRequired=false, Name="Name", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Name
		{
			get {return _Name;}
			set {_Name = value;}
		}
		
		private string _PresidentID = string.Empty;
		[ProtoBuf.ProtoMember(3, IsRequired=false, Name="PresidentID", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string PresidentID
		{
			get {return _PresidentID;}
			set {_PresidentID = value;}
		}
		
		private int _CurrentMember;
		[ProtoBuf.ProtoMember(4, IsRequired=false, Name="CurrentMember", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int CurrentMember
		{
			get {return _CurrentMember;}
			set {_CurrentMember = value;}
		}
		
		private int _MaxMember;
		[ProtoBuf.ProtoMember(5, IsRequired=false, Name="MaxMember", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int MaxMember
		{
			get {return _MaxMember;}
			set {_MaxMember = value;}
		}
		
		private bool _IsName;
		[ProtoBuf.ProtoMember(6, IsRequired=false, Name="IsName", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue(default(bool))]
		public bool IsName
		{
			get {return _IsName;}
			set {_IsName = value;}
		}

        /// <summary>
        /// OldRanking and NewRanking are independent fields; nothing here keeps them related or
        /// computes one from the other.
        /// </summary>
        private int _OldRanking;
        [ProtoBuf.ProtoMember(7, IsRequired = false, Name = "OldRanking", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int OldRanking
        {
            get { return _OldRanking; }
            set { _OldRanking = value; }
        }

        private int _NewRanking;
        [ProtoBuf.ProtoMember(8, IsRequired = false, Name = "NewRanking", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int NewRanking
        {
            get { return _NewRanking; }
            set { _NewRanking = value; }
        }

        private string _PresidentName = string.Empty;
        [ProtoBuf.ProtoMember(9, IsRequired = false, Name = "PresidentName", DataFormat = ProtoBuf.DataFormat.Default)]
        [System.ComponentModel.DefaultValue("")]
        public string PresidentName
        {
            get { return _PresidentName; }
            set { _PresidentName = value; }
        }
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
