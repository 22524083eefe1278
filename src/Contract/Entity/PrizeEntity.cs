/*
 * Pairs a Prize amount with a Type code in a two-field protobuf-net message, both ZigZag ints. A
 * zero in either field is not written, so a zero prize of type zero is an empty message on the
 * wire and decodes back to the same defaults.
 */
using System;

namespace Contract.Entity
{
	[Serializable]
	[ProtoBuf.ProtoContract(Name="PrizeEntity")]
	public class PrizeEntity: ProtoBuf.IExtensible
	{
		private int _Prize;
		[ProtoBuf.ProtoMember(1, IsRequired=false, Name="Prize", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Prize
		{
			get {return _Prize;}
			set {_Prize = value;}
		}
		
		private int _Type;
		[ProtoBuf.ProtoMember(2, IsRequired=false, Name="Type", DataFormat=ProtoBuf.DataFormat.ZigZag)]
		[System.ComponentModel.DefaultValue(default(int))]
		public int Type
		{
			get {return _Type;}
			set {_Type = value;}
		}
		private ProtoBuf.IExtension extensionObject;
		ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
