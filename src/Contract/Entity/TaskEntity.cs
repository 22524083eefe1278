/*
 * Describes one task as a protobuf-net message: its ID, description text, reward amounts in gold,
 * strength and diamond, a state code, two separate counters, and three strings named Forward,
 * Guide and ReceiveUrl. All eleven members are optional. Any member equal to its DefaultValue is
 * left off the wire and comes back as that default, so a zero reward and a missing reward cannot
 * be told apart. Fields with unknown tags are kept through the IExtensible member.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Entity
{
    [Serializable]
    [ProtoContract(Name="TaskEntity")]
    public class TaskEntity : IExtensible
    {
        private int _ID;
        /// <summary>
        /// All four string fields start empty to match DefaultValue(""). A decoded message
        /// therefore never leaves them null unless a caller assigns null.
        /// </summary>
        private string _Describe = string.Empty;
        private int _Gold;
        private int _Strength;
        private int _Diamond;
        /// <summary>
        /// TaskState is a bare int with no enum or range check here, so any value, negative
        /// included, encodes and decodes unchanged.
        /// </summary>
        private int _TaskState;
        /// <summary>
        /// TaskCount and Count are independent fields. Nothing in this class compares them or stops
        /// Count from going past TaskCount.
        /// </summary>
        private int _TaskCount;
        private int _Count;
        private string _Forward = string.Empty;
        private string _Guide = string.Empty;
        private string _ReceiveUrl = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="Describe", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Describe
        {
            get { return _Describe; }
            set { _Describe = value; }
        }

        /// <summary>
        /// The three reward amounts use ZigZag. A negative reward such as -5 becomes 9 and still
        /// fits in one byte.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name="Gold", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Gold
        {
            get { return _Gold; }
            set { _Gold = value; }
        }

        [ProtoMember(4, IsRequired = false, Name="Strength", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Strength
        {
            get { return _Strength; }
            set { _Strength = value; }
        }

        [ProtoMember(5, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }

        [ProtoMember(6, IsRequired = false, Name="TaskState", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int TaskState
        {
            get { return _TaskState; }
            set { _TaskState = value; }
        }

        [ProtoMember(7, IsRequired = false, Name="TaskCount", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int TaskCount
        {
            get { return _TaskCount; }
            set { _TaskCount = value; }
        }

        [ProtoMember(8, IsRequired = false, Name="Count", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }

        [ProtoMember(9, IsRequired = false, Name="Forward", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Forward
        {
            get { return _Forward; }
            set { _Forward = value; }
        }

        [ProtoMember(10, IsRequired = false, Name="Guide", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Guide
        {
            get { return _Guide; }
            set { _Guide = value; }
        }

        /// <summary>
        /// ReceiveUrl is stored as a plain string. Nothing here checks its format, so peers get
        /// whatever text was set.
        /// </summary>
        [ProtoMember(11, IsRequired = false, Name="ReceiveUrl", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ReceiveUrl
        {
            get { return _ReceiveUrl; }
            set { _ReceiveUrl = value; }
        }
        /// <summary>
        /// Passes the private field by ref so the shared helper can create the extension once and
        /// store it back into this instance.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
