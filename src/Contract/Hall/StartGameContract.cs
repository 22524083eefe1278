/*
 * Asks to start a game as a protobuf-net message: an int ID, a prop ID string and an int type. All
 * three are optional and fall back to 0 or "" when absent.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="StartGameContract")]
    public class StartGameContract : IExtensible
    {
        private int _ID;
        /// <summary>
        /// Initialized to empty to match DefaultValue(""). If no prop is given, the receiver reads
        /// "" rather than null.
        /// </summary>
        private string _PropID = string.Empty;
        private int _Type;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="ID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="PropID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string PropID
        {
            get { return _PropID; }
            set { _PropID = value; }
        }

        /// <summary>
        /// Type is a bare int. This class gives its values no meaning and checks no range, so any
        /// int round-trips with ZigZag.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name="Type", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
