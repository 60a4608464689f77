/*
 * Pool contract whose only member is a call that clears the pool.
 */
namespace GameFramework
{
	public interface ICashePool
	{
		void ClearPool();
	}
}
