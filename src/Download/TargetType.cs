/*
 * Enumeration of download target kinds, with None at zero.
 */
namespace Download
{
	public enum TargetType
	{
		None = 0,
		Bundle,
		BundleOfNormal,
		BundleOfScenes,
		Else,
		Default,
	}  
}
