/*
 * Records one pass result as a three-field protobuf-net message: a ZigZag PassID at tag 1, a
 * ZigZag StarsNum at tag 2 and a free-text Remark at tag 3. No range is enforced on StarsNum, so a
 * negative count round-trips as stored.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="PassInfoEntity")]
	public class PassInfoEntity: ProtoBuf.IExtensible
	{
		private int _PassID;
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="PassID", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int PassID
		{
			get {return _PassID;}
			set {_PassID = value;}
		}
		
		private int _StarsNum;
		[ProtoBuf.ProtoMember(2, IsRequired=false, Name="StarsNum", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int StarsNum
		{
			get {return _StarsNum;}
			set {_StarsNum = value;}
		}
		
		/// <summary>
		/// Remark starts empty, so omitting tag 3 yields "".
		/// </summary>
		private string _Remark = string.Empty;
		[ProtoBuf.ProtoMember(3, IsRequired=false, Name="Remark", DataFormat=ProtoBuf.DataFormat.Default)]
		[System.ComponentModel.DefaultValue("")]
		public string Remark
		{
			get {return _Remark;}
			set {_Remark = value;}
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
