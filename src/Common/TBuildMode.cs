/*
 * Build configuration enumeration; None and Max sit around the three real modes.
 */
namespace Common
{
	public enum TBuildMode
	{
		None = 0,
		Debug,
		Release,
		Store,
		Max,
	}
}
