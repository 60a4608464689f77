/*
 * Mix enums: direction is In or Out, and pose is Setup, Current or CurrentLayered.
 */
namespace Spine {
	public enum MixDirection {
		In,
		Out
	}

	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}
}
