namespace GameFramework
{
	/// <summary>
	/// 对象容器
	/// </summary>
	public interface IObjectPool
	{
		void ClearPool();
	}
}
