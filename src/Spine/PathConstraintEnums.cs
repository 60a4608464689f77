/*
 * PositionMode.Fixed is 0 but SpacingMode.Fixed is 1, so never cast between them.
 */
namespace Spine {
	public enum PositionMode {
		Fixed,
		Percent
	}

	public enum SpacingMode {
		Length,
		Fixed,
		Percent
	}

	public enum RotateMode {
		Tangent,
		Chain,
		ChainScale
	}
}
