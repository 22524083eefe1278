/*
 * A protobuf-net message with Result and Diamond as ZigZag integers on fields 1 and 3, and Name as
 * a string on field 2. Fields it does not declare are kept through GetExtensionObject.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultUpdateUserNameContract")]
    public class ResultUpdateUserNameContract : IExtensible
    {
        private int _Result;
        /// <summary>
        /// This starts empty rather than null, matching the DefaultValue of "" on Name, so a name
        /// that was not sent reads back as an empty string.
        /// </summary>
        private string _Name = string.Empty;
        private int _Diamond;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// DataFormat.Default writes the string length-prefixed; an empty name equals the default
        /// and is omitted.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="Diamond", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Diamond
        {
            get { return _Diamond; }
            set { _Diamond = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
