/*
 * Protobuf-net message with two repeated PassInfoEntity fields, tag 1 for the ordinary list and
 * tag 2 for the elite list. Both lists are created with the object and never replaced, so they are
 * never null; a message with no entries yields two empty lists.
 */
using System;
using System.Collections.Generic;
using Contract.Entity;

namespace Contract.Hall
{
    [System.Serializable]
    [ProtoBuf.ProtoContract(Name = @"GetHurdleLevelContract")]
    public class GetHurdleLevelContract : ProtoBuf.IExtensible
    {
        /// <summary>
        /// Read-only and getter-only, so protobuf-net adds decoded items into this existing list;
        /// an empty list writes nothing.
        /// </summary>
        private readonly System.Collections.Generic.List<PassInfoEntity> _OrdinaryPassInfoList = new System.Collections.Generic.List<PassInfoEntity>();
        [ProtoBuf.ProtoMember(1, Name = @"OrdinaryPassInfoList", DataFormat = ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<PassInfoEntity> OrdinaryPassInfoList
        {
            get { return _OrdinaryPassInfoList; }
        }

        /// <summary>
        /// Each element goes out as its own tag-2 entry, so three items become three
        /// length-prefixed sub-messages.
        /// </summary>
        private readonly System.Collections.Generic.List<PassInfoEntity> _ElitePassInfoList = new System.Collections.Generic.List<PassInfoEntity>();
        [ProtoBuf.ProtoMember(2, Name = @"ElitePassInfoList", DataFormat = ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<PassInfoEntity> ElitePassInfoList
        {
            get { return _ElitePassInfoList; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
