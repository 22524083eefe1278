/*
 * Protobuf-net message with string UserID at tag 1 and string Pwd at tag 2. It has the same field
 * layout as LoginContract, and empty strings are omitted on write.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="RegisterContract")]
    public class RegisterContract : IExtensible
    {
        /// <summary>
        /// Initialised to string.Empty so a missing tag 1 reads back as "", not null.
        /// </summary>
        private string _UserID = string.Empty;
        private string _Pwd = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="UserID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        [ProtoMember(2, IsRequired = false, Name="Pwd", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Pwd
        {
            get { return _Pwd; }
            set { _Pwd = value; }
        }
        /// <summary>
        /// Unrecognised fields are preserved here for re-serialisation.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
