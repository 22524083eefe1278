/*
 * Registers this constraint with the SkeletonUtility on its own or a parent object while enabled,
 * and unregisters it when disabled; subclasses supply DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;
		public abstract void DoUpdate();

		protected virtual void OnEnable () {
			this.utilBone = base.GetComponent<SkeletonUtilityBone>();
			this.skeletonUtility = base.transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			// Uses the reference cached in OnEnable rather than looking it up again.
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
