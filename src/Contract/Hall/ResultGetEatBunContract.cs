/*
 * Protobuf-net message with a ZigZag int Result at field 1, a ZigZag int Strength at field 2 and a
 * string NextBunTime at field 3. Zero ints and an empty string are left off the wire, so an
 * all-default reply serialises to nothing.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Hall
{
    [Serializable]
    [ProtoContract(Name="ResultGetEatBunContract")]
    public class ResultGetEatBunContract : IExtensible
    {
        private int _Result;
        private int _Strength;
        /// <summary>
        /// Held as text rather than a date type, so it is passed through as-is with no parsing.
        /// </summary>
        private string _NextBunTime = string.Empty;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name="Result", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// A negative Strength is carried unchanged; for example -3 goes out as 5 under ZigZag.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name="Strength", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Strength
        {
            get { return _Strength; }
            set { _Strength = value; }
        }
        [ProtoMember(3, IsRequired = false, Name="NextBunTime", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string NextBunTime
        {
            get { return _NextBunTime; }
            set { _NextBunTime = value; }
        }
        /// <summary>
        /// Unrecognised fields are stored here for re-serialisation.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
