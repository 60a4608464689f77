/*
 * Four blend modes; Normal is first and 0, so it is the default value.
 */
namespace Spine {
	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}
}
