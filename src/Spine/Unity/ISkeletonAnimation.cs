/*
 * Three bone-update events share UpdateBonesDelegate, whose handlers receive an
 * ISkeletonAnimation; the interface also has LateUpdate and a Skeleton getter.
 */
using UnityEngine;

namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		void LateUpdate ();

		Skeleton Skeleton { get; }
	}
}
