/*
 * Protobuf-net message with a single string, UserName, at field 1. It starts as string.Empty, and
 * an empty name is not written.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultCreateUserNameContract")]
    public class ResultCreateUserNameContract : IExtensible
    {
        private string _UserName = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="UserName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// Keeps unknown wire fields so they are written out again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
