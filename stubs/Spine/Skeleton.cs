// Stands in for the Spine runtime's Skeleton, SkeletonData, Animation, Bone, Slot and ExposedList (namespace Spine); the skeleton data (art) is absent, so each animation asked for exists with a default length.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game")]

namespace Spine
{
	public enum BlendMode { Normal, Additive, Multiply, Screen }

	public class ExposedList<T>
	{
		public T[] Items = new T[0];
		public int Count;
	}

	public class Animation
	{
		internal string name;
		internal float duration;
		public Animation(string name, float duration) { this.name = name; this.duration = duration; }
		public string Name => name;
		public float Duration => duration;
	}

	public class SkeletonData
	{
		/// <summary>Length in seconds of an animation whose data is missing.</summary>
		public const float DefaultDuration = 1f;
		readonly Dictionary<string, Animation> m_animations = new Dictionary<string, Animation>();

		public Animation FindAnimation(string animationName)
		{
			if (!m_animations.TryGetValue(animationName, out var a))
				m_animations[animationName] = a = new Animation(animationName, DefaultDuration);
			return a;
		}
	}

	public class SlotData
	{
		public BlendMode BlendMode { get; set; }
	}

	public class Slot
	{
		public SlotData Data { get; } = new SlotData();
	}

	/// <summary>A bone at its setup pose; world values equal the local ones, as a missing skeleton has no bone tree.</summary>
	public class Bone
	{
		public string Name { get; }
		public float X, Y, ScaleX = 1, ScaleY = 1;
		public Bone(string name) { Name = name; }
		public float WorldX => X;
		public float WorldY => Y;
	}

	public class Skeleton
	{
		internal SkeletonData data = new SkeletonData();
		readonly Dictionary<string, Bone> m_bones = new Dictionary<string, Bone>();
		public float R = 1, G = 1, B = 1, A = 1;
		public SkeletonData Data => data;
		public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();

		// The skeleton's own bones are missing with its data, so a bone asked for by name is set up blank.
		public Bone FindBone(string boneName)
		{
			if (!m_bones.TryGetValue(boneName, out var bone)) m_bones[boneName] = bone = new Bone(boneName);
			return bone;
		}
	}
}
