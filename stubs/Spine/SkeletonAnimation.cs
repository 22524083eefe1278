// Stands in for spine-unity's components (namespace Spine.Unity / Spine.Unity.Modules / Spine.Unity.Examples): SkeletonRenderer, SkeletonAnimation, BoneFollower, SkeletonUtility, SkeletonUtilityBone, SkeletonGhost and the SetColor extension.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	[RequireComponent(typeof(MeshRenderer))]
	public class SkeletonRenderer : MonoBehaviour
	{
		public Skeleton skeleton = new Skeleton();
		public Skeleton Skeleton => skeleton;
	}

	/// <summary>Plays its AnimationState with the frame's time; nothing is drawn.</summary>
	public class SkeletonAnimation : SkeletonRenderer
	{
		public Spine.AnimationState state;
		public Spine.AnimationState AnimationState => state;

		public SkeletonAnimation() { state = new Spine.AnimationState(skeleton.data); }

		void Update() => state.Update(Time.deltaTime);
	}

	/// <summary>Places its object on the named bone of the skeleton each frame.</summary>
	public class BoneFollower : MonoBehaviour
	{
		public SkeletonRenderer skeletonRenderer;
		public string boneName;
		public bool followLocalScale;

		void LateUpdate()
		{
			if (skeletonRenderer == null || string.IsNullOrEmpty(boneName)) return;
			Bone bone = skeletonRenderer.skeleton.FindBone(boneName);
			transform.position = skeletonRenderer.transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0));
			if (followLocalScale) transform.localScale = new Vector3(bone.ScaleX, bone.ScaleY, 1);
		}
	}

	/// <summary>Keeps the constraints (SkeletonUtilityConstraint, the game's copy) registered under it.</summary>
	public class SkeletonUtility : MonoBehaviour
	{
		readonly List<MonoBehaviour> m_constraints = new List<MonoBehaviour>();
		public void RegisterConstraint(MonoBehaviour constraint) => m_constraints.Add(constraint);
		public void UnregisterConstraint(MonoBehaviour constraint) => m_constraints.Remove(constraint);
	}

	public class SkeletonUtilityBone : MonoBehaviour { }

	public static class SkeletonExtensions
	{
		public static void SetColor(this Skeleton skeleton, Color color)
		{
			skeleton.R = color.r; skeleton.G = color.g; skeleton.B = color.b; skeleton.A = color.a;
		}
	}
}

namespace Spine.Unity.Modules
{
	/// <summary>Keeps its settings; no ghost images are drawn.</summary>
	public class SkeletonGhost : MonoBehaviour
	{
		public bool ghostingEnabled = true;
		public bool sortWithDistanceOnly;
	}
}

namespace Spine.Unity.Examples
{
	// ThrowWindow imports this namespace but uses none of its types.
	static class ExamplesNamespace { }
}
