/*
 * Define the protobuf-net messages the client exchanges with the server for guide steps, rankings,
 * user info and tasks; each class only holds data. Every field is identified on the wire by its
 * ProtoMember number, not its name, so the numbers must match the server's schema and must not be
 * reused. Integer fields use ZigZag encoding. Every class implements IExtensible, so fields it
 * does not know are kept on reading and written back unchanged.
 */
namespace Contract.Hall
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using ProtoBuf;
    using Contract.Entity;

	[Serializable, ProtoContract(Name=@"ResultUpdateGuideStepContract")]
	public class ResultUpdateGuideStepContract : IExtensible
	{
		private int _Result;
		private int _Num;
		/// <summary>
		/// Because IsRequired is false and the default is 0, protobuf-net leaves a zero Result out
		/// of the stream, and a missing field reads back as 0, so a receiver cannot tell zero from
		/// absent.
		/// </summary>
		[DefaultValue(default(int))]
		[ProtoMember(1, IsRequired = false, Name=@"Result", DataFormat = DataFormat.ZigZag)]
		public int Result
		{
			get { return _Result; }
			set { _Result = value; }
		}
		[DefaultValue(default(int))]
		[ProtoMember(2, IsRequired = false, Name=@"Num", DataFormat = DataFormat.ZigZag)]
		public int Num
		{
			get { return _Num; }
			set { _Num = value; }
		}
		/// <summary>
		/// Holds unknown fields captured while reading; GetExtensionObject creates it only when
		/// createIfMissing is true, so it stays null for messages without extra fields.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable, ProtoContract(Name=@"ResultGetRankingContract")]
	public class ResultGetRankingContract : IExtensible
	{
		private int _UserIndex;
		[DefaultValue(default(int))]
		[ProtoMember(1, IsRequired = false, Name=@"UserIndex", DataFormat = DataFormat.ZigZag)]
		public int UserIndex
		{
			get { return _UserIndex; }
			set { _UserIndex = value; }
		}
		/// <summary>
		/// The list is readonly and has no setter, so protobuf-net fills it by appending while
		/// reading; reading into a reused instance adds to the entries already there instead of
		/// replacing them, and an empty list writes nothing.
		/// </summary>
		private readonly List<global::Contract.Entity.UserRankingEntity> _UserRankingList = new List<global::Contract.Entity.UserRankingEntity>();
		[ProtoMember(2, Name=@"UserRankingList", DataFormat = DataFormat.Default)]
		public List<global::Contract.Entity.UserRankingEntity> UserRankingList
		{
			get { return _UserRankingList; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable, ProtoContract(Name=@"ResultRequestUserInfoContract")]
	public class ResultRequestUserInfoContract : IExtensible
	{
		private global::Contract.Entity.UserEntity _UserInfo;
		/// <summary>
		/// Null by default and omitted when null, so a reply without this field leaves UserInfo
		/// null and readers must check before use.
		/// </summary>
		[DefaultValue(null)]
		[ProtoMember(1, IsRequired = false, Name=@"UserInfo", DataFormat = DataFormat.Default)]
		public global::Contract.Entity.UserEntity UserInfo
		{
			get { return _UserInfo; }
			set { _UserInfo = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable, ProtoContract(Name=@"ResultGetTaskContract")]
	public class ResultGetTaskContract : IExtensible
	{
		private global::Contract.Entity.TaskEntity _TaskInfo;
		[DefaultValue(null)]
		[ProtoMember(1, IsRequired = false, Name=@"TaskInfo", DataFormat = DataFormat.Default)]
		public global::Contract.Entity.TaskEntity TaskInfo
		{
			get { return _TaskInfo; }
			set { _TaskInfo = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Carries only TaskID; a TaskID of 0 is not written at all, and the reader gets 0 back from
	/// the absent field.
	/// </summary>
	[Serializable, ProtoContract(Name=@"GetTaskAwardContract")]
	public class GetTaskAwardContract : IExtensible
	{
		private int _TaskID;
		[DefaultValue(default(int))]
		[ProtoMember(1, IsRequired = false, Name=@"TaskID", DataFormat = DataFormat.ZigZag)]
		public int TaskID
		{
			get { return _TaskID; }
			set { _TaskID = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable, ProtoContract(Name=@"ResultGetTaskAwardContract")]
	public class ResultGetTaskAwardContract : IExtensible
	{
		private int _Result;
		[DefaultValue(default(int))]
		[ProtoMember(1, IsRequired = false, Name=@"Result", DataFormat = DataFormat.ZigZag)]
		public int Result
		{
			get { return _Result; }
			set { _Result = value; }
		}
		/// <summary>
		/// The reward amounts are ZigZag-encoded, so a negative value such as -1 is stored as 1 in
		/// a single byte, instead of the ten bytes a plain varint takes for a negative int32.
		/// </summary>
		private int _GoldCoin;
		[DefaultValue(default(int))]
		[ProtoMember(2, IsRequired = false, Name=@"GoldCoin", DataFormat = DataFormat.ZigZag)]
		public int GoldCoin
		{
			get { return _GoldCoin; }
			set { _GoldCoin = value; }
		}
		private int _Diamond;
		[DefaultValue(default(int))]
		[ProtoMember(3, IsRequired = false, Name=@"Diamond", DataFormat = DataFormat.ZigZag)]
		public int Diamond
		{
			get { return _Diamond; }
			set { _Diamond = value; }
		}
		private int _Strength;
		[DefaultValue(default(int))]
		[ProtoMember(4, IsRequired = false, Name=@"Strength", DataFormat = DataFormat.ZigZag)]
		public int Strength
		{
			get { return _Strength; }
			set { _Strength = value; }
		}
		/// <summary>
		/// Uses the same TaskEntity type as ResultGetTaskContract but with tag 5; tags belong to
		/// each message, so the two must not be matched by number.
		/// </summary>
		private global::Contract.Entity.TaskEntity _TaskInfo;
		[DefaultValue(null)]
		[ProtoMember(5, IsRequired = false, Name=@"TaskInfo", DataFormat = DataFormat.Default)]
		public global::Contract.Entity.TaskEntity TaskInfo
		{
			get { return _TaskInfo; }
			set { _TaskInfo = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Both fields are optional ints with a default of 0, so a message with State and ProcessNum
	/// both 0 and no extension data serializes to zero bytes.
	/// </summary>
	[Serializable, ProtoContract(Name=@"NotityUpdateTaskStateContract")]
	public class NotityUpdateTaskStateContract : IExtensible
	{
		private int _State;
		[DefaultValue(default(int))]
		[ProtoMember(1, IsRequired = false, Name=@"State", DataFormat = DataFormat.ZigZag)]
		public int State
		{
			get { return _State; }
			set { _State = value; }
		}
		private int _ProcessNum;
		[DefaultValue(default(int))]
		[ProtoMember(2, IsRequired = false, Name=@"ProcessNum", DataFormat = DataFormat.ZigZag)]
		public int ProcessNum
		{
			get { return _ProcessNum; }
			set { _ProcessNum = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[Serializable, ProtoContract(Name=@"SeeTaskItemContract")]
	public class SeeTaskItemContract : IExtensible
	{
		private int _Type;
		[DefaultValue(default(int))]
		[ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = DataFormat.ZigZag)]
		public int Type
		{
			get { return _Type; }
			set { _Type = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
