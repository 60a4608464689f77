/*
 * Enumeration of asset storage kinds with explicit values 0, 1 and 2.
 */
namespace GameFramework
{
	public enum AssetStoreType
	{
		Resources = 0,
		AssetBundle = 1,
		BinaryFile = 2,
	}
}
