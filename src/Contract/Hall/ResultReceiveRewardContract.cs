/*
 * A protobuf-net message carrying four signed integers, Result, Diamond, GoldCoin and ID, as
 * fields 1 to 4. Each is ZigZag varint encoded, so small negative values stay as short on the wire
 * as small positive ones. Fields this type does not declare are kept in the extension object and
 * written out again when the message is serialized.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultReceiveRewardContract")]
    public class ResultReceiveRewardContract : IExtensible
    {
        private int _Result;
        private int _Diamond;
        private int _GoldCoin;
        private int _ID;
        private IExtension extensionObject;

        /// <summary>
        /// The field is optional and defaults to 0, so a value of 0 is left off the wire and reads
        /// back the same as a field that was never sent.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="GoldCoin", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int GoldCoin
        {
            get { return _GoldCoin; }
            set { _GoldCoin = value; }
        }
        [ProtoMember(4, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
