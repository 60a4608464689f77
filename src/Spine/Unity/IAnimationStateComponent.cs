/*
 * Contract for a component that exposes a Spine AnimationState getter.
 */
using UnityEngine;

namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
