/*
 * Reply to a ranking request: a repeated list of ActivityRankingEntity at tag 1, plus an integer
 * Score and an ActivityID at tags 2 and 3, both ZigZag-encoded and omitted when 0.
 */
using System;
using System.Collections.Generic;
using Contract.Entity;

namespace Contract.Hall
{
    [System.Serializable]
    [ProtoBuf.ProtoContract(Name = @"ResultGetActivityRankingContract")]
    public class ResultGetActivityRankingContract : ProtoBuf.IExtensible
    {
        /// <summary>
        /// The list is created once and exposed without a setter. protobuf-net fills it through the
        /// getter, appending each tag 1 element on decode, so callers add to it or clear it rather
        /// than replace it. An empty list writes nothing.
        /// </summary>
        private readonly System.Collections.Generic.List<ActivityRankingEntity> _RankingList = new System.Collections.Generic.List<ActivityRankingEntity>();
        [ProtoBuf.ProtoMember(1, Name = @"RankingList", DataFormat = ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<ActivityRankingEntity> RankingList
        {
            get { return _RankingList; }
        }

        private int _Score;
        [ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Score", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }
        private int _ActivityID;
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ActivityID", DataFormat = ProtoBuf.DataFormat.ZigZag)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int ActivityID
        {
            get { return _ActivityID; }
            set { _ActivityID = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
