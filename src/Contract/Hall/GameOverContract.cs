/*
 * Reports the end of a game as a protobuf-net message: an ID, gold earned, a success flag, a star
 * count and a prop ID string. Members equal to their DefaultValue (0, false, "") are omitted when
 * encoding. A lost game with no gold therefore encodes as little more than its ID.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="GameOverContract")]
    public class GameOverContract : IExtensible
    {
        private int _ID;
        private int _GoldCoin;
        /// <summary>
        /// A false value is not written, so a receiver treats a missing tag 3 as a failure.
        /// </summary>
        private bool _IsSuccess;
        private int _StarsNum;
        /// <summary>
        /// PropID is a string here, while numeric IDs elsewhere in this message are ints. Any list
        /// format inside the string is up to the sender and receiver.
        /// </summary>
        private string _PropID = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="GoldCoin", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GoldCoin
        {
            get { return _GoldCoin; }
            set { _GoldCoin = value; }
        }

        [ProtoMember(3, IsRequired = false, Name="IsSuccess", DataFormat = DataFormat.Default)]
        [DefaultValue(false)]
        public bool IsSuccess
        {
            get { return _IsSuccess; }
            set { _IsSuccess = value; }
        }

        /// <summary>
        /// No range is checked on StarsNum. Any int, negative included, round-trips.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name="StarsNum", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int StarsNum
        {
            get { return _StarsNum; }
            set { _StarsNum = value; }
        }

        [ProtoMember(5, IsRequired = false, Name="PropID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string PropID
        {
            get { return _PropID; }
            set { _PropID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
