// Stands in for the Spine runtime's AnimationState and TrackEntry (namespace Spine): tracks whose time runs and whose Complete event fires at each end of the animation.
using System.Collections.Generic;

namespace Spine
{
	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	public class TrackEntry
	{
		internal Animation animation;
		internal bool loop;
		internal float trackTime;
		bool m_ended;
		public int TrackIndex { get; internal set; }
		/// <summary>Seconds of the animation after which Complete fires (the animation's duration).</summary>
		public float AnimationEnd { get; set; }
		public event TrackEntryDelegate Complete;

		// Advances the track time; Complete fires once for a one-shot that reaches its end, and at every end of a loop.
		internal void Update(float delta)
		{
			float before = trackTime;
			trackTime += delta;
			bool completed;
			if (!loop) completed = !m_ended && (m_ended = trackTime >= AnimationEnd);
			else completed = AnimationEnd <= 0 || (int)(trackTime / AnimationEnd) > (int)(before / AnimationEnd);
			if (completed && Complete != null) Complete(this);
		}
	}

	public class AnimationState
	{
		readonly SkeletonData m_data;
		readonly Dictionary<int, TrackEntry> m_tracks = new Dictionary<int, TrackEntry>();
		public float TimeScale { get; set; } = 1;

		public AnimationState(SkeletonData data) { m_data = data; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = m_data.FindAnimation(animationName);
			var entry = new TrackEntry { animation = animation, loop = loop, TrackIndex = trackIndex, AnimationEnd = animation.duration };
			m_tracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex) => m_tracks.Remove(trackIndex);

		public void Update(float delta)
		{
			foreach (var entry in new List<TrackEntry>(m_tracks.Values))
				if (m_tracks.TryGetValue(entry.TrackIndex, out var current) && current == entry)
					entry.Update(delta * TimeScale);
		}
	}
}
