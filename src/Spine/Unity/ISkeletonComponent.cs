/*
 * A getter pair for a component's SkeletonDataAsset and its Skeleton.
 */
using UnityEngine;

namespace Spine.Unity {
	/// <summary>Any component that uses a Spine Skeleton.</summary>
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
