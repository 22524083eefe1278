/*
 * Holds one user's standing in an activity (user ID, name, position, score and activity ID) as a
 * protobuf-net message. Every property is a plain getter and setter over a backing field. The
 * explicit IExtensible method keeps fields this class does not declare, so they survive a decode
 * followed by a re-encode.
 */
using System;
using System.ComponentModel;

using ProtoBuf;

namespace Contract.Entity
{
    [Serializable]
    [ProtoContract(Name="ActivityRankingEntity")]
    public class ActivityRankingEntity : IExtensible
    {
        /// <summary>
        /// The strings start as empty rather than null to match DefaultValue(""), so a string that
        /// is absent on the wire reads back as empty.
        /// </summary>
        private string _UserID = string.Empty;
        private string _Name = string.Empty;
        private int _index;
        private int _Score;
        private int _activityID;
        /// <summary>
        /// Stays null until protobuf-net asks for it with createIfMissing true, which happens when
        /// it meets a field number this class does not map.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// Tag 3 fixes this member's identity on the wire, whatever its place in the class.
        /// Renumbering any tag breaks decoding for peers that still use the old numbers.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name="index", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int index
        {
            get { return _index; }
            set { _index = value; }
        }

        [ProtoMember(1, IsRequired = false, Name="UserID", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        [ProtoMember(2, IsRequired = false, Name="Name", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [ProtoMember(4, IsRequired = false, Name="Score", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }

        [ProtoMember(5, IsRequired = false, Name="activityID", DataFormat = DataFormat.ZigZag)]
        [DefaultValue(0)]
        public int activityID
        {
            get { return _activityID; }
            set { _activityID = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
